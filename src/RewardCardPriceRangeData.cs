/*
 * Adds four public Texture2D fields to the dynamic card data type.
 */
using UnityEngine;

public class RewardCardPriceRangeData : MenuCardDynamicData
{
    public Texture2D zeroToTenK = null;
    public Texture2D tenKToTwentyK = null;
    public Texture2D twentyKToFiftyK = null;
    public Texture2D fiftyKPlus = null;
}
