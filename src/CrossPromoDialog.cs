/*
 * Shows a cross-promotion dialog that logs view, click and close analytics events, each tagged
 * "More Games" plus crossPromoName. Awake wires the url button after the base Dialog finds its
 * standard parts. Init then supplies the background texture, the title and the Android link.
 * Pressing the button opens that link and dismisses every dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossPromoDialog : Dialog
{
	private ScalingButton urlButton = null;
    public string crossPromoName = "";
    private CrossPromoMenuCardData configData = null;

	protected override void Awake()
	{
		base.Awake();

        // Register the crosspromo ad impression
        GameObject urlButtonObject = base.transform.Find("Body/urlButton").gameObject;
        if ((urlButtonObject != null))
        {
			this.urlButton = urlButtonObject.GetComponent<ScalingButton>();
			this.urlButton.ButtonPressedEvent += this.OnUrlButtonPressed;
        }
        // The view event uses crossPromoName as it stands when Awake runs, so a name set later by
        // Init does not reach it.
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MoreGames_View), new Dictionary<string, string>()
        {
            {
                "st1", "More Games"
            },
            {
                "st2", this.crossPromoName
            }
        }, null);
	}

    public void Init(CrossPromoMenuCardData config, string promoName)
    {
        if (config != null)
        {
            // Set the local var
            crossPromoName = promoName;

            // set for later
            configData = config;

			// creates the background image and sets blockertexture to the background image
			tk2dSprite spr = DynamicSpriteManager.GetInstance().CreateSpriteFromTexture("Blocker", config.BlockerTexture, this.bodyTransform, Vector3.zero, null);
			if ((spr != null))
			{
				spr.transform.localScale = new Vector3(2f, 2f, 1f);
				// Layer 16 is the same layer SetLayerForDialogItems gives the whole dialog when
				// useUILayer is set.
				CameraUtils.SetLayerRecursively(spr.gameObject, 16);
			}

			// if they set the textual title above the image, make sure to set it here to whatever it is on the background graphic, ie new album, new game, etc
			if (config.BlockerTitle != null && titleText != null)
			{
				tk2dTextMeshUtils.SetText(titleText.GetComponent<tk2dTextMesh>(), config.BlockerTitle);
			}

        } else {
            PSLog.LogError("CrossPromoDialog Init: config is null", true, false);
            // This resolves to the base OnClose(bool), not this class's OnClose(BaseButton), so no
            // close event is logged and the dialog closes only if input is enabled.
            OnClose(false);
        }
    }

	private void OnUrlButtonPressed(BaseButton button)
	{
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MoreGames_Click), new Dictionary<string, string>()
        {
            {
                "st1", "More Games"
            },
            {
                "st2", this.crossPromoName
            }
        }, null);
        EventManager.OnTransitionToHome();
		string urlAndroid = string.Empty;
        string platformName = string.Empty;
        try
        {
            // platformName is set before the read so the error message can name it; if the read
            // throws, urlAndroid stays empty.
            platformName = "GooglePlay";
            urlAndroid = this.configData.AndroidURL;
        }
        catch {
            PSLog.LogError("Could not get" + platformName + "URL for blackjack promo", true, false);
        }
        Application.OpenURL(urlAndroid);
		DialogManager.GetInstance().DismissAllDialogs();
	}
    /// <summary>
    /// Base Awake subscribes the close button to OnClose, which reaches this override; it logs the
    /// close event and then runs the base close.
    /// </summary>
    public override void OnClose(BaseButton button)
    {
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MoreGames_Close), new Dictionary<string, string>()
        {
            {
                "st1", "More Games"
            },
            {
                "st2", this.crossPromoName
            }
        }, null);
        base.OnClose(false);
    }
}
