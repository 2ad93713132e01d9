/*
 * Awake looks up the description text, code field, Redeem button, close button and an optional
 * help button by child name under BodyObject. Start then applies any buffered description,
 * disables Redeem, wires the button and text-field events, and logs a view event. Each edit to the
 * code re-checks its length to enable Redeem and trim long input. Redeem hands the code and this
 * dialog to CouponManager. Help sets a dismissal callback and then dismisses all dialogs, so the
 * help dialog appears only once this one is gone.
 */
using DorveRo.Analytics;
using UnityEngine;

/// <summary>
/// Coupon redemption screen; the Redeem button is enabled only for a code of usable length.
/// </summary>
public class MobileCouponDialog : Dialog
{
    /// <summary>
    /// Public, so the Inspector values override these defaults.
    /// </summary>
    public int MIN_COUPON_LENGTH = 4;
    public int MAX_COUPON_LENGTH = 10;
    
    /// <summary>
    /// Only one of these two holds the description at a time: the text mesh once Awake has found
    /// it, the string before that.
    /// </summary>
    private tk2dTextMesh couponInfoText;
    private string storedCouponDescText;
    
    private InputTextfield couponInputText;
    private ScalingButton redeemBtn;
    private ScalingButton helpBtn;

    /// <summary>
    /// Kept as a GameObject rather than a button so the focus handlers can hide and show it with
    /// SetActive.
    /// </summary>
    private GameObject closeBtnGO;

    protected override void Awake()
    {
        base.Awake();

        // Only the help button is checked for a missing child; the other lookups are used later
        // without null checks.
        couponInfoText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "CouponDescText").GetComponent<tk2dTextMesh>();
        couponInputText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-couponCode").GetComponent<InputTextfield>();

        redeemBtn = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-redeemBtn").GetComponent<ScalingButton>();
        closeBtnGO = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-closeButton");

        // When the prefab has no HelpButton, helpBtn stays null, and Start skips subscribing its
        // handler.
        GameObject helpBtnGO = GameObjectUtils.GetChildGameObjectByName(BodyObject, "HelpButton");
        if (helpBtnGO != null)
        {
            helpBtn = helpBtnGO.GetComponent<ScalingButton>();
        }
    }

    protected override void OnDestroy()
    {
        // Data binding cleanup
        couponInputText.TextfieldTextModifiedEvent -= OnTextfieldModified;
        couponInputText.TextfieldGainFocusEvent -= OnTextfieldGainFocus;
        couponInputText.TextfieldLoseFocusEvent -= OnTextfieldLoseFocus;
        base.OnDestroy();
    }

    protected override void Start()
    {
        // Awake has run by now, so SetCouponDescText writes to the text mesh and clears the
        // buffered string.
        if (storedCouponDescText != null)
        {
            SetCouponDescText(storedCouponDescText);
        }

        // Redeem stays disabled until OnTextfieldModified sees at least MIN_COUPON_LENGTH
        // characters.
        redeemBtn.SetButtonEnabled(false);

        redeemBtn.ButtonPressedEvent += OnRedeemBtnPressed;
        if (helpBtn != null)
        {
            helpBtn.ButtonPressedEvent += OnHelpBtnPressed;
        }
        couponInputText.TextfieldGainFocusEvent += OnTextfieldGainFocus;
        couponInputText.TextfieldLoseFocusEvent += OnTextfieldLoseFocus;
        couponInputText.TextfieldTextModifiedEvent += OnTextfieldModified;

        base.Start();
        EffectsManager.GetInstance().ClearAllEffects();
        UniversalAnalyticsManager.Instance.LogEvent( ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Coupon_View));
    }

    private void OnTextfieldGainFocus(InputTextfield textfield)
    {
        // Hides close while typing and restores it when focus is lost.
        closeBtnGO.SetActive(false);
    }

    private void OnTextfieldLoseFocus(InputTextfield textfield)
    {
        closeBtnGO.SetActive(true);
    }
    
    private void OnTextfieldModified(InputTextfield textfield)
    {
        // With the defaults, typing an eleventh character gives length 11, which is at least 4, so
        // Redeem stays enabled and the text is cut back to its first 10 characters.
        int currCouponLength = textfield.Text.Length;
        // Inclusive, so with the default of 4 a code needs 4 or more characters before
        // Redeem enables.
        if (currCouponLength >= MIN_COUPON_LENGTH)
        {
            redeemBtn.SetButtonEnabled(true);

            if (currCouponLength > MAX_COUPON_LENGTH)
            {
                // Input beyond the maximum is cut back to MAX_COUPON_LENGTH characters.
                textfield.Text = textfield.Text.Substring(0, MAX_COUPON_LENGTH);
            }
        }
        else
        {
            redeemBtn.SetButtonEnabled(false);
        }
    }

    private void OnRedeemBtnPressed(BaseButton button)
    {
        // Unsubscribed on press so the code is submitted only once.
        redeemBtn.ButtonPressedEvent -= OnRedeemBtnPressed;

        // The handler is not subscribed again here, so further presses on this instance do
        // nothing.
        CouponManager.GetInstance().RedeempCoupon(couponInputText.Text, this, CouponManager.CouponSourceTyp.InApp, null);
    }

    private void OnHelpBtnPressed(BaseButton button)
    {
        // Removed on the first press, so repeated taps cannot queue more than one help dialog.
        helpBtn.ButtonPressedEvent -= OnHelpBtnPressed;

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic);

        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Help_View), new System.Collections.Generic.Dictionary<string, string>
            {
                {TrackingParam.ST3, "Coupons"}
            });

        // Help opens after all dialogs are dismissed; closing help reopens a fresh coupon dialog.
        SetDismissedCallback(() =>
            {
                DialogManager.GetInstance().ShowDialogInAssetBundle("main", 
                    "Prefabs/Dialogs/MobileCouponHelpDialog", 
                    d => {
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_small_infowindow_appear);
                        d.SetOkCallback(subDiag => {
                            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic);
                        });  
                        // The reopened coupon dialog is shown without a callback, so
                        // SetCouponDescText is never called for it.
                        d.SetDismissedCallback(() => {
                            DialogManager.GetInstance().ShowDialogInAssetBundle(
                                "main", 
                                "Prefabs/Dialogs/MobileCouponDialog");
                        });},
                    DialogManager.DialogTagEnum.None); 
            });

        // This must run after SetDismissedCallback, because dismissing this dialog is what fires
        // the callback that opens help.
        DialogManager.GetInstance().DismissAllDialogs();
    }

    /// <summary>
    /// Text set before Awake is kept and applied in Start.
    /// </summary>
    public void SetCouponDescText(string text)
    {
        // couponInfoText is null until Awake, so an earlier call only stores the text. A later
        // call sets the mesh directly and clears the buffer, so Start does not apply stale text
        // over it.
        if (couponInfoText == null)
        {
            storedCouponDescText = text;
        }
        else
        {
            couponInfoText.SetText(text);
            storedCouponDescText = null;
        }
    }
}
