/*
 * Holds one game card's settings: its id, availability, unlock level, display slot and release
 * date. It can be built empty, from four explicit values, or copied from a config entry whose
 * release-date text is parsed.
 */
using DorveRo.LiteConfig;
using System;
using UnityEngine;

[System.Serializable]
public class GameCardData
{
    public string GameId;
    public Availability Availability;
    public int UnlockLevel;
    public int DisplayOrder;
    public bool IsFeaturedGame;
    public DateTime ReleaseDate;

    public GameCardData()
    {

    }

    public GameCardData(string gameId, Availability availability, int unlockLevel, int displayOrder)
    {
        GameId = gameId;
        Availability = availability;
        UnlockLevel = unlockLevel;
        DisplayOrder = displayOrder;
    }

    public GameCardData(DorveRo.LiteConfig.GameCardConfig config)
    {
        GameId = config.GameId;
        Availability = config.Availability;
        UnlockLevel = config.UnlockLevel;
        DisplayOrder = config.DisplayOrder;   
        // Empty text becomes DateTime.MinValue, which OrderGameCards treats as having no release
        // date; other text that DateTime.Parse cannot read throws.
        if (config.ReleaseDate != string.Empty)
        ReleaseDate = DateTime.Parse(config.ReleaseDate);//json formatt has to be "2014-11-03";           
        else
        ReleaseDate = DateTime.MinValue;
    }
}
