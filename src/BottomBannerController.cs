/*
 * Builds timed bottom-banner entries from the config data model matched against the player's promo
 * groups, runs a countdown timer for the first entry that has not yet ended, and shows a promo
 * banner widget anchored at the lower center of the current view. Create adds the component to a
 * new GameObject and calls Init, which has to run before Build, GetBundle or the query methods
 * because they read the lists Init fills. Build starts the timer and records the current bundle,
 * and SetBundle makes GetBundle return a fixed bundle instead. Registered timer banners receive
 * every timer tick, and a Facebook login or logout hides and reshows a visible banner.
 */
using DorveRo.LiteConfig;
using DorveRo.Network.Models;
using DorveRo.Segmentation;
using DorveRo.Social;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Pairs a banner model and one of its groups with an end time. An EndDate of DateTime.MinValue
/// means the promo had no duration, and GetActiveBottomBanner treats such an entry as still
/// running.
/// </summary>
public struct TimedBottomBanner
{
    public BottomBanner Model;
    public BottomBannerGroup Group;
    public DateTime EndDate;

    public TimedBottomBanner(BottomBanner model, BottomBannerGroup group, DateTime end)
    {
        Model = model;
        Group = group;
        EndDate = end;
    }
}

public class BottomBannerController : MonoBehaviour
{
    private List<BottomBanner> bottomBannerModels;
    private List<TimedBottomBanner> activeBottomBanners;
    private List<TimerAlertBanner> registeredBanners;
    private SimpleTimer promotionTimer;

    private string bundleId;
    /// <summary>
    /// Once SetBundle sets this, nothing here clears it, so GetBundle keeps returning bundleId and
    /// ignores the promos.
    /// </summary>
    private bool overidden;

    private IEnumerator repop;

    public void Start()
    {
        DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin += OnFacebookGameServerChange;
        DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogout += OnFacebookGameServerChange;
    }

    /// <summary>
    /// Passes the remaining time from each tick of the promotion timer to every registered
    /// TimerAlertBanner.
    /// </summary>
    void HandleTick(TimeSpan timeRemaining)
    {
        foreach (var banner in registeredBanners)
        {
            banner.UpdateTimer(timeRemaining);
        }
    }

    public PromoBanner promoBanner
    {
        get; private set;
    }

    private void coPreloadPromoBannerBundle()
    {
        var bundleId = GetBundle();
        CurrentPromoBanner = bundleId;
    }

    /// <summary>
    /// The timer runs until the first active entry's EndDate. When it fires, it destroys itself and
    /// runs this check again, and the check then moves on to the next entry whose end time is still
    /// in the future. The refresh event fires whether or not a timer was started.
    /// </summary>
    private void CheckForBottomBanner(bool promoTimerExpired)
    {
        var activeTpms = GetActiveBottomBanner();
        if (activeTpms.Count() > 0)
        {
            var timedPromotionModel = activeTpms.First();
            promotionTimer = SimpleTimer.CreateSimpleTimer("BottomBannerPromoTimer", timedPromotionModel.EndDate - DateTime.Now, () => {
                promotionTimer.Destroy();
                promotionTimer = null;
                CheckForBottomBanner(true);
            });
            promotionTimer.RegisterForTick(HandleTick);
            promotionTimer.StartTimer();
        }

        EventManager.OnBottomBannerRefresh();
    }

    public string CurrentPromoBanner
    {
        get; set;
    }

    public string GetBundle()
    {
        if (overidden)
        {
            return bundleId;
        }

        var activeTpms = GetActiveBottomBanner();
        if (activeTpms.Count() > 0)
        {
            var timedPromotionModel = activeTpms.First();
            PSLog.Log($"Promo Banner Asset: {timedPromotionModel.Group.Asset}");
            return timedPromotionModel.Group.Asset;
        }

        return null;
    }

    public void SetBundle(string bundleId)
    {
        // Maps the given id to a bundle through the config rather than storing the id as it is.
        this.bundleId = ConfigManager.Config.GetBundleForPromoBanner(bundleId);
        overidden = true;
    }

    public static BottomBannerController Create(GarvetraDataModel dataModel)
    {
        var gameObject = new GameObject("BottomBannerController");
        var controller = gameObject.AddComponent<BottomBannerController>();
        controller.Init(dataModel);
        return controller;
    }

    public void Init(GarvetraDataModel dataModel)
    {
        bottomBannerModels = new List<BottomBanner>();
        activeBottomBanners = new List<TimedBottomBanner>();
        registeredBanners = new List<TimerAlertBanner>();

        if (dataModel.BottomBanners() != null)
            bottomBannerModels = dataModel.BottomBanners().ToList();

        var promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        // Keeps, for each banner model, the promo groups whose Id equals the model's PromoId.
        var relevantModels = bottomBannerModels.SelectMany(x => promos.Where(y => y.Id.Equals(x.PromoId)));
        // For each matched promo, takes every model with that PromoId and every group of those
        // models whose GroupId equals the promo's Group, and makes one entry for each. The end
        // time is now plus Duration; for example, a 2-hour duration read at 10:00 gives 12:00.
        // Without a duration the end time is MinValue.
        activeBottomBanners = relevantModels.SelectMany(x => bottomBannerModels.Where(tp => tp.PromoId.Equals(x.Id))
                                                                       .SelectMany(y => y.Groups().Where(g => g.GroupId.Equals(x.Group)).Select(ag => new TimedBottomBanner(y, ag, x.Duration.HasValue ? DateTime.Now.Add((TimeSpan)x.Duration) : DateTime.MinValue)))).ToList();
        PSLog.Log($"BottomBanners {activeBottomBanners.Count}");
    }

    public void Build()
    {
        CheckForBottomBanner(false);
        coPreloadPromoBannerBundle();
    }

    public void CreateBanner()
    {
        // The first call loads the prefab from the "main" bundle, instantiates it, and then
        // initialises and shows it. Because the load completes in a callback, promoBanner stays
        // null until it finishes. Later calls only show the banner again.
        if (promoBanner == null)
        {
            AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/PromoBanner", (GameObject prefab) =>
            {
                var banner = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerCenter, Vector3.zero);
                promoBanner = banner.GetComponent<PromoBanner>();
                promoBanner.Init();
                promoBanner.Show();
            });
        }
        else
        {
            promoBanner.Show();
        }
    }

    public void RegisterTimerBanner(TimerAlertBanner timerBanner)
    {
        registeredBanners.Add(timerBanner);
    }

    public void DetachTimerBanner(TimerAlertBanner timerBanner)
    {
        registeredBanners.Remove(timerBanner);
    }

    public BottomBannerGroup GetActiveBottomBannerGroup()
    {
        var promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        var relevantModels = bottomBannerModels.Where(x => promos.Any(p => p.Id.Equals(x.PromoId)));
        // A group is accepted when its GroupId matches the Group of any promo, not only the promo
        // that matched its model.
        var relevantGroups = relevantModels.SelectMany(tpm => tpm.Groups().Where(tpg => promos.Any(p => p.Group.Equals(tpg.GroupId))));
        return relevantGroups.Count() > 0 ? relevantGroups.First() : null;
    }

    public BottomBanner GetActiveBottomBannerModel()
    {
        var promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        var relevantModels = bottomBannerModels.Where(x => promos.Any(p => p.Id.Equals(x.PromoId)));
        return relevantModels.Count() > 0 ? relevantModels.First() : null;
    }

    public List<TimedBottomBanner> GetActiveBottomBanner()
    {
        // Entries count as active if they never end (MinValue) or end later than now. Take(1)
        // means the list holds zero entries or one.
        var activeTp = activeBottomBanners.Where(x => x.EndDate == DateTime.MinValue || x.EndDate.CompareTo(DateTime.Now) > 0);
        return activeTp.Take(1).ToList();
    }

    public TimeSpan GetTimeRemainingInPromotion()
    {
        var activeModel = GetActiveBottomBanner();
        // Returns zero when no entry is active.
        if (activeModel.Count > 0)
            return activeModel.First().EndDate - DateTime.Now;
        else
            return TimeSpan.Zero;
    }

    private void OnFacebookGameServerChange()
    {
        if (promoBanner != null && promoBanner.isShowing)
        {
            // Keeps the coroutine in repop so that DetachBannerParent can stop it.
            repop = coPromoBannerRepop();
            StartCoroutine(repop);
        }
    }

    /// <summary>
    /// Hides the banner, waits half a second and shows it again, but only while its GameObject is
    /// active.
    /// </summary>
    private IEnumerator coPromoBannerRepop()
    {
        if (promoBanner != null && promoBanner.gameObject.activeSelf)
        {
            promoBanner.Hide(null);
            yield return new WaitForSeconds(0.5f);
            promoBanner.Show();
        }
    }

    public void DetachBannerParent()
    {
        if (promoBanner != null)
        {
            promoBanner.gameObject.SetActive(false);
            promoBanner.transform.SetParent(null);
            // Stops any pending repop so the coroutine cannot show the banner again after it has
            // been detached.
            if (repop != null) StopCoroutine(repop);
        }
    }

    public void AnchorBanner()
    {
        if (promoBanner != null)
        {
            // Re-anchors the banner at the lower center of the current subview, for example after
            // DetachBannerParent removed its parent.
            ViewManager.GetInstance().GetViewController().GetSubview().AnchorPrefab(promoBanner.gameObject, NinePointAnchor.Location.LowerCenter, Vector3.zero);
        }
    }

    public void HideBanner()
    {
        if (promoBanner != null)
        {
            promoBanner.Hide(null);
        }
    }
}
