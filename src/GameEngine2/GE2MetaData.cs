/*
 * Reads player level, coin balance, unlock tables, promo membership and the current subview from
 * process-wide singletons on every call, exposing them through IMetaInfo. Nothing is cached here,
 * so each result reflects the managers' state at the moment of the call. Both unlock methods turn
 * parallel level and value lists into MetaInfoUnlock pairs.
 */
using System.Collections.Generic;

namespace GameEngine2
{
    public class GE2MetaData : IMetaInfo
    {
        public int getPlayerLevel()
        {
            return PlayerProgressManager.GetInstance().currentLevel;
        }

        public decimal getPlayerCoins()
        {
            return PlayerProgressManager.GetInstance().creditsBalance;
        }

        public List<MetaInfoUnlock> getAutoSpinUnlocks()
        {
            List<MetaInfoUnlock> result = new List<MetaInfoUnlock>();
            IUnlockablesUnlockable<int> autoSpins = GameManager.GetInstance().GetAutoSpinUnlocks();
            // Pairs entries by index, so Values must hold at least as many items as
            // LevelsUnlocked; levels [5, 10] with values [25, 50] give (5, 25) and (10, 50).
            for(int i = 0; i < autoSpins.LevelsUnlocked.Count; i++)
            {
                result.Add(new MetaInfoUnlock(autoSpins.LevelsUnlocked[i], autoSpins.Values[i]));
            }
            return result;
        }

        public List<MetaInfoUnlock> GetLineBetUnlocks()
        {
            List<MetaInfoUnlock> result = new List<MetaInfoUnlock>();
            IUnlockablesUnlockable<long> lineUnlocks = GameManager.GetInstance().GetLineBetUnlocks();
            for (int i = 0; i < lineUnlocks.LevelsUnlocked.Count; i++)
            {
                result.Add(new MetaInfoUnlock(lineUnlocks.LevelsUnlocked[i], lineUnlocks.Values[i]));
            }
            return result;
        }

        public bool GetPromoGroupActive(string promoId, string promoGroup)
        {
            List<global::IPromo> promoGroups = PlayerProgressManager.GetInstance().GetPromoGroups();
            // True only when one promo matches both id and group; an empty list yields false.
            foreach (IPromo promo in promoGroups)
            {
                if (promo.Id == promoId && promo.Group == promoGroup)
                {
                    return true;
                }
            }

            return false;
        }

        public IGenericView getGenericView()
        {
            // The as-cast yields null when the subview does not implement IGenericView.
            return ViewManager.GetInstance().GetViewController().GetSubview() as IGenericView;
        }
    }
}
