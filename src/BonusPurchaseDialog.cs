/*
 * Offers a bonus wheel spin after a chip purchase, then plays a summary that counts up the
 * purchased and total chips. A caller sets it up with Init for the normal flow or InitRestored for
 * a spin purchase that was already made. Start runs two coroutines side by side:
 * BuildDialogContents waits for the wedge values, prepares the wheel and then clears NotReady, and
 * MoveBack waits on NotReady before bringing the dialog on screen. In the normal flow, Buy starts
 * a spin purchase, and the completion event spins the wheel to the server's result. The wheel's
 * finalize event then leads to PreparePostSpin and the summary. OnOk applies the credit balance
 * and logs collection, while OnClose opts out of the spin and shows a success dialog for the chips
 * already bought.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using JetBrains.Annotations;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;
using IapProduct = DorveRo.Network.IapProduct;
using DorveRo.Network.Models;
using DorveRo.Segmentation;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

public class BonusPurchaseDialog : Dialog
{
    private const string purchaseSpinTopTextValue = "One more step! You can spin to win up to";
    private const string purchaseSpinInfoTextFormat = "for an\nadditional\n{0}";
    private const string bonusMultiplierFormat = "{0}x";
    private const float GET_APP_STORE_INFO_TIMEOUT = 10f; //10sec

    /// <summary>
    /// Base chips of the package, taken from Init's argument or, on restore, from the product's
    /// CreditsTotal; the summary counters count up to this first.
    /// </summary>
    private long numPurchasedChips;
    /// <summary>
    /// Credits gained from the wheel result; the total counter finishes at this value.
    /// </summary>
    private long numTotalChips;
	
    /// <summary>
    /// Stays null until Init or InitRestored runs; BuildDialogContents polls this each frame and
    /// only continues once it is set.
    /// </summary>
    private long[] wedgeValuesForWheel;

    private IapProduct productDetail;
    private PurchaseSpinInfo spinInfo;

    /// <summary>
    /// Set only by InitRestored. When it is non-null, the buy button is not wired and OnOk skips
    /// the balance update.
    /// </summary>
    [CanBeNull] private PurchasePackageSpin purchasedPackagedFromRestore;

    /// <summary>
    /// Comes from the spin package's Balances; if it is still null when OK is pressed, OnOk logs an
    /// error and returns early.
    /// </summary>
    [CanBeNull] private Balances afterPurchaseBalances;

    private string productId;
    
    private ScalingButton confirmScalingButton;
    
    [SerializeField] private GameObject chipIcon;
    [SerializeField] private tk2dTextMesh chipPackageValueText;
    [SerializeField] private tk2dTextMesh multiplierTitleText;
    [SerializeField] private tk2dTextMesh multiplierValueText;
    [SerializeField] private tk2dTextMesh totalChipsValueText;
    [SerializeField] private GameObject preSpinUI;
    
    [SerializeField] private tk2dTextMesh purchaseSpinTopText;
    [SerializeField] private tk2dTextMesh purchaseSpinInfoText;
    [SerializeField] private tk2dTextMesh purchaseMultiplierInfoText;
    [SerializeField] private GameObject summaryChipsEffect;
    [SerializeField] private GameObject postSpinUI;

    [SerializeField] private BonusPurchaseWheel bonusWheel;
    
    [SerializeField] private ScalingButton buyButton;
    [SerializeField] private tk2dTextMesh maxMultiplierText;
    
    private long chipPackageValue = 0;
    /// <summary>
    /// The setter also updates the label. ShowSummaryDialog names this property by string in
    /// Util.LinearTween, so a rename must be matched there.
    /// </summary>
    public long ChipPackageValue {
        get { return chipPackageValue;}
        set {
            chipPackageValue = value;
            tk2dTextMeshUtils.SetText(chipPackageValueText, Util.formatNumber(chipPackageValue));;
        }
    }

    private long totalChipsValue = 0;
    /// <summary>
    /// Tweened by name ("TotalChipsValue") in ShowSummaryDialog; each set refreshes the total
    /// label.
    /// </summary>
    public long TotalChipsValue {
        get { return totalChipsValue;}
        set {
            totalChipsValue = value;
            tk2dTextMeshUtils.SetText(totalChipsValueText, Util.formatNumber(totalChipsValue));;
        }
    }

    /// <summary>
    /// Set from the wheel result's SpinMultiplier and shown as "{0}x", so a multiplier of 3
    /// displays "3x".
    /// </summary>
    private int bonusMultiplier = 1;
    
    protected override void Start()
    {
        // Animate-in is suppressed before base.Start; ShowPackages animates in explicitly once the
        // wheel is built.
        shouldAnimateIn = false;
        base.Start();
        shouldPauseGame = false;
        // MoveBack idles until BuildDialogContents clears NotReady at its end, so the dialog stays
        // off-screen at x=5000 until the wheel is ready.
        StartCoroutine(MoveBack());
        SetupDialogMasks();
        StartCoroutine(BuildDialogContents());
    }

    /// <summary>
    /// Loads the success dialog from the default store bundle and fills it in the load callback
    /// with the base chip count and product. OnClose calls this, so declining the spin still
    /// acknowledges the chips bought.
    /// </summary>
    private void ShowPurchasedChips()
    {
        DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/SuccessfulChipPurchaseDialog", d =>
        {
            var dialog = (SuccessfulChipPurchaseDialog)d;
            dialog.shouldAnimateIn = false;
            dialog.SetNumChipsPurchased(numPurchasedChips, productDetail);
            dialog.SendDialogViewBIEvent();
        }, DialogManager.DialogTagEnum.None, null, false);
    }

    /// <summary>
    /// True until BuildDialogContents finishes. It gates MoveBack and the purchase in OnBuy.
    /// </summary>
    private bool NotReady = true;

    /// <summary>
    /// Only Init calls this, so a restored dialog subscribes to neither purchase events nor the buy
    /// button. The wedge-change handler keeps the live multiplier label in step while the wheel
    /// turns.
    /// </summary>
    private void RegisterEvents()
    {
        EventManager.SpinPurchaseCompleted += OnSpinPurchaseComplete;
        EventManager.SpinPurchaseFailed += OnSpinPurchaseFailed;
        
        if (purchasedPackagedFromRestore == null)
        {
            buyButton.ButtonPressedEvent += this.OnBuy;
        }
        bonusWheel.OnWedgeValueChangeEvent += newValue =>
        {
            this.purchaseMultiplierInfoText.text = string.Format(bonusMultiplierFormat, newValue);
        };
        bonusWheel.OnChipWheelFinalizeEvent += PreparePostSpin;
    }

    /// <summary>
    /// Removes the handlers from EventManager's events so a later purchase result does not reach
    /// this destroyed dialog.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.SpinPurchaseCompleted -= OnSpinPurchaseComplete;
        EventManager.SpinPurchaseFailed -= OnSpinPurchaseFailed;
    }

    /// <summary>
    /// Hides the close button and disables animate-out so the dialog cannot be dismissed while the
    /// store purchase is pending; OnSpinPurchaseFailed shows the close button again.
    /// </summary>
    private void BuyProduct(IapProduct product)
    {
        SetShouldAnimateOut(false);
        closeButton.SetActive(false);
        IAPPurchaser.BuySpinPurchase(product);
    }

    private void OnBuy(BaseButton button)
    {
        // Reports double the USD amount, e.g. 4.99 becomes 9.98; OnClose uses the same value.
        decimal st3Value = productDetail.USDAmount * 2.0m;
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Click),
            new Dictionary<string,string>
            {
                { "st3", st3Value.ToString() },
                { "v", st3Value.ToString() }
            });
        
        Trace.TraceInformation("Adding SpinToken to spin {0}", spinInfo.SpinToken);
        
        // The spin token is announced before the purchase starts. While NotReady is still set,
        // this event and the click analytics still fire but no purchase is made.
        EventManager.OnSpinBonusPurchased(productId, spinInfo.SpinToken);

        if (!NotReady)
        {
            BuyProduct(productDetail);
        }
    }

    /// <summary>
    /// Keeps the current productId when the incoming one is empty. There is no wheel spin here: the
    /// wheel result's totals and multiplier are copied and the flow jumps straight to the summary.
    /// </summary>
    private void OnSpinPurchaseRestored (string purchasedProductId, [CanBeNull] PurchasePackageSpin purchasedPackage)
    {
        
        if (!string.IsNullOrEmpty(purchasedProductId))
        {
            productId = purchasedProductId;
        }
        
        numTotalChips = (long)purchasedPackage.PurchaseWheelResult.TotalCreditsGained;
        afterPurchaseBalances = purchasedPackage.Balances;
        bonusMultiplier = purchasedPackage.PurchaseWheelResult.SpinMultiplier;
        closeButton.SetActive(false);
        preSpinUI.SetActive(false);
        PreparePostSpin();

    }

    /// <summary>
    /// All state changes wait until the waiting alert has been hidden. The wheel is then spun to
    /// the server's PurchaseWheelResult, and its finalize event later calls PreparePostSpin.
    /// </summary>
    private void OnSpinPurchaseComplete(string purchasedProductId, PurchasePackageSpin packageSpin)
    {
        EventManager.OnHideWaitingAlert(() =>
        {
            if (!string.IsNullOrEmpty(purchasedProductId))
            {
                productId = purchasedProductId;
            }

            CameraManager.GetInstance().GetUIDialogCamera().gameObject.SetActive(true);
            numTotalChips = (long) packageSpin.PurchaseWheelResult.TotalCreditsGained;
            afterPurchaseBalances = packageSpin.Balances;
            bonusMultiplier = packageSpin.PurchaseWheelResult.SpinMultiplier;
            preSpinUI.SetActive(false);
            bonusWheel.SpinButtonPressed(packageSpin.PurchaseWheelResult);
        });
    }

    /// <summary>
    /// Runs after a failed purchase and brings back the close button hidden by BuyProduct, so the
    /// player can leave.
    /// </summary>
    private void OnSpinPurchaseFailed(string productId)
    {
        if ( closeButton != null )
        {
            closeButton.SetActive( true );
        }
    }
    
    /// <summary>
    /// Hides the live multiplier label used during the spin, unpauses game time and starts the
    /// summary sequence.
    /// </summary>
    void PreparePostSpin()
    {
        purchaseMultiplierInfoText.gameObject.SetActive(false);
        TimeManager.GetInstance().PauseGameTime(false);
        StartCoroutine(ShowSummaryDialog());
    }
    
    /// <summary>
    /// Runs for about 3.1 seconds in total before OK is enabled. For example, with 10,000 purchased
    /// chips, a 3x multiplier and 30,000 total, both counters first run from 0 to 10,000, then "3x"
    /// fades in, then the total runs on to 30,000.
    /// </summary>
    IEnumerator ShowSummaryDialog()
    {
        // The target y of -(WorldHeight + 1000) puts the wheel fully below the screen, and the
        // 0.4s wait that follows matches the tween's duration.
        bonusWheel.transform.localPositionTo(0.4f,
            new Vector3(bonusWheel.transform.localPosition.x,
                -(ScreenUtils.WorldHeight + 1000f),
                bonusWheel.transform.localPosition.z), false).easeType = GoEaseType.BackIn;

        yield return new WaitForSeconds(0.4f);

        postSpinUI.SetActive(true);
        yield return new WaitForSeconds(0.7f);
        okButton.SetActive(true);
        // OK is shown but kept disabled until the last step, so OnOk cannot run while the counters
        // are still moving.
        confirmScalingButton.SetButtonEnabled(false);
        chipIcon.gameObject.SetActive(true);

        
        chipPackageValueText.gameObject.SetActive(true);
        tk2dTextMeshUtils.SetText(this.chipPackageValueText,"0");
        totalChipsValueText.gameObject.SetActive(true);
        tk2dTextMeshUtils.SetText(this.totalChipsValueText,"0");

        StartCoroutine(Util.LinearTween(this, "ChipPackageValue",
            0.4f, 0, numPurchasedChips));
        StartCoroutine(Util.LinearTween(this, "TotalChipsValue",
            0.4f, 0, numPurchasedChips));

        yield return new WaitForSeconds(0.7f);
        this.multiplierTitleText.gameObject.SetActive(true);
        this.multiplierValueText.gameObject.SetActive(true);

        this.multiplierValueText.text = string.Format(bonusMultiplierFormat, this.bonusMultiplier);
        tk2dSpriteUtils.SetTextAlpha(this.multiplierValueText, 0f);
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(this.multiplierValueText, 1f, 0.2f));

        yield return new WaitForSeconds(0.4f);
        StartCoroutine(Util.LinearTween(this, "TotalChipsValue",
            0.4f, numPurchasedChips, numTotalChips));
        if (summaryChipsEffect != null)
        {
            summaryChipsEffect.SetActive(true);
        }

        yield return new WaitForSeconds(0.7f);
        confirmScalingButton.SetButtonEnabled(true);
    }
    
    protected override IEnumerator coAnimateOut()
    {
        // play sound effect on click out
        SoundManager.GetInstance().PlaySoundEffect(
            "main",
            SoundList.SFX_message_click_vanish_generic_V2_flourish);
        
        // The vanish sound starts before the base exit animation, which this coroutine waits on.
        yield return StartCoroutine(Base_Dialog_coAnimateOut());
    }

    protected virtual IEnumerator MoveBack()
    {
        // BuildDialogContents clears NotReady as its last step.
        while (NotReady)
        {
            yield return null;
        }

        // Returns the dialog from its off-screen build position to the origin, keeping the z of
        // its world position.
        transform.localPosition = new Vector3(0, 0, transform.position.z);
    }

    void SetupDialogMasks()
    {
        // Needs a child at "Body/NP-backgroundTop"; if it is missing, Find returns null and the
        // next line throws.
        Transform frame = transform.Find("Body/NP-backgroundTop");

        var maskObject = frame.gameObject.AddComponent<DialogMask>();
        // All four insets are zero. The callback parents the created mask under the frame and puts
        // it on layer 13, the same layer the wheel is moved to in BuildDialogContents.
        StartCoroutine(maskObject.coCreate(DialogMask.AnchorType.DIALOG,
            0.0f, // left
            0.0f, // right
            0.0f, // bottom
            0.0f, // top
            new Vector3(),
            maskGO =>
            {
                maskGO.name = "UIDialogMask";
                maskGO.transform.parent = frame;
                maskGO.transform.localPosition = new Vector3(maskGO.transform.localPosition.x,
                    maskGO.transform.localPosition.y, 1f);
                CameraUtils.SetLayerRecursively(maskGO, 13);
                maskGO.transform.localPosition = new Vector3(0f, -50f, -50f);
			
            }));
    }

    IEnumerator BuildDialogContents()
    {
        // Hides every summary element up front; ShowSummaryDialog turns them on one by one.
        SetActivePostUiElements(false);

        if (okButton != null)
        {
            confirmScalingButton = okButton.GetComponent<ScalingButton>();
            confirmScalingButton.gameObject.SetActive(false);
        }
        else
        {
            PSLog.LogError("Couldnt' find Ok Button in dialogue, make sure that it has gaemobject named NP-okButton", true, false);
        }

        // Both dialog cameras stay off while the wheel is prepared and are turned back on once the
        // build is done.
        CameraManager.GetInstance().GetUIDialogCamera().gameObject.SetActive(false);
        CameraManager.GetInstance().GetDialogCamera().gameObject.SetActive(false);
        
        // Polling lets Init run either before or after Start; the build waits here until wedge
        // values exist.
        while (wedgeValuesForWheel == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // The dialog is parked far to the right during the build, and MoveBack moves it back once
        // NotReady clears.
        this.transform.localPosition = new Vector3(5000, 0,0);
        
        yield return StartCoroutine(bonusWheel.PrepareWheel(wedgeValuesForWheel));
        CameraUtils.SetLayerRecursively(bonusWheel.gameObject, 13);

        if ( maxMultiplierText != null )
        {
            // Shows the wheel's largest multiplier, formatted like "5x".
            maxMultiplierText.text = string.Format(bonusMultiplierFormat, bonusWheel.GetLargestMultiplierValue());
        }
        else
        {
            PSLog.LogError("Couldn't set max multiplier text, gameobject assigment is missing!", true, false);
        }

        CameraManager.GetInstance().GetUIDialogCamera().gameObject.SetActive(true);
        CameraManager.GetInstance().GetDialogCamera().gameObject.SetActive(true);
        ShowPackages();
        NotReady = false;
    }

    /// <summary>
    /// Deactivates each summary element that is assigned and skips those left null in the
    /// inspector.
    /// </summary>
    void SetActivePostUiElements(bool active)
    {
        if (chipIcon != null)
        {
            chipIcon.SetActive(false);
        }

        if (chipPackageValueText != null)
        {
            chipPackageValueText.gameObject.SetActive(false);
        }

        if (multiplierTitleText != null)
        {
            multiplierTitleText.gameObject.SetActive(false);
        }

        if (multiplierValueText != null)
        {
            multiplierValueText.gameObject.SetActive(false);
        }
        
        if ( totalChipsValueText != null )
        {
            totalChipsValueText.gameObject.SetActive(false);
        }
        
        if ( postSpinUI != null )
        {
            postSpinUI.gameObject.SetActive(false);
        }
    }
    
    void ClearDialogContents()
    {
        bodyTransform.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Turns the body on and runs the base animate-in that Start suppressed.
    /// </summary>
    void ShowPackages()
    {
        bodyTransform.gameObject.SetActive(true);
        StartCoroutine(Base_Dialog_coAnimateIn());
    }

    long[] ExtractWedgeValuesFromWedgeCollection(ICollection<Wedge> wedges)
    {
        // The collection is copied to an array so that it can be indexed.
        Wedge[] wedgesReadOnly = wedges.ToArray<Wedge>();
        var count = wedgesReadOnly.Length;
        
        //total wedges
        var extractedWedgeValues = new long[count];

        for (var i = 0; i < count; i++)
        {
            var wedge = wedgesReadOnly[i];
            // Null wedges leave a 0 at their index, so the result always has one slot per input
            // wedge.
            if (wedge != null)
            {
                //always use float, fromstring string has limited support on ios
                var wedgeValue = (long)Convert.ToSingle(wedge.Value);
                extractedWedgeValues.SetValue(wedgeValue, i);
            }
        }

        return extractedWedgeValues;
    }

    /// <summary>
    /// Applies the same per-wedge conversion to an array input; keep it in step with the collection
    /// overload.
    /// </summary>
    long[] ExtractWedgeValuesFromWedgeCollection(Wedge[] wedges)
    {
        var count = wedges.Length;
        
        //total wedges
        var extractedWedgeValues = new long[count];

        for (var i = 0; i < count; i++)
        {
            var wedge = wedges[i];
            if (wedge != null)
            {
                //always use float, fromstring string has limited support on ios
                var wedgeValue = (long)Convert.ToSingle(wedge.Value);
                extractedWedgeValues.SetValue(wedgeValue, i);
            }
        }

        return extractedWedgeValues;
    }

    /// <summary>
    /// Entry point for the normal flow. Setting wedgeValuesForWheel releases BuildDialogContents,
    /// and RegisterEvents wires the buy button and the purchase events.
    /// </summary>
    public void Init(long chipsPurchased, IapProduct product, PurchaseSpinInfo spinPurchaseInfo)
    {
        numPurchasedChips = chipsPurchased;
        productDetail = product;
        productId = product.ProductId;
        spinInfo = spinPurchaseInfo;

        wedgeValuesForWheel = ExtractWedgeValuesFromWedgeCollection(spinInfo.Wedges);
        
        this.purchaseSpinTopText.text = purchaseSpinTopTextValue;
        this.purchaseSpinInfoText.text = string.Format(purchaseSpinInfoTextFormat, productDetail.FormattedPrice);

        RegisterEvents();
        InitCommon();
    }

    /// <summary>
    /// Entry point for an already-purchased spin. It builds the wheel from the restored package's
    /// wedges and takes base chips from the product. It registers no events and goes straight to
    /// the summary through OnSpinPurchaseRestored.
    /// </summary>
    public void InitRestored(string purchaseProductId, IapProduct product, PurchasePackageSpin restoredPackage)
    {
        productId = purchaseProductId;
        productDetail = product;
        purchasedPackagedFromRestore = restoredPackage;
        wedgeValuesForWheel = ExtractWedgeValuesFromWedgeCollection((ICollection<Wedge>)purchasedPackagedFromRestore.PurchaseWheel.Wedges);
        numPurchasedChips = productDetail.CreditsTotal;

        InitCommon();
        
        OnSpinPurchaseRestored(productId, purchasedPackagedFromRestore);
    }

    /// <summary>
    /// Shared by both entry points. The view event reports the plain USD amount, while the click
    /// and close events report it doubled.
    /// </summary>
    void InitCommon()
    {
        this.purchaseSpinInfoText.text = string.Format(purchaseSpinInfoTextFormat, productDetail.FormattedPrice);
        
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_View),
            new Dictionary<string, string>
            {
                { "st3", productDetail.USDAmount.ToString() },
                { "v", productDetail.USDAmount.ToString() }
            });

        if ( SlotsConfig.LEANPLUM_ENABLED )
        {
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track( LeanplumEventId.PurchaseBonusWheel_View, new Dictionary<string, object>
            {
                {"usdAmount", productDetail.USDAmount}
            } );
        }
    }

    public override void OnOk()
    {
        // The base OK handling runs first, even when the balances are missing.
        base.OnOk();

        if (afterPurchaseBalances == null)
        {
            // The early return also skips the analytics, the chip effect and the preference
            // cleanup below.
            PSLog.LogError("There was an invalid balance retrieved from the PurchasePackageSpin object!", true, false);
            return;
        }
        else
        {
            // Only a live purchase applies its credits delta here; a restored purchase leaves the
            // balances as they are.
            if (this.purchasedPackagedFromRestore == null)
            {
                PlayerProgressManager.GetInstance().UpdateBalances(
                    afterPurchaseBalances.GetDeltaTotal(DeltaCurrencyType.Credits,
                        DeltaReason.Purchase), 0m, 0m, 0m);
                EventManager.OnUpdateChipDisplay(true, true);
            }
        }

        if ( summaryChipsEffect != null )
        {
            EffectsManager.GetInstance().SpawnChipDoobers( new[]{ summaryChipsEffect.transform.position }, 5 );
        }

        // Doubles the USD amount and converts it to whole cents, e.g. 4.99 gives 998.
        int cents = Mathf.RoundToInt((float) productDetail.USDAmount * 2 * 100);
        
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_CelebrationView),
            new Dictionary<string, string>
            {
                { "st2", AnalyticsConfig.LastStoreViewSource},
                { "st3", UniversalIAPManager.GetShortProductId(productId) },
                { "v", cents.ToString()}
            },
            new Dictionary<string, string>
            {
                {"GameView", ViewManager.GetInstance().GetTopViewName()},
                {"chips", numPurchasedChips.ToString()}
            });
        
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_CelebrationCollect),
            new Dictionary<string, string>
            {
                { "st2", AnalyticsConfig.LastStoreViewSource},
                { "st3", UniversalIAPManager.GetShortProductId(productId) },
                { "v", numTotalChips.ToString()}
            },
            new Dictionary<string, string>
            {
                {"GameView", ViewManager.GetInstance().GetTopViewName()}
            });
        
        if ( SlotsConfig.LEANPLUM_ENABLED )
        {
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track( LeanplumEventId.PurchaseBonusWheel_Collect, new Dictionary<string, object>
            {
                {"productId", UniversalIAPManager.GetShortProductId(productId)},
                {"cents", cents},
                {"chips", numPurchasedChips},
                {"bonusMultiplier", bonusMultiplier},
                {"usdAmount", productDetail.USDAmount},
                {"view", AnalyticsConfig.LastStoreViewSource}
            } );
        }

        // This flag is cleared on both OK and close, so the spin bonus is offered only once after
        // a recovery.
        if (PlayerPrefs.HasKey("showSpinBonusAfterBonusRecover"))
        {
            PlayerPrefs.DeleteKey("showSpinBonusAfterBonusRecover");
            PlayerPrefs.Save();
        }
    }

    public override bool OnAndroidBackButtonPressed()
    {
        // Back acts as close only while the close button is visible, so it does nothing during a
        // pending purchase; it always returns true, so the press is consumed.
        if (closeButton.activeSelf)
        {
            OnClose();
        }

        return true;
    }

    [PublicAPI]
    public override void OnClose(bool forceIfInputDisabled = false)
    {
        if (PlayerPrefs.HasKey("showSpinBonusAfterBonusRecover"))
        {
            PlayerPrefs.DeleteKey("showSpinBonusAfterBonusRecover");
            PlayerPrefs.Save();
        }
        
        // Signals opt-out for this product before the base close runs; analytics follow.
        UniversalIAPManager.GetInstance().OnSpinPurchaseOptOut.Invoke(productId);
        base.OnClose(forceIfInputDisabled);
        
        decimal st3Value = productDetail.USDAmount * 2.0m;
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Close),
            new Dictionary<string, string>
            {
                { "st3", st3Value.ToString() },
                { "v", st3Value.ToString() }
            });
        
        if ( SlotsConfig.LEANPLUM_ENABLED )
        {
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track( LeanplumEventId.PurchaseBonusWheel_Close, new Dictionary<string, object>
            {
                {"usdAmount", productDetail.USDAmount}
            });
        }

        // The success dialog for the base chips appears after the bonus dialog closes.
        ShowPurchasedChips();
    }
}
