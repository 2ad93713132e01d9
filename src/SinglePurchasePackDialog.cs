/*
 * Shows a timed single-purchase chip pack. Initialize fills in the chip amount, price and bonus
 * text, starts a countdown from SinglePurchasePackController that closes the dialog at zero, wires
 * the buy button and logs view events. Pressing buy sends the product to IAPPurchaser.BuyCredits,
 * and a completed purchase is reported back to the controller. Optional base64 image data can
 * replace the default frame and backgrounds once Initialize has looked them up.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Network;
using DorveRo.Segmentation;
using UnityEngine;
using System.Diagnostics;
using System;

public class SinglePurchasePackDialog : Dialog
{
    public GameObject ChipsAmountObject = null;
    public GameObject ChipsIconObject = null;
    public GameObject PriceAmountObject = null;
    public GameObject TimerTextObject = null;
    public GameObject BuyButtonObject = null;
    public GameObject PackageBonusTextObject = null;

    private SpriteRenderer BackgroundImage;
    private GameObject DialogFrame;
    private GameObject DefaultTopBackground;
    private GameObject DefaultInnerBackground;

    private IapProduct FirstPayerProduct;
    private String BiSource = null;
    /// <summary>
    /// Set only by the three-argument Initialize. OnClose attaches it as the dismissed callback
    /// only if buy was never pressed.
    /// </summary>
    private Action DialogDismissedCallback = null;
    /// <summary>
    /// Once true it stays true, so a later close, from the timer or the null-product branch, no
    /// longer attaches DialogDismissedCallback.
    /// </summary>
    private Boolean purchasePressed = false;

    public void Initialize(IapProduct product, String biSource, Action dialogDismissedCallback)
    {
        DialogDismissedCallback = dialogDismissedCallback;
        Initialize(product, biSource);
    }

    public void Initialize(IapProduct product, String biSource)
    {
        FirstPayerProduct = product;
        BiSource = biSource;

        if (ValidateGameObject(TimerTextObject))
        {
            TimerTextObject.SetActive(true);
            TimerText timertext = TimerTextObject.AddComponent<TimerText>();
            // The remaining time comes from the controller's shared singleton, and TimerText calls
            // expired when the countdown ends.
            System.TimeSpan span = DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.GetTimeRemaining();
            PSLog.Log("Initialize, Time Remaining: " + span, false, false);
            timertext.Initialize(span, expired);
        }
        if (ValidateGameObject(BuyButtonObject))
        {
            ScalingButton selectButton = BuyButtonObject.GetComponent<ScalingButton>();
            selectButton.ButtonPressedEvent += BuyProduct;
        }
        if (ValidateGameObject(ChipsAmountObject) && ValidateGameObject(ChipsIconObject))
        {
            //Set value then update icon position
            float priorChipsAmountBoundsExtentX = ChipsAmountObject.GetComponent<Renderer>().bounds.extents.x;
            tk2dTextMeshUtils.SetText(ChipsAmountObject.GetComponent<tk2dTextMesh>(), Util.formatNumber(product.CreditsTotal));
            Transform chipsIconTransform = ChipsIconObject.transform;
            chipsIconTransform.position += Vector3.left * (priorChipsAmountBoundsExtentX - ChipsAmountObject.GetComponent<Renderer>().bounds.extents.x);
        }

        if (ValidateGameObject(PriceAmountObject))
        {
            tk2dTextMeshUtils.SetText(PriceAmountObject.GetComponent<tk2dTextMesh>(), product.FormattedPrice);
        }
        if (ValidateGameObject(PackageBonusTextObject))
        {
            tk2dTextMeshUtils.SetText(PackageBonusTextObject.GetComponent<tk2dTextMesh>(), product.BonusCreditsPercent + "%\n BONUS");
        }

        // st3 carries the caller's biSource, and the decoration type is sent as its integer value;
        // Leanplum gets the same fields only when LEANPLUM_ENABLED is set.
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.SPP_View), 
            new Dictionary<string, string>
            {
                { "st3", BiSource }
            },
            new Dictionary<string, string>
            {
                { "DecoType", ((int)product.DecorationType).ToString() },
                { "ChipAmount", product.CreditsTotal.ToString() }
            }
        );

        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.SPP_View,
                new Dictionary<string, object>(){
                    { "chips", product.CreditsTotal },
                    { "biSource", BiSource },
                    { "decoType", (int)product.DecorationType },
                });
        }

        // These lookups are what coSetBackgroundDataOrPath waits for, since BackgroundImage stays
        // null until this line runs.
        BackgroundImage = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-background").GetComponent<SpriteRenderer>();
        DialogFrame = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-frame");
        DefaultTopBackground = GameObjectUtils.GetChildGameObjectByName(BodyObject, "backgroundTop");
        DefaultInnerBackground = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea");
    }

    /// <summary>
    /// Can be called before Initialize: the coroutine waits until BackgroundImage has been
    /// assigned.
    /// </summary>
    public void SetBackgroundDataOrPath(String dataOrPath)
    {
        StartCoroutine(coSetBackgroundDataOrPath(dataOrPath));
    }

    private IEnumerator coSetBackgroundDataOrPath(string imageUrl)
    {
        // Polls once per frame, at end of frame, and never gives up, so this loops until
        // Initialize runs.
        while (BackgroundImage == null)
        {
            yield return new WaitForEndOfFrame();
        }
        Texture2D tex = null;
        // The argument is decoded as base64 image bytes; Convert.FromBase64String throws
        // FormatException on other text, which ends the coroutine before any object changes.
        byte[] fileData = Convert.FromBase64String(imageUrl);
        tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        // LoadImage resizes the 2×2 placeholder to the decoded image's size.
        tex.LoadImage(fileData);
        if (tex != null)
        {
            // With 0.5 pixels per unit, each pixel spans two world units, so a 100-pixel-wide
            // image is 200 units wide.
            BackgroundImage.sprite = Sprite.Create(tex, new Rect(0f, 0f, (float)tex.width, (float)tex.height), new Vector2(0.5f, 0.5f), 0.5f);
            okButton.SetActive(true);
            // The default frame and backgrounds are hidden only after the new sprite is set, so
            // they stay visible while the coroutine is waiting.
            DefaultTopBackground.SetActive(false);
            DialogFrame.SetActive(false);
            DefaultInnerBackground.SetActive(false);
        }
    }
    public override void OnClose(BaseButton button) {
        base.OnClose(button);
        // Runs after the base close, so the callback is attached during the close only when no
        // purchase was started.
        if (!purchasePressed && DialogDismissedCallback != null)
        {
            SetDismissedCallback(DialogDismissedCallback);
        }
    }

    private void expired()
    {
        // Closes as a non-purchase, so DialogDismissedCallback is still attached if buy was never
        // pressed.
        OnClose(false);
    }

    private void BuyProduct(BaseButton btn)
    {
        // Set before anything else, so even the null-product close below does not attach the
        // dismissal callback.
        purchasePressed = true;
        SetShouldAnimateOut(false);
        if (FirstPayerProduct != null)
        {
            // PurchaseSuccess is passed as the success callback, so it runs only after a validated
            // purchase has opened its result dialog.
            IAPPurchaser.BuyCredits(FirstPayerProduct, null, PurchaseSuccess);

            DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.SPP_BundleClick), 
                new Dictionary<string, string>
                {
                    { "st3", BiSource }
                },
                new Dictionary<string, string>
                {
                    { "DecoType", ((int)FirstPayerProduct.DecorationType).ToString() },
                    { "ChipAmount", FirstPayerProduct.CreditsTotal.ToString() }
                });

            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.SPP_BundleClick, 
                    new Dictionary<string, object>(){
                        { "chips", FirstPayerProduct.CreditsTotal },
                        { "biSource", BiSource },
                        { "decoType", (int)FirstPayerProduct.DecorationType },
                    });
            }
        }
        else
        {
            OnClose(false);
        }
    }

    private void PurchaseSuccess()
    {
        // Reports the completed purchase to the same controller singleton that supplied the
        // countdown.
        DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.PurchaseComplete();
    }

    private bool ValidateGameObject(GameObject go)
    {
        // A missing reference only logs a warning; callers skip that element rather than failing.
        if (go == null)
            Trace.TraceWarning("GameObject Is Not Assigned!  Invalid Script Initialization");
        return null != go;
    }
}
