/*
 * Pairs a roundel character sprite with dialog text hidden from the Inspector; the copy
 * constructor shares the source's objects rather than duplicating them.
 */
using UnityEngine;

[System.Serializable]
public class StageRoundelUIConfig
{
    public ColorlessSprite RoundelCharacter;
    [HideInInspector]
    public CustomUIText DialogText;

    public StageRoundelUIConfig() 
    {
        RoundelCharacter = new ColorlessSprite();
        DialogText = new CustomUIText();
    }

    public StageRoundelUIConfig(StageRoundelUIConfig roundelConfig)
    {
        this.RoundelCharacter = roundelConfig.RoundelCharacter;
        this.DialogText = roundelConfig.DialogText;
    }
}
