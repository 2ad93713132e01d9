using System.Collections.Generic;

namespace GameEngine2
{
    /// <summary>
    /// What the engine reads of the player and the app around the game.
    /// </summary>
    public interface IMetaInfo
    {
        int getPlayerLevel();
        decimal getPlayerCoins();
        List<MetaInfoUnlock> getAutoSpinUnlocks();
        List<MetaInfoUnlock> GetLineBetUnlocks();
        bool GetPromoGroupActive(string promoId, string promoGroup);
    }
}
