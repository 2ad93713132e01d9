/*
 * Shows a promotional blocker dialog built from an event group's texts and a supplied promo image,
 * and reports view, click and close events to analytics and, when enabled, to Leanplum. Initialize
 * must run first: it looks up the named child text meshes and button under bodyTransform, fills
 * them, and attaches the button and cancel handlers. A button press closes the dialog, routes to a
 * game, rewards, store or URL target, and reports through the completion callback whether the
 * action was recognised. For game targets, a one-shot subview listener passes the game name to the
 * games view once it loads.
 */
using DorveRo.LiteConfig;
using System;
using UnityEngine;

public class EventBlockerDialog : Dialog{

    //Variables
    tk2dTextMesh dialogTitle;
    tk2dTextMesh dialogSubtitle;
    GameObject innerContentArea;
    ScalingButton CallToActionButton;
    tk2dTextMesh CallToActionButtonText;
    /// <summary>
    /// Set in Initialize and invoked by GoToActionTarget on every button press, so it must be
    /// non-null by then.
    /// </summary>
    Action<bool> OnComplete;
    SubViewController targetSubView;
    /// <summary>
    /// Carries the game name from the button press to OnSubViewLoaded. It stays empty until a game
    /// target is chosen.
    /// </summary>
    string targetGameName = string.Empty;


    protected override void OnDestroy ()
    {
        
        base.OnDestroy ();
    }

    /// <summary>
    /// The view event is logged as soon as Initialize runs, while click and close events are logged
    /// from the handlers it attaches. Every event carries model.PromoId.
    /// </summary>
    public virtual void Initialize(DorveRo.LiteConfig.EventBlocker model, DorveRo.LiteConfig.EventGroup group, GameObject promoImage, Action<bool> onComplete){
        //set action
        OnComplete = onComplete;

        //GameObjects
        dialogTitle =  this.bodyTransform.FindChild("DialogTitle").GetComponent<tk2dTextMesh>();
        dialogSubtitle = this.bodyTransform.FindChild("DialogSubtitle").GetComponent<tk2dTextMesh>();
        innerContentArea = this.bodyTransform.FindChild("InnerTextBackground").gameObject;
        CallToActionButton = this.bodyTransform.FindChild("CallToActionButton").GetComponent<ScalingButton>();
        CallToActionButtonText = this.bodyTransform.FindChild("CallToActionButton").FindChild("Text").GetComponent<tk2dTextMesh>();

        // The group texts are localisation keys that Language.Get resolves, and they are shown
        // upper-cased.
        string title = Language.Get(group.TitleText).ToUpper();
        string subTitle = Language.Get(group.SubtitleText).ToUpper();

        tk2dTextMeshUtils.SetText(dialogTitle, title);
        tk2dTextMeshUtils.SetText(dialogSubtitle, subTitle);

        //move the title down if the sub title is blank
        if(group.SubtitleText == " "){
            // The check compares the raw subtitle key, not its translation, with a single space.
            // Only in that case is the title moved 80 units down into the empty subtitle row.
            dialogTitle.transform.Translate(new Vector3(0.0f, -80.0f, 0.0f));
        }

        // The promo image keeps its own local position when it is moved under the inner content
        // area, and it is activated afterwards.
        GameObjectUtils.AddExistingObjectAndPosition(promoImage, innerContentArea, promoImage.transform.localPosition);
        promoImage.SetActive(true);

        tk2dTextMeshUtils.SetText(CallToActionButtonText, Language.Get(group.CallToActionText));
        
        Debug.Log("PromoId: " + model.PromoId);

        // The handler routes first and logs the click afterwards. CallToActionString serves as the
        // game name or the URL, depending on the action.
        CallToActionButton.ButtonPressedEvent += delegate(BaseButton btn) {
            GoToActionTarget(group.CallToActionId, group.CallToActionString);
            DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Promo_BlockerClick), 
                    new System.Collections.Generic.Dictionary<string, string>(){
                    { DorveRo.Analytics.Field.State1, "Dialog"},
                    { DorveRo.Analytics.Field.State3, model.PromoId}
                }
            );

            if (SlotsConfig.LEANPLUM_ENABLED) {
                DorveRo.Segmentation.LeanplumManager.Instance.Track(DorveRo.Segmentation.LeanplumEventId.Promo_BlockerClick, new System.Collections.Generic.Dictionary<string, object> {
                    {DorveRo.Segmentation.Arguments.PromoId, model.PromoId}
                });
            }
        };

        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Promo_BlockerView), 
            new System.Collections.Generic.Dictionary<string, string>(){
                    { DorveRo.Analytics.Field.State1, "Dialog"},
                    {DorveRo.Analytics.Field.State2, "Marketing_Blocker"},
                    { DorveRo.Analytics.Field.State3, model.PromoId}
                }
            );

        if (SlotsConfig.LEANPLUM_ENABLED) {
            DorveRo.Segmentation.LeanplumManager.Instance.Track(DorveRo.Segmentation.LeanplumEventId.Promo_BlockerView, new System.Collections.Generic.Dictionary<string, object> {
                {DorveRo.Segmentation.Arguments.PromoId, model.PromoId}
            });
        }

        // This handler only logs the close. It does not call OnComplete.
        cancelCallback += delegate(Dialog dlg) { 
            DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Promo_BlockerClose), 
                    new System.Collections.Generic.Dictionary<string, string>(){
                    { DorveRo.Analytics.Field.State1, "Dialog"},
                    {DorveRo.Analytics.Field.State2, "Marketing_Blocker"},
                    { DorveRo.Analytics.Field.State3, model.PromoId}
                }
            );

            if (SlotsConfig.LEANPLUM_ENABLED) {
                DorveRo.Segmentation.LeanplumManager.Instance.Track(DorveRo.Segmentation.LeanplumEventId.Promo_BlockerClose, new System.Collections.Generic.Dictionary<string, object> {
                    {DorveRo.Segmentation.Arguments.PromoId, model.PromoId}
                });
            }
        };
    }

    private void GoToActionTarget(CallToActionId action, string CallToActionText){
        //Player just taped a CTA button
        Boolean shouldReportSuccess = true;
        // The dialog is closed before any routing happens.
        OnClose(false);
        switch(action){
            case CallToActionId.Game:
                // The listener is attached, and the game name is stored, before the menu
                // transition is requested, so the games subview load that follows is caught.
                EventManager.SubViewLoaded += OnSubViewLoaded;
                targetGameName = CallToActionText;
                EventManager.OnTransitionToMenu("Games");
                PSLog.Log("Target Game Name: " + targetGameName);
                break;
            case CallToActionId.Rewards:
                EventManager.OnTransitionToMenu("Rewards");
                break;
            case CallToActionId.Store:

                shouldReportSuccess = true;

                ChipMeter.DisplayStoreDialog("main");
                break;
            case CallToActionId.Link:
                // For links, the action string is treated as a URL and handed to the platform to
                // open.
                string url = CallToActionText;
                Application.OpenURL(url);
                break;
            default:
                // An unknown action only closes the dialog and reports false.
                shouldReportSuccess = false;
                break;
        }

        // Every action, including an unknown one, ends by invoking OnComplete with the result.
        OnComplete(shouldReportSuccess);
    }

    void OnSubViewLoaded(SubViewController subView)  {
        targetSubView = subView;

        // Only a GamesViewBase receives the target name. Any other subview leaves the name unused.
        if (null != targetSubView && targetSubView is GamesViewBase) {
            GamesViewBase gvb = targetSubView as GamesViewBase;
            gvb.TargetGameName = targetGameName;
        }

        // The listener removes itself after the first subview load, whatever that subview's type,
        // so later loads are unaffected.
        EventManager.SubViewLoaded -= OnSubViewLoaded;
    }
}
