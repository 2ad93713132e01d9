/*
 * Game-specific progress manager that adds the maximum level, the current unlocks and a mapping
 * from client game names to server names. Init runs the base setup first, then sets level info,
 * VIP value and maximum level. UpdateUnlocks replaces the whole unlocks object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorveRo.Network.Models.Challenges;
using DorveRo.Network.Models;


public class PlayerProgressManager : PlayerProgressManagerBase
{
    /// <summary>
    /// The new modifier hides the base's static GetInstance, so the type named at the call site
    /// decides which method runs.
    /// </summary>
    new public static PlayerProgressManager GetInstance()
    {
        return Manager.GetInstance<PlayerProgressManager, PlayerProgressManagerBase>(ref instance);
    }

    #region Properties

    public int maxLevel { get; private set; }
    public override DorveRo.Network.Models.Unlocks Unlocks { get; protected set; }

    #endregion

    #region Server
    public void Init(string sessionId, string accountId, string accountSupportCode, int economyVersion, List<IPromo> promoGroups, bool rateBonusCollected, DorveRo.Network.Models.LevelInfo levelInfo, decimal vipValue, int maximumLevel)
    {
        base.Init(sessionId, accountId, accountSupportCode, economyVersion, promoGroups, rateBonusCollected);
        this.SetLevelInfo(levelInfo);
        this.VipValue = vipValue;
        this.maxLevel = maximumLevel;
    }
    #endregion

    public override void SetLevelInfo(LevelInfo info)
    {
        // Null is ignored, so the previous level info stays instead of being cleared.
        if (info != null)
        {
            this.levelInfo = info;
        }
    }

    protected override string TranslateGameNameToServerName(string gameName)
    {
        // "nyny" becomes "newyork" and "piratescove" becomes "pirates". Any other name, such as
        // "Bingo", is returned lower-cased as "bingo".
        switch (gameName.ToLower())
        {
            case "nyny": return "newyork";
            case "piratescove": return "pirates";
            case "monstermaniacs": return "monstermaniacs";
            default: return gameName.ToLower();
        }
    }

    public void UpdateUnlocks(DorveRo.Network.Models.Unlocks unlocks)
    {
        // Stores the reference as given, null included.
        this.Unlocks = unlocks;
    }
}
