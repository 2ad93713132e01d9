/*
 * Runs in-app purchases of credit packs and bonus spins behind a "Making Purchase" waiting alert,
 * then routes the store's result to balances, dialogs, events and analytics. BuyCredits and
 * BuySpinPurchase each wrap a success lambda around the private Buy or SpinPurchase. Those show
 * the alert, run the optional handling callback once it is up, and then call UniversalIAPManager.
 * A credit success goes through OnBuyCreditsSuccess, which hides the alert and opens a bonus or
 * chip-purchase dialog before calling the caller's success callback. A failure is logged and hides
 * the alert; unless the user cancelled, it also shows a failure alert and logs a monetization
 * error.
 */
using System;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;
using IapProduct = DorveRo.Network.IapProduct;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Holds no state: every member is static and the constructor is empty, so callers use the static
/// methods directly.
/// </summary>
public sealed class IAPPurchaser
{
    public IAPPurchaser()
    {
    }

    /// <summary>
    /// handlingPurchaseCallback runs once the waiting alert is shown, just before the store
    /// request. purchaseSuccessCallback runs only after a validated purchase has opened its result
    /// dialog.
    /// </summary>
    public static void BuyCredits(IapProduct product, Action handlingPurchaseCallback = null, Action purchaseSuccessCallback = null)
    {
        IAPPurchaser.Buy(product, handlingPurchaseCallback, delegate (string purchasedProductId, IAPValidationResult iapValidationResult)
        {
            // When the validation result is null the lambda does nothing: balances are not
            // updated, no dialog opens and purchaseSuccessCallback is not called.
            if (iapValidationResult != null)
            {
                // Credits the purchased chips and loyalty to the local balances before any dialog
                // opens, so the balance is already updated when the success dialog appears.
                PlayerProgressManagerBase.GetInstance().UpdateBalances(iapValidationResult.GetCreditsPurchased(), iapValidationResult.GetLoyaltyPurchased(), 0, 0);
                IAPPurchaser.OnBuyCreditsSuccess((int)iapValidationResult.GetCreditsPurchased(), product, purchaseSuccessCallback, iapValidationResult.GiftInfo, iapValidationResult.SpinInfo, iapValidationResult.ExperienceMultiplierUntil);
            }
        });
    }

    /// <summary>
    /// Unlike BuyCredits, this success path raises the spin-complete event and calls
    /// purchaseSuccessCallback directly, without opening a result dialog.
    /// </summary>
    public static void BuySpinPurchase(IapProduct product, Action handlingPurchaseCallback = null, Action purchaseSuccessCallback = null)
    {
        IAPPurchaser.SpinPurchase(product, handlingPurchaseCallback, delegate (string productId, PurchasePackageSpin packageSpin)
        {
            PSLog.LogWarning("Successfully purchase spin: " + JsonConvert.SerializeObject(packageSpin), false, false);
            // Listeners get the product id and the spin package returned by the store flow; the
            // success callback fires only after this event.
            EventManager.OnSpinPurchaseComplete(productId, packageSpin);
            if (purchaseSuccessCallback != null)
            {
                purchaseSuccessCallback();
            }
        });
    }

    /// <summary>
    /// The store request starts only inside the waiting-alert callback, so the alert is up before
    /// PurchaseProduct runs. successCallback goes straight to the store manager, and the failure
    /// path is handled here.
    /// </summary>
    private static void Buy(IapProduct product, Action handlingPurchaseCallback, UniversalIAPManager.IAPPurchaseSuccessCallback successCallback)
    {
        EventManager.OnShowWaitingAlert(true, "Making Purchase", delegate (Dialog waitingAlert)
        {
            if (handlingPurchaseCallback != null)
            {
                handlingPurchaseCallback();
            }

            UniversalIAPManager.GetInstance().PurchaseProduct(product, successCallback, delegate (string productId, UniversalIAPManager.ErrorCodes errorCode, string serverError)
            {
                // serverError is appended only when it is non-null, so a plain store error logs
                // just the id, code and error string.
                PSLog.LogError("Failure purchasing productId[" + productId + "] errorCode[" + errorCode + "] errorString[" + UniversalIAPManager.GetInstance().GetErrorString(errorCode) + "]" + ((serverError == null) ? string.Empty : (" serverError[" + serverError + "]")), true, false);
                EventManager.OnHideWaitingAlert(delegate
                {
                    // A user cancel still logs and hides the alert, but it skips the failure alert
                    // and the Monetization_Error event.
                    if (errorCode != UniversalIAPManager.ErrorCodes.USER_CANCEL)
                    {
                        AlertManager.GetInstance().ShowAlert(true, "ALERT_IAP_TITLE_FAILURE", "ALERT_IAP_MESSAGE_FAILURE", null, ConfigManager.Config.ALERT_DEFAULT_WIDTH, true, 1f, "DIALOG_GENERIC_OK", null, null, null);

                        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_Error),
                            new Dictionary<string, string>(){
                                {"st3", errorCode.ToString()}
                            }, null);
                    }
                });
            });
        });
    }

    /// <summary>
    /// Hides the waiting alert in both branches, then chooses the dialog. Spin info present leads
    /// to the bonus purchase dialog; otherwise the successful chip purchase dialog opens.
    /// purchaseSuccessCallback always runs last, after the dialog is set up.
    /// </summary>
    private static void OnBuyCreditsSuccess(long numChips, IapProduct product, Action purchaseSuccessCallback = null, IGiftingDataInfo giftingData = null, PurchaseSpinInfo spinInfoData = null, DateTime? experienceMultiplierUntil = null)
    {
        // Overwrites the PlayerPrefs key "LastPurchase" with the chip count as text on every
        // credit purchase.
        PlayerPrefs.SetString("LastPurchase", numChips.ToString());
        if (spinInfoData != null)
        {
            EventManager.OnHideWaitingAlert(delegate
            {
                // If a BonusPurchaseDialog is already the visible active dialog, no second one is
                // opened; only the success callback runs.
                if (DialogManager.GetInstance().IsDialogVisible() && DialogManager.GetInstance().activeDialog is BonusPurchaseDialog)
                {
                    if (purchaseSuccessCallback != null)
                    {
                        purchaseSuccessCallback();
                    }
                }
                else
                {
                    // Dismisses whatever dialog is current before loading the bonus dialog from
                    // the store bundle.
                    DialogManager.GetInstance().DismissDialog();
                    DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/BonusPurchaseDialog", delegate (Dialog d)
                    {
                        BonusPurchaseDialog bonusPurchaseDialog = (BonusPurchaseDialog)d;
                        // Init receives the chip count, product and spin info as soon as the
                        // prefab is loaded, before the success callback runs.
                        bonusPurchaseDialog.Init(numChips, product, spinInfoData);
                        if (purchaseSuccessCallback != null)
                        {
                            purchaseSuccessCallback();
                        }
                    });
                }
            });
        }
        else
        {
            EventManager.OnHideWaitingAlert(delegate
            {
                DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/SuccessfulChipPurchaseDialog", delegate (Dialog d)
                {
                    SuccessfulChipPurchaseDialog successfulChipPurchaseDialog = (SuccessfulChipPurchaseDialog)d;
                    // This is set before any content, so the dialog appears without its entrance
                    // animation.
                    successfulChipPurchaseDialog.shouldAnimateIn = false;
                    successfulChipPurchaseDialog.SetNumChipsPurchased(numChips, product);
                    // Sets an end date only when the validation result carried a multiplier
                    // expiry.
                    if (experienceMultiplierUntil != null || experienceMultiplierUntil != default(DateTime?))
                    {
                        successfulChipPurchaseDialog.SetExperienceMultiplierEndDate(experienceMultiplierUntil);
                    }
                    // Sends the view event after the chip count and multiplier date are set, and
                    // before the optional gifting data.
                    successfulChipPurchaseDialog.SendDialogViewBIEvent();
                    if (giftingData != null)
                    {
                        successfulChipPurchaseDialog.SetGiftingData(giftingData);
                    }
                    if (purchaseSuccessCallback != null)
                    {
                        purchaseSuccessCallback();
                    }
                });
            });
        }
    }

    /// <summary>
    /// Mirrors Buy, but calls PurchaseBonusSpin, whose failure delegate also carries a spin token.
    /// The failure path additionally raises a spin-failed event and turns the UI dialog camera back
    /// on.
    /// </summary>
    private static void SpinPurchase(IapProduct product, Action handlingPurchaseCallback, UniversalIAPManager.SpinPurchaseSuccessCallback successCallback)
    {
        EventManager.OnShowWaitingAlert(true, "Making Purchase", delegate (Dialog waitingAlert)
        {
            if (handlingPurchaseCallback != null)
            {
                handlingPurchaseCallback();
            }

            UniversalIAPManager.GetInstance().PurchaseBonusSpin(product, successCallback, delegate (string productId, string spinToken, UniversalIAPManager.ErrorCodes errorCode, string serverError)
            {
                PSLog.LogError("Failure purchasing productId[" + productId + "] errorCode[" + errorCode + "] errorString[" + UniversalIAPManager.GetInstance().GetErrorString(errorCode) + "]" + ((serverError == null) ? string.Empty : (" serverError[" + serverError + "]")), true, false);
                EventManager.OnHideWaitingAlert(delegate
                {
                    // Raised on every failure, a user cancel included, unlike the alert and
                    // analytics below.
                    EventManager.OnSpinPurchaseFailed(productId);
                    CameraManager.GetInstance().GetUIDialogCamera().gameObject.SetActive(true);
                    if (errorCode != UniversalIAPManager.ErrorCodes.USER_CANCEL)
                    {
                        Alert alert = AlertManager.GetInstance().ShowAlert(true, "ALERT_IAP_TITLE_FAILURE", "ALERT_IAP_MESSAGE_FAILURE", null, ConfigManager.Config.ALERT_DEFAULT_WIDTH, true, 1f, "DIALOG_GENERIC_OK", null, null, null);
                        // ShowAlert may return null; the dismissed hook is only attached when an
                        // alert object came back.
                        if (alert != null)
                        {
                            alert.SetDismissedCallback(delegate
                            {
                                CameraManager.GetInstance().GetUIDialogCamera().gameObject.SetActive(true);
                            });
                        }

                        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_Error), 
                            new Dictionary<string, string>
                            {
                                {"st3", errorCode.ToString()}
                            }, null);
                    }
                });
            });
        });
    }
}
