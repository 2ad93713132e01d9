using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using DorveRo.Analytics;
using DorveRo.LiteConfig;
using DorveRo.Segmentation;
using DorveRo.Network;
using UnityEngine;
using Object = UnityEngine.Object;

public class InsufficientFundsDialog : Dialog
{
    private const float GET_APP_STORE_INFO_TIMEOUT = 10.0f;
    private const float CHIP_STACK_SLIDE_INTERVA = 0.5f;
    private const float ITEM_OFFSET_Y = 20.0f;
    private const float ITEM_SPACING = 145.0f;

    private ScalingButton visitStoreButton;
    private ScalingButton actionButton;
    private ScalingButton askFriendsButton;

    private tk2dTextMesh callToActionText;

    private System.Action reduceBetAction;
    private TimerAlertBanner timerAlertBanner;
    private StoreItemFactory itemFactory;
    private bool isHighRollerDialog;

    // Used to animate out the chips.
    public GameObject currencyStacks;

    private List<IapProduct> products = new List<IapProduct>();

    protected override void Awake()
    {
        base.Awake();
        visitStoreButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "Base/NP-visitStoreButton").GetComponent<ScalingButton>();
        visitStoreButton.transform.localPosition = new Vector3(0, visitStoreButton.transform.localPosition.y, visitStoreButton.transform.localPosition.z);
        visitStoreButton.ButtonPressedEvent += OnVisitStore;
        timerAlertBanner = GameObjectUtils.GetChildGameObjectByName(visitStoreButton.gameObject, "TimerAlertBanner").GetComponent<TimerAlertBanner>();

        askFriendsButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "Base/NP-askFriends").GetComponent<ScalingButton>();
        actionButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "Base/NP-actionButton").GetComponent<ScalingButton>();
        callToActionText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "Base/callToActionText").GetComponent<tk2dTextMesh>();
    }

    protected override void Start()
    {
        base.Start();

        // Analytics.
        var analyticsParams = new Dictionary<string, string>
        {
            {Trackables.Parameters.Store3, GameManagerBase.GetInstance().GetGameName()}
        };

        if (isHighRollerDialog)
        {
            UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_HighRollerChips), analyticsParams);
            AnalyticsConfig.LastStoreViewSource = "High_Roller_Dialog";
            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_HighRollerChips, new Dictionary<string, object>() {
                    { "game", GameManagerBase.GetInstance().GetGameName() }
                });
            }
        }
        else
        {
            UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_Chips), analyticsParams);
            FB.LogAppEvent("LowFunds");
            AnalyticsConfig.LastStoreViewSource = "Low_Funds_Dialog";
            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_Chips, new Dictionary<string, object>() {
                    { "game", GameManagerBase.GetInstance().GetGameName() }
                });
            }
        }

        // this coroutine wont run if shouldAnimateIn is false and we have to show a spinner in the meantime
        // So, we have to call this directly in those cases
        if (!shouldAnimateIn)
        {
            BuildDialogContents();
        }
    }

    protected override IEnumerator coAnimateIn()
    {
        yield return null;
        BuildDialogContents();
    }

    private void BuildDialogContents()
    {
        if (UniversalIAPManager.GetInstance().HasAppStoreInfo())
        {
            StartCoroutine(coShowPackages());
        }
        else
        {
            ShowAppStoreWaitingIndicator();
        }
    }

    private IEnumerator coShowPackages()
    {
        // First set things up.
        var stacks = currencyStacks.GetComponentsInChildren<ChipStack>();
        foreach (var c in stacks)
        {
            c.Activate(true);
        }

        BuildProductList();

        // Show available packages.
        yield return StartCoroutine(coCreateInLineItems());

        var vipFrame = GameObjectUtils.GetChildGameObjectByName(BodyObject, "VIPFrame");
        vipFrame.transform.localPosition = new Vector3(vipFrame.transform.localPosition.x - ITEM_OFFSET_Y, -90, -10);

        // Animate dialog in.
        StartCoroutine(base.coAnimateIn());
    }

    private IEnumerator coCreateInLineItems()
    {
        string bundleName = ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT);
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/StoreItem", prefab =>
        {
            itemFactory = new StoreItemFactory(prefab);
        });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/BasicContainer", prefab =>
        {
            itemFactory.AddDecorationContainer(IapProductDecorationTypes.NONE, prefab);
        });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/BonusSpinIcon", prefab =>
        {
            itemFactory.AddDecorationContainer(IapProductDecorationTypes.BONUS_PURCHASE_SPIN, prefab);
        });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, DoubleXPController.Instance.Multiplier == DoubleXPController.ExperienceMultiplier.X3 ? "prefabs/Widgets/TripleXPIcon" : "prefabs/Widgets/DoubleXPIcon", prefab =>
        {
            itemFactory.AddDecorationContainer(IapProductDecorationTypes.DOUBLE_XP, prefab);
        });

        itemFactory.useBasicContainerOnly = true;

        Transform baseTransform = bodyTransform.Find("Base");
        for (var i = 0; i < products.Count; i++)
        {
            var item = itemFactory.Create(baseTransform, products[i], BuyProduct);
            item.SetY((ITEM_OFFSET_Y) + i * -ITEM_SPACING - ITEM_OFFSET_Y);
            item.gameObject.transform.localPosition += new Vector3(-ITEM_OFFSET_Y, 0, -1);
        }
    }

    private void BuildProductList()
    {
        var iaps = UniversalIAPManager.GetInstance().GetStorePurchasableProducts();
        IapProduct lowFundsCurrentBundle = null;
        IapProduct lowFundsBestValueBundle = null;
        IapProduct lowestBundle = null;
        IapProduct highestBundle = null;

        var credits = iaps.Where(pp => pp.ProductType.Equals(IapProductProductTypes.CREDITS)).ToArray();

        var promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();
        var promoGroup = promos.Where(x => x.Id.Equals("LowFundsPricingTest1")).ToList();
        var group = string.Empty;

        if (promoGroup.Count > 0)
        {
            group = promoGroup[0].Group;

        }

        var lowFundBundleModels = PromoManager.GetInstance().lowFundBundleController.LowFundBundleModels;

        var lowFundsBundles = lowFundBundleModels.Where(x => promos.Any(p => p.Id.Equals(x.PromoId)));
        var lowFundsBundle = lowFundsBundles.Count() > 0 ? lowFundsBundles.First() : null;

        if (lowFundsBundle != null && !string.IsNullOrEmpty(group))
        {
            var bundleGroups = lowFundsBundle.Groups();
            foreach (var g in bundleGroups)
            {
                if (g.GroupId.Equals(group, System.StringComparison.OrdinalIgnoreCase))
                {
                    var firstBundleIndex = g.FirstBundleIndex;
                    var secondBundleIndex = g.SecondBundleIndex;
                    if (firstBundleIndex > 0 && firstBundleIndex < credits.Count())
                    {
                        lowFundsCurrentBundle = credits[firstBundleIndex];
                    }
                    if (secondBundleIndex > 0 && secondBundleIndex < credits.Count())
                    {
                        lowFundsBestValueBundle = credits[secondBundleIndex];
                    }
                }
            }
        }

        var lifetimePurchaseValue = Util.PlayerPrefsGetStringOrIntAsLong("LastPurchase");
        var lifetimeTreasureValue = Util.PlayerPrefsGetStringOrIntAsLong("LastView");

        if (lifetimePurchaseValue != 0 || lifetimeTreasureValue != 0)
        {
            var lifeTimeBoughtValue = 0L;

            if (lifetimeTreasureValue != 0)
            {
                lifeTimeBoughtValue = lifetimeTreasureValue;
            }
            if (lifetimePurchaseValue != 0)
            {
                lifeTimeBoughtValue = lifetimePurchaseValue;
            }

            for (var i = 0; i < credits.Length; i++)
            {
                if (credits[i].BaseCredits >= lifeTimeBoughtValue)
                {
                    if (i == 0)
                    {
                        lowFundsCurrentBundle = credits[0];
                        lowFundsBestValueBundle = credits.Length > 1 ? credits[1] : null;
                    }
                    else
                    {
                        lowFundsCurrentBundle = credits[i - 1];
                        lowFundsBestValueBundle = credits[i];
                    }
                    break;
                }
            }
        }

        foreach (var credit in credits)
        {
            if (credit.ProductType == IapProductProductTypes.CREDITS)
            {
                if (lowestBundle == null)
                {
                    lowestBundle = credit;
                }
                else if (lowestBundle.Price > credit.Price)
                {
                    if (highestBundle == null)
                    {
                        highestBundle = lowestBundle;
                    }
                    lowestBundle = credit;
                }
                else if (highestBundle == null || highestBundle.Price < credit.Price)
                {
                    highestBundle = credit;
                }
            }
        }

        if (lowFundsCurrentBundle != null)
        {
            products.Add(lowFundsCurrentBundle);
        }

        if (lowFundsBestValueBundle != null)
        {
            products.Add(lowFundsBestValueBundle);
        }

        if (lowFundsCurrentBundle == null && highestBundle != null)
        {
            products.Add(highestBundle);
        }

        if (lowFundsBestValueBundle == null && lowestBundle != null && !products.Contains(lowestBundle))
        {
            products.Add(lowestBundle);
        }
    }

    private void ShowAppStoreWaitingIndicator()
    {
        var loadingText = "One moment...";

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            loadingText = "Contacting iTunes";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            loadingText = "Contacting Google Play";
        }
        EventManager.OnShowWaitingAlert(true, loadingText, delegate(Dialog waitingAlert)
        {
            coWaitForAppStoreInfo();
        });
    }

    private void coWaitForAppStoreInfo()
    {
        var completedCallback = new System.Action(() =>
        {
            EventManager.OnHideWaitingAlert(delegate
            {
                if (UniversalIAPManager.GetInstance().HasAppStoreInfo())
                {
                    StartCoroutine(coShowPackages());
                }
                else
                {
                    SetDismissedCallback(delegate
                    {
#if UNITY_IOS
                        var appStoreName = "iTunes";
#elif UNITY_ANDROID
                        var appStoreName = "Google Play";
#else
                        var appStoreName = "Unknown Store";
#endif

                        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Error_StoreConnection),
                            new Dictionary<string, string> { { Trackables.Parameters.Store3, Trackables.Values.InsufficientFundsDialog } });
                        var errorDialog = DialogManager.GetInstance().ShowDialog(false, "STORE ERROR", "We can't connect to " + appStoreName + " right now.\n\nTap OK to try again.", null, -1f, false, 1, "OK", "Cancel", dialog =>
                        {
                            dialog.SetDismissedCallback(delegate
                            {
                                DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/InsufficientFundsDialog", delegate (Dialog d)
                                {
                                    d.GetComponent<InsufficientFundsDialog>().SetHighRoller(isHighRollerDialog, reduceBetAction);
                                });
                            });
                            dialog.OnClose();
                        }, null);
                        errorDialog.useUILayer = true;
                    });

                    OnClose();
                }
            });
        });

        UniversalIAPManager.GetInstance().GetAppStoreInfo(completedCallback);
    }

    private IEnumerator coClose(bool forceIfInputDisabled = false)
    {
        yield return null;
        var scaledResolution = CameraUtils.GetScaledResolution();
        var targetPosition = new Vector3((-scaledResolution.x / 2) - 400, currencyStacks.transform.localPosition.y, currencyStacks.transform.localPosition.z);
        currencyStacks.transform.localPositionTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, targetPosition).easeType = GoEaseType.CubicIn;
        base.OnClose(forceIfInputDisabled);
    }

    private void BuyProduct(IapProduct product)
    {
        SetShouldAnimateOut(false);
        IAPPurchaser.BuyCredits(product);
    }

    #region Public Interface.

    public override void OnClose(bool forceIfInputDisabled = false)
    {
        // Analytics
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_Close),
            new Dictionary<string, string>
            {
                {Trackables.Parameters.Store3, GameManagerBase.GetInstance().GetGameName()}
            });

        StartCoroutine(coClose(forceIfInputDisabled));
    }

    public void OnReduceBet(BaseButton button)
    {
        UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_HighRollerChipsReduceBet));
        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_HighRollerChipsReduceBet);
        }
        if (reduceBetAction != null)
        {
            reduceBetAction();
        }
        OnClose();
    }

    public void OnVisitStore(BaseButton button)
    {
        if (isHighRollerDialog)
        {
            UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_HighRollerChipsGoToStore));
            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_HighRollerChipsGoToStore);
            }
        }
        else
        {
            UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_ChipsGoToStore));
            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_ChipsGoToStore);
            }
        }
        SetDismissedCallback(delegate
        {
            ChipMeter.DisplayStoreDialog(AnalyticsConfig.LastStoreViewSource);
        });
        OnClose();
    }

    public void SetHighRoller(bool highRoller, System.Action onReduceBet = null)
    {
        isHighRollerDialog = highRoller;
        SetTitle(false, highRoller ? "HIGH ROLLER" : "NEED MORE " + ConfigManager.Config.CURRENCY_NAME.ToUpper() + "!");
        SetMessage(false, highRoller
            ? "You're lookin' a little light\nto cover that much action."
            : "Don't let it end this way!  It's all so close - \nthe games, the shows, the dinners...", null);

        if (highRoller)
        {
            askFriendsButton.gameObject.SetActive(false);
            tk2dTextMeshUtils.SetText(callToActionText, "BUY IN OR REDUCE BET");
            visitStoreButton.transform.localPosition = new Vector3(-260, visitStoreButton.transform.localPosition.y, visitStoreButton.transform.localPosition.z);
            actionButton.SetButtonText("Reduce Bet");
            actionButton.ButtonPressedEvent += OnReduceBet;
            if (onReduceBet != null)
            {
                reduceBetAction = onReduceBet;
            }
            timerAlertBanner.transform.localPosition = new Vector3(300, timerAlertBanner.transform.localPosition.y, timerAlertBanner.transform.localPosition.z);
        }
        else
        {
            actionButton.gameObject.SetActive(false);
            askFriendsButton.gameObject.SetActive(false);
            tk2dTextMeshUtils.SetText(callToActionText, "RELOAD YOUR " + ConfigManager.Config.CURRENCY_NAME.ToUpper());
        }
    }

    #endregion
}
