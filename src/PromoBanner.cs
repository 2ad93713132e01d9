/*
 * Drives a bottom banner that slides up with a bounce and then shows one of three child views: a
 * Facebook connect prompt when the player is not logged in, a promo image fetched from the content
 * URL when a bundle name is set, or a store button showing the best bonus-credit percentage. Awake
 * finds the child views and subscribes to EventManager events, and OnDestroy removes the same
 * handlers. Init must run before Show and Hide, because it sets the two positions they tween
 * between. Lock and unlock events toggle every child ScalingButton, and a single coroutine
 * refreshes the jackpot text every frame; each new request restarts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DorveRo.Analytics;
using DorveRo.LiteConfig;
using DorveRo.Network;
using DorveRo.Segmentation;
using DorveRo.Social;

/// <summary>
/// Timed promo.
/// </summary>
public class PromoBanner : MonoBehaviour
{
	#region Members
	protected const int FIRST_TIME_PLAYER_PACK_DISCOUNT_PRICE_XPOS = 230;
	
	/// <summary>
	/// Both durations go through MasterAnimationTuner before use, and the magnitude is the y offset
	/// of the bounce shake.
	/// </summary>
	public const float BOUNCE_POSITION_INTERVAL = 0.25f;
	public const float BOUNCE_SHAKE_INTERVAL = 0.125f;
	public const float BOUNCE_MAGNITUDE = 20.0f;

	/// <summary>
	/// Name of the progressive with the largest value. When it is empty, no per-frame jackpot
	/// update runs.
	/// </summary>
	private string maxJackpotName = string.Empty;

	GameObject facebookView;
	GameObject storeView;
	/// <summary>
	/// Assigned in the inspector rather than found by name. It is hidden while an image loads and
	/// after success, and shown only when the promo image fails to load.
	/// </summary>
	[SerializeField]
	GameObject icon;
	GameObject promoView;

	/// <summary>
	/// Image plane from the last successful load. Together with prevBundleName it lets
	/// coLoadBannerByName skip reloading the same bundle.
	/// </summary>
	GameObject currentPromoBanner;

	/// <summary>
	/// Read once in Awake from the bottom banner controller. A null or empty value makes Prepare
	/// skip the promo view.
	/// </summary>
	string bundleName;
	string prevBundleName;

	/// <summary>
	/// Set by OnSubViewLoaded and read by OnCardSlideInComplete to move a games view to the page of
	/// targetGameName.
	/// </summary>
	SubViewController targetSubView;
	string targetGameName;

	/// <summary>
	/// Last bonus percentage written by ConfigureStoreView. It starts at 0 and the computed value
	/// is at least 100, so the first value computed is always written.
	/// </summary>
	int previousMaximum;


	public bool isShowing { get; private set; }

	/// <summary>
	/// Off-screen start and end point of the slide, and the on-screen target. Both are zero vectors
	/// until Init runs.
	/// </summary>
	private Vector3 showingPosition;
	private Vector3 visiblePosition;

	/// <summary>
	/// Handle of the running jackpot coroutine, kept so a new request can stop the old one before
	/// starting another.
	/// </summary>
	private IEnumerator startedCoroutine;
	private tk2dTextMesh jackpotTextMesh;
	#endregion
	#region method

	/// <summary>
	/// Each child view is looked up by name and may be absent, so every view field can stay null
	/// and later code checks before use. Event handlers are subscribed here and are removed
	/// in OnDestroy.
	/// </summary>
	void Awake()
	{		
		SetTimedPromo();

		Transform foundViewTransform = null;
		foundViewTransform = this.transform.Find("FacebookView");

		if(foundViewTransform != null)
		{
			facebookView = foundViewTransform.gameObject;
		}

		foundViewTransform = this.transform.Find("StoreView");	
		if(foundViewTransform != null)
		{
			storeView = foundViewTransform.gameObject;
			
			foundViewTransform = storeView.transform.Find("StoreBtn");
			
			if(foundViewTransform != null)
			{
				ScalingButton storeButton = foundViewTransform.GetComponent<ScalingButton>();
				
				if (storeButton != null)
				{
					// Records the top view name as the store source, logs the banner click (plus a
					// Leanplum navigation event when enabled), then opens the store dialog with
					// that same source.
					storeButton.ButtonPressedEvent += (BaseButton btn) =>
					{
						AnalyticsConfig.LastStoreViewSource = ViewManager.GetInstance().GetTopViewName() + "_PromoBanner";
						UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Promo_BannerClick), new Dictionary<string, string>()
						{
							{ "st2", AnalyticsConfig.LastStoreViewSource }, 
							{ "st3", "Store_Promo" }, 
						});

						if (SlotsConfig.LEANPLUM_ENABLED)
						{
							LeanplumManager.Instance.Track(LeanplumEventId.Navigation_BuyButtonClick, new Dictionary<string, object>(){
								{"view", ViewManager.GetInstance().GetTopViewName()}});
						}

						ChipMeter.DisplayStoreDialog(AnalyticsConfig.LastStoreViewSource);
					};

					// Fills the percentage text right away, before any IapProductsRecieved event
					// arrives.
					this.ConfigureStoreView(null);
				}
			}
		}
		
		foundViewTransform = this.transform.Find("PromoView");	
		if(foundViewTransform != null)
		{
			promoView = foundViewTransform.gameObject;
		}
		
		// Each subscription here has a matching removal in OnDestroy. Adding one without the other
		// leaves a handler attached after this object is destroyed.
		EventManager.IapProductsRecieved += this.ConfigureStoreView;
		EventManager.SetIAPValuePercentage += this.OnSetIAPValueText;
		EventManager.SetJackpotValue += this.OnSetJackpotValueText;
		EventManager.LockView += this.OnLockView;
		EventManager.UnlockView += this.OnUnlockView;
	}

	/// <summary>
	/// Must be called before Show or Hide, since both use these positions. A y of -230 places the
	/// banner below its visible y of 44.
	/// </summary>
	public void Init ()
	{
		showingPosition = new Vector3(0.0f, -230.0f, -100);
		visiblePosition = new Vector3(0.0f, 44.0f, -100);
	}

	void OnDestroy()
	{
		EventManager.IapProductsRecieved -= this.ConfigureStoreView;
		EventManager.SetIAPValuePercentage -= this.OnSetIAPValueText;
		EventManager.SetJackpotValue -= this.OnSetJackpotValueText;
		EventManager.LockView -= this.OnLockView;
		EventManager.UnlockView -= this.OnUnlockView;
	}

	/// <summary>
	/// Disables every ScalingButton under the banner, including inactive ones. It is ignored while
	/// the banner is inactive, and the back-button flag is not used.
	/// </summary>
	private void OnLockView(bool shouldLockBackButton)
	{
		if (isActiveAndEnabled)
		{
			ScalingButton[] scalingButtons = GetComponentsInChildren<ScalingButton>(true);
			foreach (ScalingButton button in scalingButtons)
			{
				button.SetButtonEnabled(false);
			}
		}
	}

	/// <summary>
	/// Re-enables the buttons, then restarts the jackpot coroutine on the last mesh it received, if
	/// any.
	/// </summary>
	private void OnUnlockView()
	{
		if (isActiveAndEnabled)
		{
			ScalingButton[] scalingButtons = GetComponentsInChildren<ScalingButton>(true);
			foreach(ScalingButton button in scalingButtons)
			{
				button.SetButtonEnabled(true);
			}

			if (jackpotTextMesh)
			{
				OnSetJackpotValueText(jackpotTextMesh);
			}
		}
	}

	/// <summary>
	/// Configures the store view controls.
	/// </summary>
	void ConfigureStoreView(List<IapProduct> products)
	{
		// The products argument is ignored; the list comes from the IAP manager instead. The value
		// shown is the largest bonus percent among credit products, with 100 as the floor. For
		// example, bonuses of 80, 150 and 120 give "150%", and bonuses that are all below 100 give
		// "100%".
		GameObject discountTextObj = GameObjectUtils.GetChildGameObjectByName(storeView, "PercentageDiscountText");
		
		if(discountTextObj != null)
		{
			List<IapProduct> iapProductList = UniversalIAPManager.GetInstance().GetStorePurchasableProducts();

			int maximum = 100;
			
			foreach(IapProduct iap in iapProductList)
			{				
				if(iap.ProductType == IapProductProductTypes.CREDITS)
				{
					maximum = maximum < iap.BonusCreditsPercent ? iap.BonusCreditsPercent : maximum;
				}
			}

			// The text is rewritten only when the value differs from the last one written.
			if (previousMaximum != maximum)
			{
				tk2dTextMeshUtils.SetText(discountTextObj.GetComponent<tk2dTextMesh>(), maximum.ToString() + "%");
			}

			previousMaximum = maximum;
		}
	}

	/// <summary>
	/// Waits 1.5 seconds, recomputes the maximum, then writes it into the given mesh, which may sit
	/// outside this banner. A mesh destroyed during the wait is skipped.
	/// </summary>
	private IEnumerator coSetIAPValueText(tk2dTextMesh text)
	{
		yield return new WaitForSeconds(1.5f);

		ConfigureStoreView(null);
		
		if (text)
		{
			tk2dTextMeshUtils.SetText(text, previousMaximum.ToString() + "%");
		}
	}

	/// <summary>
	/// Waits one frame, then picks the progressive with the largest value and rewrites the mesh
	/// with its formatted value every frame. The loop ends only when OnSetJackpotValueText stops it
	/// or the object is disabled or destroyed. If the name returned is empty, the coroutine ends at
	/// once.
	/// </summary>
	private IEnumerator coSetJackpotValueText(tk2dTextMesh text)
	{
		yield return null;

		maxJackpotName = MetaControllers.GetInstance().ProgressiveController.getMaximumProgressiveValue();
		if(maxJackpotName != string.Empty)
		{
			while(true)
			{
				tk2dTextMeshUtils.SetText(text, Util.formatNumber(MetaControllers.GetInstance().ProgressiveController.getProgressiveValue(maxJackpotName)));
				yield return null;
			}
		}
	}

	/// <summary>
	/// Reloads only when the bundle name changed or no banner exists yet; otherwise it just
	/// switches to the store view. The plane prefab is loaded from the main bundle and instantiated
	/// hidden. The image at ContentUrl plus bundleName is then requested, and the coroutine polls
	/// each frame until either callback sets cdnImageFetched.
	/// </summary>
	IEnumerator coLoadBannerByName(string bundleName)
	{
		if (this.prevBundleName != bundleName || currentPromoBanner == null)
		{
			if(icon != null)
			{
				icon.SetActive(false);
			}

			// Switches to the store view while loading, which hides again the promo view that
			// Prepare just activated.
			this.promoView.SetActive(false);
			this.storeView.SetActive(true);
			this.gameObject.SetActive(true);

			GameObject bannerImagePlanePrefab = null;
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/BannerImagePlane", (prefab) =>
			{
				bannerImagePlanePrefab = prefab;
				bannerImagePlanePrefab.name = "bannerImagePrefab";
				
			}, true);

			GameObject bannerImagePlane = Instantiate(bannerImagePlanePrefab) as GameObject;
			bannerImagePlane.SetActive(false);

			// cdnImageFetched ends the wait on both success and failure, and
			// bannerImageLoadSuccess tells the two apart.
			bool cdnImageFetched = false;
			bool bannerImageLoadSuccess = false;
			PSLog.Log(LiteConfigAdapter.Instance.ContentUrl + bundleName);
			// get a custom sized texture of the image off the network
			WWWImageGet.GetDataForImageURL(LiteConfigAdapter.Instance.ContentUrl + bundleName, bannerImagePlane, 
				(imageConn, imageUrl, tex) => 
				{
					bannerImagePlane.GetComponent<Renderer>().material.mainTexture = tex;
					imageConn.LoadImageIntoTexture(tex);
					cdnImageFetched = true;
					bannerImageLoadSuccess = true;
				},
				(imageUrl, error) => 
				{
					PSLog.LogError(this, "Image Loading Failed");
					cdnImageFetched = true;
				},
				checkBundleCache: false);

			while(!cdnImageFetched)
			{
				// wait for the network to return with the image
				yield return null;
			}

			// On success the plane is parented under the store view at a fixed local scale and
			// position and becomes the cached banner. On failure the fallback icon is shown and
			// prevBundleName stays unchanged, so the next call tries again.
			if(bannerImageLoadSuccess)
			{
				bannerImagePlane.name = "BannerPromoImage";

				bannerImagePlane.transform.parent = this.storeView.transform;
				bannerImagePlane.layer = 16;

				bannerImagePlane.transform.localScale = new Vector3(27.3f, 1.0f, 23f);
				bannerImagePlane.transform.localPosition = new Vector3(145.0f, 70.0f, -1);

				this.prevBundleName = bundleName;
				this.currentPromoBanner = bannerImagePlane;

				bannerImagePlane.SetActive(true);

				if(icon != null)
				{
					icon.SetActive(false);
				}
			}
			else
			{
				if(icon != null)
				{
					icon.SetActive(true);
				}
			}	

			// Logged once per load attempt whatever the outcome, but not when the cached banner is
			// reused.
			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Promo_BannerView), new Dictionary<string, string>()
			{
				{ "st2", "PromoBanner" }, 
				{ "st3", "Promo_View" }, 
			});
		}

		// Runs on both paths, so a reused banner still ends with the store view shown.
		promoView.SetActive(false);
		this.storeView.SetActive(true);
		this.gameObject.SetActive(true);
	}

	void SetTimedPromo()
	{
		// Read only from Awake, so later changes to the controller's bundle do not reach this
		// banner.
		this.bundleName = PromoManager.GetInstance().bottomBannerController.GetBundle();
	}
	
	/// <summary>
	/// One-shot handler: it keeps the first sub view received and then unsubscribes itself.
	/// </summary>
	private void OnSubViewLoaded(SubViewController subView)
	{
		targetSubView = subView;
		EventManager.SubViewLoaded -= OnSubViewLoaded;
	}
	
	/// <summary>
	/// Jumps to the target game's page only when the sub view is a GamesViewBase and a name is set.
	/// It unsubscribes itself either way.
	/// </summary>
	private void OnCardSlideInComplete()
	{
		if(null != targetSubView && targetSubView is GamesViewBase && targetGameName != null)
		{
			GamesViewBase gvb = targetSubView as GamesViewBase;
			gvb.GoToPageByGameName(targetGameName);
		}
	
		EventManager.CardSlideInComplete -= OnCardSlideInComplete;
	}

	/// <summary>
	/// Each call starts a separate delayed update, and earlier ones are not cancelled.
	/// </summary>
	private void OnSetIAPValueText(tk2dTextMesh text)
	{
		StartCoroutine(coSetIAPValueText(text));
	}
	
	/// <summary>
	/// Keeps a single jackpot coroutine running by stopping the previous one. The mesh is stored so
	/// that OnUnlockView can restart the updates.
	/// </summary>
	private void OnSetJackpotValueText(tk2dTextMesh text)
	{
		if (startedCoroutine != null)
		{
			StopCoroutine(startedCoroutine);
		}
		jackpotTextMesh = text;
		startedCoroutine = coSetJackpotValueText(jackpotTextMesh);
		StartCoroutine(startedCoroutine);
	}

	/// <summary>
	/// Hides all three views, then shows one in priority order: the Facebook prompt when not logged
	/// in, then the promo image when a bundle name is set, then the store view. The Facebook and
	/// store paths log their view event here. The promo path logs it in coLoadBannerByName, and
	/// only when it actually loads.
	/// </summary>
	public void Prepare ()
	{
		// hide all views.
		if(facebookView != null)
		{
			facebookView.SetActive(false);
		}			
		
		if(storeView != null)
		{
			storeView.SetActive(false);
		}
		
		if(promoView != null)
		{
			promoView.SetActive(false);
		}	

		if (facebookView != null &&  !FacebookManager.Instance.IsLoggedIn)
		{
			facebookView.SetActive(true);

			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Promo_BannerView), new Dictionary<string, string>()
			{
				{ "st2", "PromoBanner" }, 
				{ "st3", "FB_Connect_View" },
			});
		}
		else if (promoView != null && !string.IsNullOrEmpty (bundleName)) 
		{
			this.gameObject.SetActive(true);
			promoView.SetActive(true);
			StartCoroutine(coLoadBannerByName(bundleName));
		}
		else if(storeView != null)
		{
			storeView.SetActive(true);

			this.ConfigureStoreView(null);

			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Promo_BannerView), new Dictionary<string, string>()
			{
				{ "st2", "PromoBanner" }, 
				{ "st3", "Store_View" },
			});
		}
	}
		
	/// <summary>
	/// Jumps to the off-screen position, bounces up to the visible one, then picks the view to
	/// display.
	/// </summary>
	public void Show()
	{
		this.gameObject.SetActive(true);
		isShowing = true;
		this.transform.localPosition = showingPosition;

		GoTweenEffects.BounceTransform(
		    this.transform, visiblePosition,  new Vector3(0.0f, BOUNCE_MAGNITUDE, 0),
		    ConfigManager.Config.MasterAnimationTuner(BOUNCE_POSITION_INTERVAL),
		    ConfigManager.Config.MasterAnimationTuner(BOUNCE_SHAKE_INTERVAL),
		    GoEaseType.ExpoInOut, GoEaseType.QuadOut, GoEaseType.QuadIn);

		Prepare();
	}

	/// <summary>
	/// Does nothing while the banner is inactive, and in that case the callback is never invoked.
	/// </summary>
	public void Hide(Action callback = null)
	{
		if (this.gameObject.activeSelf)
		{
			StartCoroutine(coHide(callback));
		}
	}
	#endregion

	/// <summary>
	/// Slides back off screen, deactivates the object and clears isShowing, and only then invokes
	/// the callback.
	/// </summary>
	protected IEnumerator coHide(Action callback = null)
	{
		GoTween t = this.transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(PromoBanner.BOUNCE_POSITION_INTERVAL), this.showingPosition);
		t.easeType = GoEaseType.CubicOut;
		yield return StartCoroutine(t.waitForCompletion());
		this.gameObject.SetActive(false);
		isShowing = false;
		
		if (callback != null)
		{
			callback();
		}
	}
}
