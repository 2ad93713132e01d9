using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Network;
using DorveRo.Segmentation;
using UnityEngine;
using System;
using System.Diagnostics;

public class SingleOfferDialog : Dialog
{
    public GameObject DisplayBoxObject = null;

    public GameObject ChipsAmountObject = null;
    public GameObject ChipsIconObject = null;
    public GameObject PriceAmountObject = null;
    public GameObject BuyButtonObject = null;
    public GameObject PackageBonusTextObject = null;
    public GameObject TitleTextObject = null;
    public GameObject MessageTextObject = null;

    private SpriteRenderer BackgroundImage;
    private SpriteRenderer ForegroundLeft;
    private SpriteRenderer ForegroundRight;
    private GameObject DialogFrame;
    private GameObject DefaultTopBackground;
    private GameObject DefaultInnerBackground;

    private IapProduct SingleOfferProduct;
    private string BiSource = null;
    private Action DialogDismissedCallback = null;
    private bool purchasePressed = false;

    public void Initialize(LeanplumSingleOfferData data, IapProduct singleOffer, Action dialogDismissedCallback)
    {
        DialogDismissedCallback = dialogDismissedCallback;
        Initialize(data, singleOffer);
    }

    public void Initialize(LeanplumSingleOfferData data, IapProduct singleOffer)
    {
        SingleOfferProduct = singleOffer;
        BiSource = "SingleOfferDialog";
        Build(data);

        if (!UniversalIAPManager.GetInstance().HasAppStoreInfo())
        {
            if (ValidateGameObject(DisplayBoxObject))
            {
                DisplayBoxObject.SetActive(false);
            }
            coWaitForAppStoreInfo();
        }
        else
        {
            ShowPackage();
        }
    }

    public void Build(LeanplumSingleOfferData data)
    {
        if (ValidateGameObject(BuyButtonObject))
        {
            ScalingButton selectButton = BuyButtonObject.GetComponent<ScalingButton>();
            selectButton.ButtonPressedEvent += BuyProduct;
            Transform buyText = BuyButtonObject.transform.Find("Text");
            tk2dTextMesh buyTextMesh = buyText != null ? buyText.GetComponent<tk2dTextMesh>() : null;
            if (null != buyTextMesh && data.button != null)
            {
                tk2dTextMeshUtils.SetText(buyTextMesh, data.button);
            }
        }
        if (ValidateGameObject(TitleTextObject))
        {
            tk2dTextMeshUtils.SetText(TitleTextObject.GetComponent<tk2dTextMesh>(), data.title);
        }
        if (ValidateGameObject(MessageTextObject))
        {
            tk2dTextMeshUtils.SetText(MessageTextObject.GetComponent<tk2dTextMesh>(), data.description);
        }

        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.SingleOffer_View), 
            new Dictionary<string, string>
            {
                { "st3", BiSource }
            }, 
            new Dictionary<string, string>
            {
                { "ProductId", SingleOfferProduct.ProductId },
                { "ChipAmount", SingleOfferProduct.CreditsTotal.ToString() }
            }
        );

        DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.SingleOffer_View,
            new Dictionary<string, object>(){
                { "chips", SingleOfferProduct.CreditsTotal },
                { "biSource", BiSource },
                { "productId", SingleOfferProduct.ProductId },
            });
            
        BackgroundImage = GameObjectUtils.GetChildGameObjectByName(BodyObject, "BackgroundImage").GetComponent<SpriteRenderer>();
        ForegroundLeft = GameObjectUtils.GetChildGameObjectByName(BodyObject, "ForegroundLeft").GetComponent<SpriteRenderer>();
        ForegroundRight = GameObjectUtils.GetChildGameObjectByName(BodyObject, "ForegroundRight").GetComponent<SpriteRenderer>();
        DialogFrame = GameObjectUtils.GetChildGameObjectByName(BodyObject, "Frame");
        DefaultTopBackground = GameObjectUtils.GetChildGameObjectByName(BodyObject, "backgroundTop");
        DefaultInnerBackground = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextBackground");

        if (!String.IsNullOrEmpty(data.backgroundImage))
        {
            SetSpriteDataOrPath(BackgroundImage, data.backgroundImage);
            DefaultTopBackground.SetActive(false);
            DialogFrame.SetActive(false);
            DefaultInnerBackground.SetActive(false);
        }
        if (!String.IsNullOrEmpty(data.foregroundLeftImage))
        {
            SetSpriteDataOrPath(ForegroundLeft, data.foregroundLeftImage);
        }
        if (!String.IsNullOrEmpty(data.foregroundRightImage))
        {
            SetSpriteDataOrPath(ForegroundRight, data.foregroundRightImage);
        }
    }

    private void ShowPackage()
    {
        if (ValidateGameObject(DisplayBoxObject))
        {
            DisplayBoxObject.SetActive(true);
        }
        if (ValidateGameObject(ChipsAmountObject) && ValidateGameObject(ChipsIconObject))
        {
            //Set value then update icon position
            float priorChipsAmountBoundsExtentX = ChipsAmountObject.GetComponent<Renderer>().bounds.extents.x;
            tk2dTextMeshUtils.SetText(ChipsAmountObject.GetComponent<tk2dTextMesh>(), Util.formatNumber(SingleOfferProduct.CreditsTotal));
            Transform chipsIconTransform = ChipsIconObject.transform;
            chipsIconTransform.position += Vector3.left * (priorChipsAmountBoundsExtentX - ChipsAmountObject.GetComponent<Renderer>().bounds.extents.x);
        }

        if (ValidateGameObject(PriceAmountObject))
        {
            tk2dTextMeshUtils.SetText(PriceAmountObject.GetComponent<tk2dTextMesh>(), string.Format("ONLY {0} USD", SingleOfferProduct.FormattedPrice));
        }
        if (ValidateGameObject(PackageBonusTextObject))
        {
            tk2dTextMeshUtils.SetText(PackageBonusTextObject.GetComponent<tk2dTextMesh>(), SingleOfferProduct.BonusCreditsPercent + "%\n BONUS");
        }
    }

    private void ShowAppStoreWaitingIndicator()
    {
        string waitMessage = "One moment...";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            waitMessage = "Contacting iTunes";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            waitMessage = "Contacting Google Play";
        }

        EventManager.OnShowWaitingAlert(true, waitMessage, delegate (Dialog waitingAlert)
        {
            coWaitForAppStoreInfo();
        });
    }

    private void coWaitForAppStoreInfo()
    {
        Action storeInfoCallback = delegate ()
        {
            EventManager.OnHideWaitingAlert(delegate
            {
                if (UniversalIAPManager.GetInstance().HasAppStoreInfo())
                {
                    ShowPackage();
                    return;
                }

                SetDismissedCallback(delegate
                {
                    string store = "Unknown Store";

#if UNITY_IOS
                    store = "iTunes";
#elif UNITY_ANDROID
                    store = "Google Play";
#endif
                    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Error_StoreConnection),
                        new Dictionary<string, string>
                        {
                            { "st3", "single_offer_dialog" }
                        }, null
                    );

                    Dialog postSplashUpdateDialog = DialogManager.GetInstance().ShowDialog(false,
                        "STORE ERROR",
                        "We can't connect to " + store + " right now.\n\nTap OK to try again.",
                        null,
                        -1f, false, 1f, "OK", "Cancel",
                        delegate (Dialog dialog)
                        {
                            dialog.OnClose(false);
                        }, null, false, true, DialogManager.DialogTagEnum.None);

                    postSplashUpdateDialog.useUILayer = true;
                });

                OnClose(false);
            });
        };

        UniversalIAPManager.GetInstance().GetAppStoreInfo(storeInfoCallback, null);
    }

    private void SetSpriteDataOrPath(SpriteRenderer spriteRender, string imageUrl)
    {
        Texture2D tex = null;
        byte[] fileData = Convert.FromBase64String(imageUrl);
        tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        tex.LoadImage(fileData);
        if (tex != null)
        {
            spriteRender.sprite = Sprite.Create(tex, new Rect(0f, 0f, (float)tex.width, (float)tex.height), new Vector2(0.5f, 0.5f), 0.5f);
        }
    }

    public override void OnClose(BaseButton button) {
        base.OnClose(button);
        if (!purchasePressed && DialogDismissedCallback != null)
        {
            SetDismissedCallback(DialogDismissedCallback);
        }
    }

    private void BuyProduct(BaseButton btn)
    {
        purchasePressed = true;
        SetShouldAnimateOut(false);
        if (SingleOfferProduct != null)
        {
            IAPPurchaser.BuyCredits(SingleOfferProduct, null, PurchaseSuccess);
            
            DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.SingleOffer_BundleClick),
                new Dictionary<string, string>
                {
                    { "st3", BiSource }
                },
                new Dictionary<string, string>
                {
                    { "ProductId", SingleOfferProduct.ProductId },
                    { "ChipAmount", SingleOfferProduct.CreditsTotal.ToString() }
                }
            );

            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.SingleOffer_BundleClick, 
                    new Dictionary<string, object>(){
                        { "chips", SingleOfferProduct.CreditsTotal },
                        { "biSource", BiSource },
                        { "productId", SingleOfferProduct.ProductId },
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
    }

    private bool ValidateGameObject(GameObject go)
    {
        if (go == null)
            Trace.TraceWarning("GameObject Is Not Assigned!  Invalid Script Initialization");
        return null != go;
    }
}
