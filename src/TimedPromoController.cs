/*
 * Finds the player's current timed promotion by matching data-model promotions against the
 * player's promo groups. It counts down to that promotion's end with a one-second timer whose
 * ticks go to registered banners. Create builds and initialises the controller; Build then starts
 * the check and preloads the store bundle. On expiry, the timer destroys itself and checks again,
 * and when nothing remains active, server products are refreshed. The store bundle comes from an
 * override, then the active promotion's group, then the default store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.LiteConfig;
using UnityEngine;

/// <summary>
/// Pairs a promotion model with its matched group and end time. DateTime.MinValue as the end means
/// the promotion has no end.
/// </summary>
public struct TimedPromotionStruct
{
    public TimedPromotion Model;
    public PromotionGroup Group;
    public DateTime EndDate;

    public TimedPromotionStruct(TimedPromotion model, PromotionGroup group, DateTime end)
    {
        Model = model;
        Group = group;
        EndDate = end;
    }
}

public class TimedPromoController : MonoBehaviour
{
    /// <summary>
    /// Starts as the default store's bundle. The preload callback or SetBundle replaces it.
    /// </summary>
    string bundleId = ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT);
    List<TimedPromotion> timedPromoModels;
    List<TimedPromotionStruct> activeTimedPromotions;
    List<TimerAlertBanner> registeredBanners;
    SimpleTimer promotionTimer;
    /// <summary>
    /// Set by SetBundle. It makes GetBundle return the stored bundle and stops the preload callback
    /// from overwriting it.
    /// </summary>
    bool overidden = false;
    public string CurrentPromoStore = string.Empty;

    /// <summary>
    /// When a promotion is active, a timer is created for the time until its end, ticking every
    /// second. The refresh event is raised on every path.
    /// </summary>
    void CheckForTimedPromotion(bool promoTimerExpired)
    {
        IEnumerable<TimedPromotionStruct> activeTimedPromotions = GetActiveTimedPromotion();
        if (activeTimedPromotions.Count() > 0)
        {
            TimedPromotionStruct tps = activeTimedPromotions.First();
            // The expiry callback clears the field before checking again, so the next check can
            // install a fresh timer.
            promotionTimer = SimpleTimer.CreateSimpleTimer("TimedPromoTimer", tps.EndDate - DateTime.Now, () => 
            {
                promotionTimer.Destroy();
                promotionTimer = null;
                CheckForTimedPromotion(true);
            }, 1.0f);
            promotionTimer.RegisterForTick(HandleTick);
            promotionTimer.StartTimer();
        }
        else if (promoTimerExpired)
        {
            EventManager.OnRefreshServerProducts();
        }
        EventManager.OnTimedPromotionRefresh();
    }

    /// <summary>
    /// Forwards each tick's remaining time to every registered banner.
    /// </summary>
    void HandleTick(TimeSpan timeRemaining)
    {
        foreach (TimerAlertBanner banner in registeredBanners)
        {
            banner.UpdateTimer(timeRemaining);
        }
    }

    /// <summary>
    /// Records the chosen bundle in CurrentPromoStore at once. It adopts the bundle as bundleId
    /// when the wait callback runs, whatever loadSuccess reports, unless SetBundle was called in
    /// the meantime.
    /// </summary>
    void coPreloadPromoStoreBundle()
    {
        string bundleId = GetBundle();
        CurrentPromoStore = bundleId;
        AssetBundleManager.WaitForBundle(bundleId, null, (loadSuccess) =>
        {
            if (!overidden)
                this.bundleId = bundleId;
        }, false, true, false, 60f);

    }

    /// <summary>
    /// Maps the store id to its bundle through the config and marks the bundle as overridden.
    /// </summary>
    public void SetBundle(string bundleId)
    {
        this.bundleId = ConfigManager.Config.GetBundleForStore(bundleId);
        overidden = true;
    }

    public string GetBundle()
    {
        if (overidden)
            return bundleId;

        IEnumerable<TimedPromotionStruct> activeTimedPromotions = GetActiveTimedPromotion();
        if (activeTimedPromotions.Count() > 0)
        {
            return ConfigManager.Config.GetBundleForStore(activeTimedPromotions.First().Group.BundleId);
        }
        return ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT);
    }

    #region [External API Methods]
    
    /// <summary>
    /// Makes a new GameObject carrying the controller and initialises it. Build must still be
    /// called to start the timer and the preload.
    /// </summary>
    public static TimedPromoController Create(GarvetraDataModel dataModel)
    {
        GameObject controller = new GameObject("TimedPromoController");
        TimedPromoController promoController = controller.AddComponent<TimedPromoController>();
        promoController.Init(dataModel);
        return promoController;
    }

    /// <summary>
    /// Keeps only model entries whose PromoId matches one of the player's promos. For each match,
    /// it takes the model groups whose GroupId equals that promo's Group. The end is now plus the
    /// promo's Duration, for example two hours from now for a two-hour duration. With no duration,
    /// the end is MinValue.
    /// </summary>
    public void Init(GarvetraDataModel dataModel)
    {
        timedPromoModels = new List<TimedPromotion>();
        activeTimedPromotions = new List<TimedPromotionStruct>();
        registeredBanners = new List<TimerAlertBanner>();
        timedPromoModels = dataModel.TimedPromotions().ToList();
        List<IPromo> promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        var temp = timedPromoModels.SelectMany(x => promos.Where(y => y.Id.Equals(x.PromoId)));
        activeTimedPromotions = temp.SelectMany(x => timedPromoModels.Where(tp => tp.PromoId.Equals(x.Id))
                                    .SelectMany(y => y.Groups().Where(g => g.GroupId.Equals(x.Group)).Select(ag => new TimedPromotionStruct(y, ag, x.Duration.HasValue ? DateTime.Now.Add(x.Duration.HasValue ? x.Duration.Value : TimeSpan.Zero) : DateTime.MinValue)))).ToList();
    }

    public void Build()
    {
        CheckForTimedPromotion(false);
        coPreloadPromoStoreBundle();
    }


    public void RegisterTimerBanner(TimerAlertBanner timerBanner)
    {
        registeredBanners.Add(timerBanner);
    }

    public void DetachTimerBanner(TimerAlertBanner timerBanner)
    {
        registeredBanners.Remove(timerBanner);
    }
    #endregion

    /// <summary>
    /// Matches groups against the Group of any matching player promo and does not look at end
    /// dates. It returns null when nothing matches.
    /// </summary>
    public PromotionGroup GetActiveTimedPromoGroup()
    {
        List<IPromo> promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        var matchingModels = timedPromoModels.Where(x => promos.Any(p => p.Id.Equals(x.PromoId)));
        var matchingGroups = matchingModels.SelectMany(tpm => tpm.Groups().Where(tpg => promos.Any(p => p.Group.Equals(tpg.GroupId))));
        return matchingGroups.Count() > 0 ? matchingGroups.First() : null;
    }

    /// <summary>
    /// Returns the first model whose PromoId belongs to one of the player's promos, or null,
    /// regardless of end date.
    /// </summary>
    public TimedPromotion GetActiveTimedPromoModel()
    {
        List<IPromo> promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        IEnumerable<TimedPromotion> matchingModels = timedPromoModels.Where(x => promos.Any(p => p.Id.Equals(x.PromoId)));
        return matchingModels.Count() > 0 ? matchingModels.First() : null;
    }
    
    /// <summary>
    /// Returns at most one entry: the first, in Init order, with no end or an end still in the
    /// future.
    /// </summary>
    public List<TimedPromotionStruct> GetActiveTimedPromotion()
    {
        return activeTimedPromotions.Where(x => x.EndDate == DateTime.MinValue || x.EndDate.CompareTo(DateTime.Now) > 0).Take(1).ToList();
    }

    /// <summary>
    /// Returns zero when no promotion is active.
    /// </summary>
    public TimeSpan GetTimeRemainingInPromotion()
    {
        List<TimedPromotionStruct> activeTimedPromotions = GetActiveTimedPromotion();
        if (activeTimedPromotions.Count > 0)
        {
            TimedPromotionStruct tps = activeTimedPromotions.First();
            return tps.EndDate - DateTime.Now;
        }
        return TimeSpan.Zero;
    }
}
