/*
 * Redeems coupon codes. RedeempCoupon logs an attempt, then ValidateCoupon rejects codes that
 * contain non-alphanumeric characters before any network call and otherwise sends the code to the
 * server. The outcome reaches the success or error dialogs through the fields Chips, Loyalty,
 * BalDelta, Result and bIsDeepLink, and ResetState clears part of them once a dialog is handled.
 * Failed attempts are counted in PlayerPrefs. When the count reaches MaxCouponError,
 * OpenCouponDialog shows a "too many tries" dialog instead of the coupon entry dialog. The count
 * is reset on Start and by ResetErrors.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.Segmentation;
using UnityEngine;
using DorveRo.Analytics;

public class CouponManager : Manager
{
    private static CouponManager instance;

    public static CouponManager GetInstance()
    {
        return GetInstance<CouponManager>(ref instance);
    }

    public const string CACHEDCOUPONERROR = "CACHED_COUPON_ERRORS";

    /// <summary>
    /// The failure callback carries these values as integers 0 to 4. ValidateCoupon passes 4, which
    /// is FAILURE, for a code that fails the character check.
    /// </summary>
    public enum ErrorCode
    {
        SUCCESS,
        EXPIRED,
        USED,
        MAX_REDEEMED,
        FAILURE
    }

    public enum CouponSourceTyp
    {
        InApp,
        Notification,
        AdLink,
        EmailLink,
        Other
    }

    /// <summary>
    /// Stored in PlayerPrefs and saved on every write, so each increment is written to storage
    /// right away.
    /// </summary>
    public int CurrentCouponErrors
    {
        get { return PlayerPrefs.GetInt(CACHEDCOUPONERROR, 0); }
        private set
        {
            PlayerPrefs.SetInt(CACHEDCOUPONERROR, value);
            PlayerPrefs.Save();
        }
    }

    public bool TooMuchErrorTries
    {
        get
        {
            return CurrentCouponErrors >= MaxCouponError;
        }
    }

    /// <summary>
    /// Defaults to 5 until InitWithConfig replaces it with the data model's CouponErrorMax.
    /// </summary>
    int MaxCouponError = 5;

    /// <summary>
    /// Chips, Loyalty, BalDelta and Result hold the last server result from the moment the
    /// redemption callback runs until the dialog it opens is shown.
    /// </summary>
    int Chips = 0;
    int Loyalty = 0;
    Balances BalDelta;
    ErrorCode Result;
    bool bIsDeepLink;

    private void Start()
    {
        CurrentCouponErrors = 0;
    }

    public void InitWithConfig(DorveRo.LiteConfig.GarvetraDataModel datamodel)
    {
        MaxCouponError = datamodel.CouponErrorMax;
    }

    public void RedeempCoupon(string couponCode, Dialog parDialog = null, CouponSourceTyp couponSource = CouponSourceTyp.InApp, LeanplumCouponData leanplumCouponData = null)
    {
        PSLog.LogWarning($"RedeempCoupon: {couponCode} source: {couponSource}");

        // Any source other than InApp counts as a deep link, and ShowError then hides the error
        // dialog's OK button.
        bIsDeepLink = couponSource != CouponSourceTyp.InApp;

        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance
            .LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Coupon_Attempt),
            new Dictionary<string, string>() {
                { "st3", (couponSource.ToString())}
            },
            new Dictionary<string, string>() {
                {"coupon",  couponCode}
            });

        ValidateCoupon(
            couponCode,
            (couponRedemption) =>
            {
                BalDelta = couponRedemption.Balance;

                // The credits delta is tried first. If it is zero, the loyalty delta is used and
                // the currency label switches. For example, credits 0 and loyalty 500 give Loyalty
                // = 500 under the loyalty label.
                string redeemcurrency = DeltaCurrencyType.Credits.ToString();
                // The balance delta is cast to int before it is stored and logged.
                int delta = (int)couponRedemption.Balance.GetDeltaTotal(DeltaCurrencyType.Credits, DeltaReason.Coupon);
                if (delta == 0)
                {
                    delta = (int)couponRedemption.Balance.GetDeltaTotal(DeltaCurrencyType.Loyalty, DeltaReason.Coupon);
                    redeemcurrency = DeltaCurrencyType.Loyalty.ToString();
                }
                PSLog.LogWarning("Redeem got back:" + couponRedemption.Balance.Credits + " delta=" + delta.ToString() + " for " + redeemcurrency);

                if (redeemcurrency == DeltaCurrencyType.Credits.ToString())
                {
                    Chips = delta;
                    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                        ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Coupon_SuccessChips),
                        new Dictionary<string, string>() {
                                {"v", delta.ToString()}
                        },
                        new Dictionary<string, string>() {
                            { "coupon_st1", couponRedemption.KontagentST1 },
                            { "coupon_st2", couponRedemption.KontagentST2 },
                            { "coupon_st3", couponRedemption.KontagentST3 },
                            { "coupon_type", couponRedemption.KontagentType },
                            { "coupon", couponCode}
                        });
                }
                else
                {
                    Loyalty = delta;
                    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                       ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Coupon_SuccessLP),
                       new Dictionary<string, string>() { { "v", delta.ToString() } },
                       new Dictionary<string, string>() {
                           { "coupon_st1", couponRedemption.KontagentST1 },
                           { "coupon_st2", couponRedemption.KontagentST2 },
                           { "coupon_st3", couponRedemption.KontagentST3 },
                            { "coupon_type", couponRedemption.KontagentType },
                            { "coupon", couponCode}
                    });
                }

                // Leanplum tracking runs only when the build flag is on, and it uses the same
                // credits-or-loyalty choice as the analytics event above.
                if (SlotsConfig.LEANPLUM_ENABLED)
                {
                    if (redeemcurrency == DeltaCurrencyType.Credits.ToString())
                    {
                        DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Coupon_SuccessChips, new Dictionary<string, object>() {
                            { "couponCode", couponCode },
                            { "chips", delta }
                        });
                    }
                    else
                    {
                        DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Coupon_SuccessLP, new Dictionary<string, object>() {
                            { "couponCode", couponCode },
                            { "lp", delta }
                        });
                    }
                }

                Result = ErrorCode.SUCCESS;
                // With a parent dialog, the success dialog opens only after that dialog is
                // dismissed. That path uses the ShowSuccess overload without arguments, so
                // leanplumCouponData is not applied there.
                if (parDialog != null)
                {
                    parDialog.SetDismissedCallback(() =>
                    {
                        ShowSuccess();
                    });
                    parDialog.OnClose();
                }
                else
                {
                    ShowSuccess(leanplumCouponData);
                }
            },
            (error) =>
            {
                // Only codes in the ErrorCode range are counted and shown. Any other value is
                // logged and the state is reset, with no dialog and no increment.
                if (error >= 0 && error <= (int)ErrorCode.FAILURE)
                {
                    Result = (ErrorCode)error;
                    // Every counted failure, including a code rejected by the character check,
                    // moves the player closer to the "too many tries" limit.
                    CurrentCouponErrors++;

                    if (parDialog != null)
                    {
                        parDialog.SetDismissedCallback(() =>
                        {
                            ShowError();
                        });
                        parDialog.OnClose();
                    }
                    else
                    {
                        PSLog.LogWarning("Redeem error, Parent Dialog is null.");
                        ShowError();
                    }

                    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                        ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Coupon_Error),
                        new Dictionary<string, string>() { { "st3", Result.ToString().ToLower() } },
                        new Dictionary<string, string>() { { "coupon", couponCode }, { "couponType", couponSource.ToString() } });
                }
                else
                {
                    PSLog.LogError("Invalid error " + error.ToString());
                    ResetState();
                }
            });
    }

    /// <summary>
    /// Clears the chip count, the result and the deep-link flag so the next redemption starts from
    /// SUCCESS.
    /// </summary>
    private void ResetState()
    {
        Chips = 0;
        Result = ErrorCode.SUCCESS;
        bIsDeepLink = false;
    }

    /// <summary>
    /// Chips take priority over loyalty. When data is given, its title, message and button text
    /// replace the dialog defaults.
    /// </summary>
    private void ShowSuccess(LeanplumCouponData data)
    {
        if (Chips != 0 && Result == ErrorCode.SUCCESS)
        {
            showChipClaimed(Chips, data);
        }
        else if (Loyalty != 0 && Result == ErrorCode.SUCCESS)
        {
            showLoyaltyClaimed(Loyalty, data);
        }

        ResetState();
    }

    private void ShowSuccess()
    {
        if (Chips != 0 && Result == ErrorCode.SUCCESS)
        {
            showChipClaimed(Chips);
        }
        else if (Loyalty != 0 && Result == ErrorCode.SUCCESS)
        {
            showLoyaltyClaimed(Loyalty);
        }

        ResetState();
    }

    /// <summary>
    /// Maps Result to localization keys. EXPIRED and MAX_REDEEMED share a title, and any other
    /// result, such as FAILURE, falls to the generic invalid-code text.
    /// </summary>
    private void ShowError()
    {
        string headerKey;
        string bodyKey;

        switch (Result)
        {
            case ErrorCode.USED:
                headerKey = "DIALOG_COUPON_ERROR1_TITLE";
                bodyKey = "DIALOG_COUPON_REDEEMED";
                break;

            case ErrorCode.EXPIRED:
                headerKey = "DIALOG_COUPON_ERROR2_TITLE";
                bodyKey = "DIALOG_COUPON_EXPIRED";
                break;

            case ErrorCode.MAX_REDEEMED:
                headerKey = "DIALOG_COUPON_ERROR2_TITLE";
                bodyKey = "DIALOG_COUPON_MAXOUT";
                break;

            default:
                headerKey = "DIALOG_COUPON_ERROR3_TITLE";
                bodyKey = "DIALOG_COUPON_INVALID";
                break;
        }

        string bodyStr = Language.Get(bodyKey);
        string headerStr = Language.Get(headerKey);

        DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                                  "prefabs/Dialogs/CouponErrorDialog",
                                  (d) =>
                                  {
                                      d.SetTitle(false, headerStr.ToUpper());
                                      d.SetMessage(false, bodyStr, null);
                                      // OK closes the error dialog and, once it is dismissed,
                                      // reopens the entry dialog. The entry dialog may itself show
                                      // "too many tries" if the limit has been reached.
                                      d.SetOkCallback((obj) =>
                                      {
                                          obj.SetDismissedCallback(() =>
                                          {
                                              OpenCouponDialog();
                                          });
                                          obj.OnClose();
                                      });

                                      // Deep-link redemptions hide OK, so the error dialog does
                                      // not lead back into the coupon entry dialog.
                                      if (bIsDeepLink)
                                      {
                                          d.okButton.SetActive(false);
                                      }
                                      // The reset runs inside the dialog-ready callback, after
                                      // bIsDeepLink has already been read above.
                                      ResetState();
                                  });
    }

    private void showChipClaimed(int chips, LeanplumCouponData data = null)
    {
        DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                                  "prefabs/Dialogs/CouponRedeemedSuccessfullyDialog",
                                  (d) =>
                                  {
                                      CouponRedeemedSuccessfullyDialog redeemDialog = d as CouponRedeemedSuccessfullyDialog;
                                      redeemDialog.SetNumberChips(chips);
                                      if (data != null)
                                      {
                                          redeemDialog.SetTitle(false, data.titleText);
                                          redeemDialog.SetMessage(false, data.messageText, null);
                                          redeemDialog.SetOkText(false, data.buttonText);
                                      }
                                      // The returned balances are applied to the player only when
                                      // OK is pressed, using the BalDelta stored by the redemption
                                      // callback.
                                      redeemDialog.SetOkCallback((d2) =>
                                      {
                                          if (BalDelta != null)
                                          {
                                              PlayerProgressManager.GetInstance().UpdateBalances(BalDelta);
                                          }
                                          else
                                          {
                                              PSLog.LogWarning("Balance is returned as NULL!");
                                          }
                                      });
                                  },
                                  DialogManager.DialogTagEnum.UserConfirm);
    }


    private void showLoyaltyClaimed(int lp, LeanplumCouponData data = null)
    {
        DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                                  "prefabs/Dialogs/CouponRedeemedSuccessfullyDialog",
                                  (d) =>
                                  {
                                      CouponRedeemedSuccessfullyDialog redeemDialog = d as CouponRedeemedSuccessfullyDialog;
                                      redeemDialog.SetNumberLoyalty(lp);

                                      if (data != null)
                                      {
                                          redeemDialog.SetTitle(false, data.titleText);
                                          redeemDialog.SetMessage(false, data.messageText, null);
                                          redeemDialog.SetOkText(false, data.buttonText);
                                      }
                                      redeemDialog.SetOkCallback((d2) =>
                                      {
                                          // Same OK behaviour as showChipClaimed, but BalDelta is
                                          // passed on without the null check.
                                          PlayerProgressManager.GetInstance().UpdateBalances(BalDelta);
                                      });
                                  },
                                  DialogManager.DialogTagEnum.UserConfirm);
    }

    /// <summary>
    /// A code that fails the character check goes straight to failureCallback(4) with no server
    /// call. A server error is turned into an ErrorCode by GetErrorCode, and the handler returns
    /// true to the network layer.
    /// </summary>
    private void ValidateCoupon(string coupon, Action<CouponRedemption> successCallback, Action<int> failureCallback)
    {
        if (!FilterCharacters(coupon))
        {
            PSLog.LogError("Invalid coupon code pattern!");
            failureCallback(4);
            return;
        }

        DotNetMobileServer.GetInstance().Coupon_Redeem(
                  coupon,
                  successCallback,
                  (error) => { failureCallback((int)GetErrorCode(error)); return true; }
        );
    }

    private bool FilterCharacters(string coupon)
    {
        // Matches any run of characters other than digits and letters, ignoring case. For example,
        // "AB12" passes and "AB-12" fails. An empty code has no match, so it passes.
        var filterPattern = "[^0-9a-z]+";
        return !Regex.IsMatch(coupon, filterPattern, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// The flags are checked in order (expired, limit reached, already redeemed) and the first true
    /// one wins, so a response marked both expired and redeemed gives EXPIRED. An unknown coupon,
    /// or no flag set, gives FAILURE.
    /// </summary>
    private ErrorCode GetErrorCode(DorveRo.Network.Models.Error.CouponRedemptionErrorResponse errorResponse)
    {
        ErrorCode code = ErrorCode.FAILURE;

        if (errorResponse.CouponExpired)
        {
            code = ErrorCode.EXPIRED;
        }
        else if (errorResponse.CouponLimitReached)
        {
            code = ErrorCode.MAX_REDEEMED;
        }
        else if (errorResponse.AlreadyRedeemed)
        {
            code = ErrorCode.USED;
        }
        else if (errorResponse.CouponUnknown)
        {
            code = ErrorCode.FAILURE;
        }

        return code;
    }

    public void OpenCouponDialog()
    {
        // Below the error limit, this opens the normal coupon entry dialog and returns.
        if (!TooMuchErrorTries)
        {
            DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                                      "prefabs/Dialogs/MobileCouponDialog");

            return;
        }

        // These texts are fixed strings rather than Language lookups, and pressing OK dismisses
        // every open dialog.
        var headerStr = "Too Many Tries";
        var bodyStr = "Please try back again later";

        DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                                  "prefabs/Dialogs/GenericError",
                                  (d) =>
                                  {
                                      d.SetTitle(false, headerStr.ToUpper());
                                      d.SetMessage(false, bodyStr, null);
                                      d.SetOkCallback((obj) =>
                                      {
                                          DialogManager.GetInstance().DismissAllDialogs();
                                      });
                                  });
    }

    public void ResetErrors()
    {
        CurrentCouponErrors = 0;
    }
}
