/*
 * Picks one promotional event blocker for the player, preloads its dialog and image, then shows it
 * and records when it was shown. Init matches blocker models against the player's promo groups
 * through GetActiveEventPromotion and keeps the top match as firstActiveEvent. Build runs the
 * preload coroutine, and ShowEventBlocker displays nothing until that preload has succeeded.
 * Per-group show times live in PlayerPrefs and limit how often a group can appear again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.LiteConfig;
using UnityEngine;

public class EventPromoController : MonoBehaviour
{
    /// <summary>
    /// Stays an empty list when Init gets null data.
    /// </summary>
    private List<EventBlocker> eventBlockerModels;

    public string CurrentPromoBlocker { get; set; }

    private GameObject eventBlockerDialogPrefab;
    private GameObject eventBlockerPromoImage;
    /// <summary>
    /// Becomes true only at the end of a successful preload, and ShowEventBlocker does nothing
    /// while it is false.
    /// </summary>
    private bool eventBlockerPreloaded = false;
    /// <summary>
    /// Holds a default struct with both fields null when no event is active, which is what
    /// IsEventActive checks.
    /// </summary>
    private EventPromotion firstActiveEvent;
    /// <summary>
    /// Set by SetBundle, and once overidden is true, GetBundle and GetBundleFromEvent return this
    /// value whatever the event is.
    /// </summary>
    private string bundleId = string.Empty;
    private bool overidden = false;

    public void Init(GarvetraDataModel dataModel)
    {
        this.eventBlockerModels = new List<EventBlocker>();

        // A missing key reads as 0, so the first run stores 1.
        int marketingBlockerLevel = PlayerPrefs.GetInt("MarketingBlockerInt");
        if (marketingBlockerLevel == 0)
        {
            // player has never seen event-blocker before, still need to show these events
            PlayerPrefs.SetInt("MarketingBlockerInt", 1);
        }

        // With null data the list stays empty and firstActiveEvent stays default, so no event is
        // ever active.
        if (dataModel == null)
        {
            return;
        }


        this.eventBlockerModels = dataModel.EventBlockers().ToList();
        firstActiveEvent = InitActiveEvent();
    }

    private string GetEventGroupKey(EventBlocker mod, EventGroup grp)
    {
        return mod.PromoId + "_" + grp.GroupId;
    }

    private void SetEventGroupShown(EventBlocker mod, EventGroup grp)
    {
        // Stores local time as a file-time tick count in text form, which CheckEventGroupAvailable
        // parses back.
        PlayerPrefs.SetString(GetEventGroupKey(mod, grp), DateTime.Now.ToFileTime().ToString());
    }

    /// <summary>
    /// A group that was never shown is available, and otherwise the answer depends on Recurs in
    /// hours.
    /// </summary>
    private bool CheckEventGroupAvailable(EventBlocker model, EventGroup group)
    {
        bool returnValue = true;
        string key = GetEventGroupKey(model, group);
        if (PlayerPrefs.HasKey(key))
        {
            // For example, a group shown at 10:00 with Recurs 6 is unavailable until 16:00, while
            // an unparsable stamp leaves it available.
            if (group.Recurs > 0)
            {
                long fileTimeStamp;
                if (long.TryParse(PlayerPrefs.GetString(key), out fileTimeStamp))
                {
                    DateTime nextFire = DateTime.FromFileTime(fileTimeStamp).AddHours(group.Recurs);                    
                    if (nextFire.CompareTo(System.DateTime.Now) > 0)
                    {
                        returnValue = false;
                    }
                }
            }
            else if (group.Recurs == 0)
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }
        }

        return returnValue;
    }

    private bool IsEventActive()
    {      
        return firstActiveEvent.Group != null && firstActiveEvent.Model != null;
    }

    private IEnumerator coPreloadEventBlocker()
    {
        // Reset first so that a skipped or failed preload leaves the blocker unshowable.
        eventBlockerPreloaded = false;
        this.CurrentPromoBlocker = String.Empty;
        if (!IsEventActive())
        {
            yield break;
        }

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/Dialogs/EventBlockerDialog", (go) =>
        {
            this.eventBlockerDialogPrefab = go;
        }, false, false, false, true);
        this.CurrentPromoBlocker = this.GetBundleFromEvent(this.firstActiveEvent);
        GameObject promoImagePlanePrefab = null;
        // The plane prefab is kept in a local and is only cloned inside the image success
        // callback.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/PromoImagePlane", (prefab) =>
        {
            promoImagePlanePrefab = prefab;
            promoImagePlanePrefab.name = "promoImagePrefab";
        }, true, false, false, false);

        bool cdnImageFetched = false;
        PSLog.Log(LiteConfigAdapter.Instance.ContentUrl + firstActiveEvent.Group.Asset);
        // Both callbacks set cdnImageFetched, so the wait loop below ends on success as well as on
        // failure.
        WWWImageGet.GetDataForImageURL(LiteConfigAdapter.Instance.ContentUrl + firstActiveEvent.Group.Asset, eventBlockerPromoImage,
        (WWW imageConn, string imageUrl, Texture2D tex) =>
        {
            eventBlockerPromoImage = GameObject.Instantiate(promoImagePlanePrefab);
            eventBlockerPromoImage.name = "eventBlockerPromoImage";
            eventBlockerPromoImage.GetComponent<Renderer>().material.mainTexture = tex;
            imageConn.LoadImageIntoTexture(tex);
            eventBlockerPromoImage.SetActive(false);
            eventBlockerPromoImage.layer = 16;
            cdnImageFetched = true;
        }, (imageUrl, error) =>
        {
            PSLog.LogError(this, "Image Loading Failed: " + imageUrl);
            cdnImageFetched = true;
        });

        // Waits one frame at a time until a callback fires.
        while (!cdnImageFetched)
        {
            yield return null;
        }

        // The failure path leaves the image null, so eventBlockerPreloaded stays false.
        if (eventBlockerPromoImage == null)
        {
            yield break;
        }

        eventBlockerPreloaded = true;
    }

    private EventPromotion InitActiveEvent()
    {
        // GetActiveEventPromotion already returns at most one entry.
        List<EventPromotion> activeEvents = this.GetActiveEventPromotion();
        if (activeEvents.Count > 0)
        {
            return activeEvents.First();
        }

        return new EventPromotion();
    }

    public string GetBundle()
    {
        if (overidden)
        {
            return bundleId;
        }

        if (this.IsEventActive())
        {
            return this.GetBundleFromEvent(this.firstActiveEvent);
        }

        // Sentinel string returned when there is no override and no active event.
        return "NO_PROMO_BLOCKER_IS_ACTIVE";
    }

    private string GetBundleFromEvent(EventPromotion activeEvent)
    {
        if (overidden)
        {
            return bundleId;
        }

        return ConfigManager.Config.GetBundleForPromoBlocker(activeEvent.Group.BundleId);
    }

    public void SetBundle(string bundleId)
    {
        // Stores the config-mapped id, so later calls return it without mapping it again.
        this.bundleId = ConfigManager.Config.GetBundleForPromoBlocker(bundleId);
        overidden = true;
    }

    public static EventPromoController Create(GarvetraDataModel dataModel)
    {
        // Init runs right away, but the caller still has to run Build to preload assets.
        var go = new GameObject("EventPromoController");
        var instance = go.AddComponent<EventPromoController>();
        instance.Init(dataModel);
        return instance;
    }

    public IEnumerator Build()
    {
        // Runs as a nested coroutine, so a caller that yields on Build waits for the preload to
        // finish.
        yield return StartCoroutine(this.coPreloadEventBlocker());
    }

    public List<EventPromotion> GetActiveEventPromotion()
    {
        List<IPromo> promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();

        // A blocker qualifies if any player promo Id equals its PromoId, and its groups qualify if
        // some player promo Group equals the GroupId and the group passes
        // CheckEventGroupAvailable.
        var actives = this.eventBlockerModels.Where(x => promos.Any(p => { return p.Id.Equals(x.PromoId); }))
        .SelectMany(ebm =>

            (ebm.Groups().Where(egm =>
            {
                return promos.Any(p =>
                {
                    return p.Group.Equals(egm.GroupId) && this.CheckEventGroupAvailable(ebm, egm);
                });
            })).Select(egm => new EventPromotion(ebm, egm))
        
        ).ToList();

        // Sorts by Priority in ascending order, so the smallest value comes first.
        actives.Sort((a, b) => a.Model.Priority < b.Model.Priority ? -1 : 1);

        return actives.Count > 0 ? new List<EventPromotion>() { actives[0] } : new List<EventPromotion>();
    }

    public void SetActiveEventPromotionShown()
    {
        // Called after the show time is saved, so a group that was just shown may drop out, and
        // then another blocker's priority or 0 is stored.
        List<EventPromotion> ap = GetActiveEventPromotion();
        if (ap.Count() != 0)
        {
            PlayerPrefs.SetInt("MarketingBlockerInt", ap[0].Model.Priority);
        }
        else
        {
            PlayerPrefs.SetInt("MarketingBlockerInt", 0);
        }
    }

    /// <summary>
    /// Returns true only when the dialog was shown, and blockerClosed is passed on to the dialog.
    /// </summary>
    public bool ShowEventBlocker(Action<bool> blockerClosed)
    {    
        if(!IsEventActive())
        {
            return false;
        }

        bool blockerAppeared = false;
        if (eventBlockerPreloaded)
        {

            // Checks availability again because time may have passed since the preload.
            if(CheckEventGroupAvailable(firstActiveEvent.Model, firstActiveEvent.Group))
            {

                if (firstActiveEvent.Model == null || firstActiveEvent.Group == null || eventBlockerPromoImage == null)
                {
                    return false;
                }
                var dialog = (EventBlockerDialog)DialogManager.GetInstance().ShowDialog(eventBlockerDialogPrefab, DialogManager.DialogTagEnum.None);

                if (dialog != null)
                {
                    dialog.Initialize(firstActiveEvent.Model, firstActiveEvent.Group, eventBlockerPromoImage, blockerClosed);
                }
                else
                {
                    PSLog.LogError("Failed to initialize event blocker dialog.");
                    return false;
                }


                // The time is recorded only after the dialog was initialized.
                SetEventGroupShown(firstActiveEvent.Model, firstActiveEvent.Group);
                blockerAppeared = true;

                SetActiveEventPromotionShown();
            }              
            
        }

        return blockerAppeared;
    }
}

/// <summary>
/// Pairs a blocker with one of its groups, and the default value has both fields null.
/// </summary>
public struct EventPromotion
{
    public EventBlocker Model;
    public EventGroup Group;

    public EventPromotion(EventBlocker model, EventGroup group)
    {
        this.Model = model;
        this.Group = group;
    }
}
