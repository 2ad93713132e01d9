/*
 * Pairs a card's GameObject with the cross-promo config it was created from.
 */
using UnityEngine;
using DorveRo.LiteConfig;

public class CrossPromoViewData
{
	public CrossPromoViewData(GameObject gameObj, CrossPromoCardConfig cnfig) 
	{
		go = gameObj;
		config = cnfig;
	}
	
	public GameObject go { get; private set; }
	public CrossPromoCardConfig config { get; private set; }
}
