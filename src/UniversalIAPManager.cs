using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Facebook.Unity;
using System.Diagnostics;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.Analytics;
using DorveRo.Purchasing;
using LeanplumManager = DorveRo.Segmentation.LeanplumManager;
using LeanplumEventId = DorveRo.Segmentation.LeanplumEventId;
using Mobile = DorveRo.MyVegas.Mobile;

/// <summary>
/// Specialized util class extending <see cref="Manager"/> for managing the lifecycle of in-app purchases.
/// </summary>
public class UniversalIAPManager : Manager, IUnityIAPConsumer {
	private static UniversalIAPManager instance;

	private const string PLAYER_PREFS_FIRST_PURCHASE = "hasMadeFirstPurchase";

	private const int FACEBOOK_ERROR_CODE_USER_CANCEL = 1383010;

	public const string SHOW_SPIN_AFTER_PURCHASE_RECOVER = "showSpinBonusAfterBonusRecover";

	private bool canMakePurchases = false;

	#region Error Strings
	public enum ErrorCodes
	{
		CANT_MAKE_PAYMENTS = 0,
		USER_CANCEL = 1,
		INVALID_PRODUCT_ID_FOR_PURCHASE = 2,
		APPSTORE_PURCHASE_FAILURE = 3,
		RECEIPT_VALIDATION_FAILURE = 4,
		INVALID_PRODUCT_ID_FOR_RECEIPT_VALIDATION = 5,
		INVALID_PRODUCT_ID_FOR_SUCCESSFUL_PURCHASE = 6,
		RECEIPT_MISSING_FOR_PRODUCT_ID = 7,
	};

	private List<String> ErrorStrings = new List<string> {
		"Device cannot make payments",
		"User cancelled transaction",
		"Invalid product ID for purchase",
		"App Store transaction failed",
		"Receipt validation failed",
		"Invalid product ID for receipt validation",
		"Invalid product ID for successful purchase",
		"Receipt missing for product ID"
	};
	#endregion

	#region callback delegates

	public delegate void IAPPurchaseSuccessCallback(string productId, IAPValidationResult iapValidationResult);
	private event IAPPurchaseSuccessCallback onPurchaseSuccess;

	public delegate void SpinPurchaseSuccessCallback(string productId, Mobile.Network.Models.PurchasePackageSpin spinPackageResult);
	private event SpinPurchaseSuccessCallback onSpinPurchaseSuccess;

	public delegate void IAPPurchaseFailureCallback(string productId, ErrorCodes errorCode, string serverError);
	private event IAPPurchaseFailureCallback onPurchaseFailure;

	public delegate void SpinPurchaseFailureCallback(string productId, string spinToken, ErrorCodes errorCode, string serverError);
	private event SpinPurchaseFailureCallback onSpinPurchaseFailure;
	#endregion

	public static UniversalIAPManager GetInstance() {
		return Manager.GetInstance<UniversalIAPManager>(ref instance);
	}

	private UnityIAPAdapter adapter;


	private bool areIapProductsFromServer;
	private List<IapProduct> iapProducts;

	private string singleOfferProductID;

	public Dictionary<string, ProductPurchasePurchaseContainer> outstandingRecoveredPurchases;

	private void Start() {
		outstandingRecoveredPurchases = new Dictionary<string, ProductPurchasePurchaseContainer> ();
		
		DorveroPurchasingModule module = DorveroPurchasingModule.Instance();
		this.adapter = new UnityIAPAdapter(this, module);
		this.iapProducts = ConfigManager.Config.IAP_PRODUCTS_DEFAULT;
		EventManager.RefreshServerProducts += this.OnRefreshServerProducts;
		EventManager.SpinBonusPurchased += this.OnSpinBonusPurchased;
		EventManager.SpinPurchaseCompleted += OnSpinPurchaseCompleted;
		OnSpinPurchaseOptOut = OnSpinPurchaseOptOutCallback;
	}

	private void OnRefreshServerProducts() {
		this.GetProductsFromServer(IapProduct.PurchaseBundlesType.Normal);
	}

	private void OnSpinBonusPurchased(string productID, string spinToken) {
		adapter.addSpinToken(productID, spinToken);
	}

	private void OnSpinPurchaseCompleted(string productId, Mobile.Network.Models.PurchasePackageSpin purchasedPackage) {
		if(purchasedPackage == null) {
			PSLog.LogError("There was an error retrieving the purchased package spin was returned null" ,true, false);
			return;
		}
	 	string packageSpin = "productId="+productId+","+JsonConvert.SerializeObject(purchasedPackage);;
		PSLog.Log("Saving information about succcessfull purchase of spin with data: "+packageSpin);
		PSLog.Log("Ignoring Save of PBW Spin After Recover to avoid doobers without rollup.  TODO - tackle proper doobering for client recovered pbw chips");
	}

	public Action<string> OnSpinPurchaseOptOut;
	void OnSpinPurchaseOptOutCallback(string productID) {
		adapter.removeSpinToken(productID);
	}

	private void MergePurchaseableProducts(IapProduct.PurchaseBundlesType bundlesType, List<IPurchaseBundle> purchasableProducts, IPurchaseBundle OfferBundle = null) {
		if(OfferBundle != null) {
			OfferBundle.Type = IapProductProductTypes.OFFER;
			purchasableProducts.Add(OfferBundle);
		}
		// If this is the first time we are fetching products from the server then recreate the list
		if(!this.areIapProductsFromServer) {
			this.areIapProductsFromServer = true;
			this.iapProducts = new List<IapProduct>();
		}
		// Set all custom product names appropriately and remove ones we dont want to show
		var toRemove = new List<IPurchaseBundle>();
		if(bundlesType == IapProduct.PurchaseBundlesType.StarterPack) {
			foreach(IPurchaseBundle purchaseBundle in purchasableProducts) {
				if(purchaseBundle.Type == IapProductProductTypes.CREDITS) {
					purchaseBundle.Type = IapProductProductTypes.STARTER_PACK;
				}
				else {
					toRemove.Add(purchaseBundle);
				}
			}
			foreach(IPurchaseBundle purchaseBundle in toRemove) {
				purchasableProducts.Remove(purchaseBundle);
			}
		}
		// Merge these products with what we already have, update existing ones and add new ones
		List<IapProduct> fetchedIAPProducts = purchasableProducts.Select(bundle => new IapProduct(bundle)).ToList();
		foreach(IapProduct fetchedProduct in fetchedIAPProducts) {
			// Remove whichever one is already in the list whose type/id match the current fetched product. This
			// ensures when we add it, its placed at the end of the list. This prevents for example a shuffling
			// of the products within the first time purchaser group.
			iapProducts.Remove(iapProducts.FirstOrDefault(product => product.ProductType == fetchedProduct.ProductType && product.ProductId == fetchedProduct.ProductId));
			// Add this fetched product to the end of the iap products list
			iapProducts.Add(fetchedProduct);
		}

		// Hold a reference to the single offer. This is to ensure on store build we let the user purchase the offer
		// if they have received wompossible or BOTD offers separately
		if(OfferBundle != null)
		{
			IapProduct singleOfferProduct = fetchedIAPProducts.FirstOrDefault(prod => prod.ProductId == OfferBundle.ProductId);
			singleOfferProductID = singleOfferProduct != null ? singleOfferProduct.ProductId : null;
		}
	}

	private void GetProductsFromServer(IapProduct.PurchaseBundlesType bundlesType = IapProduct.PurchaseBundlesType.Normal, Action successCallback = null, Action failureCallback = null) {
		this.canMakePurchases = false;

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_UnibillInitialize),
				new Dictionary<string, string>()
				{
					{"st2", "Unibill" },
					{"st3", "Reload" }
				});
		}

		Action<int?, string> failureToFetchProducts = (int? errorCode, string errorString) => {
			PSLog.LogError(this, "Error getting purchasable products from game server. Default to using default products in config: code["+errorCode+"] message["+errorString+"]");

			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_UnibillFailure),
					new Dictionary<string, string>()
					{
						{"st2", "Unibill_Reload" },
						{"st3", errorString }
					});
			}

			canMakePurchases = true;
			if (failureCallback != null) {
				failureCallback();
			}
		};

		DotNetMobileServer.GetInstance().IAP_GetPurchasableProducts(bundlesType, (Mobile.Network.Models.Purchases.StoreBundles purchasableProducts) => {

			DotNetMobileServer.GetInstance().IAP_GetPurchasableOffer((offerBundles) => {
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
					DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_UnibillSuccess),
						new Dictionary<string, string>()
						{
							{"st2", "Unibill" },
							{"st3", "Reload" }
						});
				}

				// Merge the server products into our full iap products. But only if we get non null products
				if (purchasableProducts != null) {
					MergePurchaseableProducts(bundlesType, purchasableProducts.Store.Cast<IPurchaseBundle>().ToList(), offerBundles.Offer);
				}
				this.SetProductPricing();
				this.canMakePurchases = true;
				if (successCallback != null) {
					successCallback();
				}
			}, failureToFetchProducts);
		}, failureToFetchProducts);
	}

	private void SetProductPricing() {
		foreach(IapProduct iapProduct in this.iapProducts) {
			Product storeProduct = this.GetStoreProduct(iapProduct.ProductId);
			if (storeProduct != null) {
				PSLog.Log(this, "Setting product price - " + iapProduct.ToString());
				if(!String.IsNullOrEmpty(storeProduct.metadata.localizedPriceString) && storeProduct.metadata.localizedPriceString != "$0.01"){
					iapProduct.SetPrice(storeProduct.metadata.localizedPriceString, storeProduct.metadata.localizedPrice);
				}
			}

			// This is here for Amazon. If Amazon doesnt return the required data we should just
			// hard code the price as the IAP Server says it should be
			if (string.IsNullOrEmpty(iapProduct.FormattedPrice)) {
				iapProduct.SetPrice(iapProduct.USDAmount.ToString("C"), iapProduct.USDAmount);
			}
		}
		this.adapter.Products = this.iapProducts;
		EventManager.OnIapProductsRecieved(this.iapProducts);
	}

	private void NotifyPurchaseSuccess(string productId, IAPValidationResult iapValidationResult, bool isRetry) {
		this.SendPurchaseSuccessBIEvent(productId);

		if (iapValidationResult != null) {
			EventManager.OnUpdateVipValue(iapValidationResult.VipValueAfterPurchase);
		}
		if (!isRetry && this.onPurchaseSuccess != null) {
			this.onPurchaseSuccess(productId, iapValidationResult);
			this.onPurchaseSuccess = null;
			this.onPurchaseFailure = null;
		}
		else if(iapValidationResult != null) {
			// If this is a retry notify the manager incase it needs to hide waiting alerts, etc.
			EventManager.OnPendingPurchaseValidated(iapValidationResult.BundleType, iapValidationResult.GetCreditsPurchased(), iapValidationResult.GetLoyaltyPurchased());
		}
	}

	private void NotifyPurchaseFailure(string productId, ErrorCodes errorCode, string serverError, bool isRetry) {
		if (!isRetry) {
			this.SendPurchaseFailureBIEvent(productId, errorCode, serverError);
			if (this.onPurchaseFailure != null) {
				this.onPurchaseFailure(productId, errorCode, serverError);
				this.onPurchaseSuccess = null;
				this.onPurchaseFailure = null;
			}
		}
	}

	private void NotifySpinPurchaseSuccess(string productId, Mobile.Network.Models.PurchasePackageSpin spinPackage, bool isRetry) {
		this.SendPurchaseBonusWheelSuccessBIEvent(productId, spinPackage);
		adapter.removeSpinToken(productId);
		if (!isRetry && this.onSpinPurchaseSuccess != null) {
			this.onSpinPurchaseSuccess(productId, spinPackage);
			this.onSpinPurchaseSuccess = null;
			this.onSpinPurchaseFailure = null;
		} else {
			// if this is a retry notify the manager incase it needs to refresh the logged in player
			EventManager.OnPendingSpinPurchaseValidated(productId, spinPackage);
		}
	}

	private void NotifySpinPurchaseFailure(string productId, string spinToken, ErrorCodes errorCode, string serverError, bool isRetry) {
		if (!isRetry) {
			this.SendPurchaseBonusWheelFailureBIEvent(productId, spinToken, errorCode, serverError);
			if (this.onSpinPurchaseFailure != null) {
				this.onSpinPurchaseFailure(productId, spinToken, errorCode, serverError);
				this.onSpinPurchaseSuccess = null;
				this.onSpinPurchaseFailure = null;
			}
		}

	}

	private KontagentClientInfo GetKontagentClientInfo() {
		return new KontagentClientInfo(DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.Kontagent_SenderId, Device.IsRunningOnTablet());
	}

	#region Business Intelligence
	private void SendPurchaseValidationAttemptBIEvent(string productId) {
        // If the product that was finished with purchasing didnt exist in my list, and was never sent to the server
        // then something is really wrong. Most likely the app is out of date compared to the server
        var product = GetIAPProductWithIdentifier(productId);
        if (product == null)
        {
            SendPurchaseFailureBIEvent(productId, ErrorCodes.INVALID_PRODUCT_ID_FOR_RECEIPT_VALIDATION, null);
            return;
        }

        int cents = Mathf.RoundToInt((float)product.USDAmount * 100);
        // Send purchase attempt
        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_ValidationAttempt),
            new Dictionary<string, string>()
            {
                { "st2", AnalyticsConfig.LastStoreViewSource },
                { "st3", GetShortProductId(product.ProductId) },
                { "v"  , cents.ToString() },
            },
            new Dictionary<string, string>()
            {
                { "GameView", ViewManager.GetInstance().GetTopViewName() }
            }
        );
	}

	private void SendPurchaseSuccessBIEvent(string productId) {
        // If the product that was finished with purchasing didnt exist in my list, and was never sent to the server
        // then something is really wrong. Most likely the app is out of date compared to the server
        var product = GetIAPProductWithIdentifier(productId);
        if (product == null) {
			SendPurchaseFailureBIEvent(productId, ErrorCodes.INVALID_PRODUCT_ID_FOR_SUCCESSFUL_PURCHASE, null);
			return;
		}

		int cents = Mathf.RoundToInt((float)product.USDAmount * 100);
		Dictionary<string, string> eventParameters = new Dictionary<string, string>
		{
			{ "GameView", ViewManager.GetInstance().GetTopViewName() }
		};

		eventParameters.Add("chips", product.CreditsTotal.ToString());

		// check to see if FPP
		if (PlayerPrefs.GetInt(PLAYER_PREFS_FIRST_PURCHASE, 0) == 1) {
			// Send Purchase Success
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_SuccessFirst),
				new Dictionary<string, string>()
				{
					{ "st2", AnalyticsConfig.LastStoreViewSource },
					{ "st3", GetShortProductId(product.ProductId) },
					{ "v"  , cents.ToString() },
				},
				eventParameters
			);
			if (SlotsConfig.LEANPLUM_ENABLED) {
				DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Monetization_SuccessFirst,
					new Dictionary<string, object> {
						{ "productId", GetShortProductId(product.ProductId) },
						{ "cents", cents },
						{ "chips", product.CreditsTotal },
						{ "view", AnalyticsConfig.LastStoreViewSource },
					}
				);
			}
		}
		else {
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_Success),
				new Dictionary<string, string>()
				{
					{ "st2", AnalyticsConfig.LastStoreViewSource },
					{ "st3", GetShortProductId(product.ProductId) },
					{ "v"  , cents.ToString() },
				},
				eventParameters
			);
			if (SlotsConfig.LEANPLUM_ENABLED) {
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Monetization_Success,
				new Dictionary<string, object> {
					{ "productId", GetShortProductId(product.ProductId) },
					{ "cents", cents },
					{ "chips", product.CreditsTotal },
					{ "view", AnalyticsConfig.LastStoreViewSource },
					}
				);
			}
			PlayerPrefs.SetInt(PLAYER_PREFS_FIRST_PURCHASE, 1);
			PlayerPrefs.Save();
		}

		// Send Tracker Event 
		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Adjust_Sale),
			new Dictionary<string, string>()
			{
				{ "adxParam1", cents.ToString() },
				{ "adxParam2", "USD" },
				{ "saleAmount", cents.ToString() }
			}
		);

		if (SlotsConfig.LEANPLUM_ENABLED) {
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.TrackRevenue(cents / 100.0,
				new Dictionary<string, object> {
					{ "productId", GetShortProductId(product.ProductId) },
					{ "cents", cents },
					{ "chips", product.CreditsTotal },
					{ "view", AnalyticsConfig.LastStoreViewSource },
				}
			);
		}

		// Send Facebook Event
		FB.LogPurchase(
			(float)product.USDAmount,
			null,
			null
		);
    }

    private void FacebookPayments_InitiatePurchase(IapProduct product){

		string productId = product.ProductId;
		string url;

		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			url = product.OGUrl.Replace ("comapi","com/api");
		} else {
			//Build url
			url = ConfigManager.Network.GetWebPlayerUrl ();
			string placeholder =  "webplayer/facebook";
			url = url.Substring (0, url.IndexOf (placeholder) + placeholder.Length);
			url = url + "/iap/" + productId.ToLower () + ".html";
		}

		PSLog.Log("Attempting to purchase Facebook iap[" + url + "]");

		#if !UNITY_EDITOR
		FB.Canvas.Pay (url, "purchaseitem", 1, null, null, null, null, null, response => {
			if (response.Cancelled) {
				this.NotifyPurchaseFailure(productId, ErrorCodes.USER_CANCEL, this.GetErrorString(ErrorCodes.USER_CANCEL), false);					
			} else if (!string.IsNullOrEmpty(response.Error)) {
				this.NotifyPurchaseFailure(productId, ErrorCodes.APPSTORE_PURCHASE_FAILURE, response.Error, false);
			} else if (response.ResultDictionary.ContainsKey("signed_request") && !string.IsNullOrEmpty((string)response.ResultDictionary["signed_request"])) {
			} else {
				PSLog.LogError(this, "Error validating purchase receipt: no purchase receipt found for productId[" + productId + "]");
				this.NotifyPurchaseFailure(productId, ErrorCodes.RECEIPT_MISSING_FOR_PRODUCT_ID, "Receipt missing for productID[" + productId + "]", false);	
			}
		});
		#endif
	}

	private void SendPurchaseFailureBIEvent(string productId, ErrorCodes errorCode, string errorString) {
		var product = GetIAPProductWithIdentifier(productId);
		string gameView = ViewManager.GetInstance().GetTopViewName();
		string productCredits = product != null ? product.CreditsTotal.ToString() : string.Empty;
		Dictionary<string, string> eventParameters = new Dictionary<string, string>
		{
			{ "GameView", gameView },
			{ "chips", productCredits }
		};

		if (errorString != null) {
			eventParameters.Add("ErrorStr", errorString);
		}
        int cents = product == null ? 0 : Mathf.RoundToInt((float)product.USDAmount * 100);
        if (errorCode == ErrorCodes.USER_CANCEL) {
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_Cancel),
				new Dictionary<string, string>()
				{
					{ "st2", AnalyticsConfig.LastStoreViewSource },
					{ "st3", product == null ? "-1" : GetShortProductId(product.ProductId) },
					{ "v"  , cents.ToString() },
				},
				eventParameters
			);
			if (SlotsConfig.LEANPLUM_ENABLED) {
				DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Monetization_Cancel,
					new Dictionary<string, object> {
						{ "productId", product == null ? "-1" : GetShortProductId(product.ProductId) },
						{ "cents", cents },
						{ "chips", productCredits },
						{ "view", AnalyticsConfig.LastStoreViewSource },
					}
				);
			}
		} else {
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_Error),
				new Dictionary<string, string>()
				{
					{ "st2", AnalyticsConfig.LastStoreViewSource },
					{ "st3", product == null ? "-1" : GetShortProductId(product.ProductId) },
					{ "v"  , errorCode.AsInt().ToString() },
				},
				eventParameters
			);
			if (SlotsConfig.LEANPLUM_ENABLED) {
				DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Monetization_Error,
					new Dictionary<string, object> {
						{ "productId", product == null ? "-1" : GetShortProductId(product.ProductId) },
						{ "cents", cents },
						{ "chips", productCredits },
						{ "view", AnalyticsConfig.LastStoreViewSource },
					}
				);
			}
		}
	}

	/// <summary>
	/// This is what I gathered with the BIA team. Best name to send for the multipliers
	/// in the pbw is x(multiplier) IE: x3 x5 x200
	/// </summary>
	private void SendPurchaseBonusWheelSuccessBIEvent(string productId, Mobile.Network.Models.PurchasePackageSpin purchasedPackageSpin) {
		if(purchasedPackageSpin == null) {
			PSLog.LogError("There was an error retreiving purchase package spin, it was returned as null!");
			return;
		}
		int multiplier = purchasedPackageSpin.PurchaseWheelResult.SpinMultiplier;

		var product = GetIAPProductWithIdentifier(productId);
		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Success),
			new Dictionary<string, string>()
			{
				{ "st3", multiplier.ToString() },
				{ "v"  , multiplier.ToString() },
			},
			new Dictionary<string, string>()
			{
				{ "purchase_bundle", product != null ? product.USDAmount.ToString() : "0" }
			}
		);
		int cents = product == null ? 0 : Mathf.RoundToInt((float)product.USDAmount * 100);
		if (SlotsConfig.LEANPLUM_ENABLED) {
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.PurchaseBonusWheel_Success,
				new Dictionary<string, object> {
					{ "productId", GetShortProductId(productId) },
					{ "cents", cents },
					{ "pbwmultiplier", multiplier.ToString() },
					{ "view", AnalyticsConfig.LastStoreViewSource },
				}
			);

			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.TrackRevenue(cents / 100.0,
				new Dictionary<string, object> {
					{ "productId", GetShortProductId(productId) },
					{ "cents", cents },
					{ "pbwmultiplier", multiplier.ToString() },
					{ "view", AnalyticsConfig.LastStoreViewSource },
				}
			);
		}
	}

	private void SendPurchaseBonusWheelFailureBIEvent(string productId, string spinToken, ErrorCodes errorCode, string errorString) {
		var product = GetIAPProductWithIdentifier(productId);
		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Error),
			new Dictionary<string, string>()
			{
				{ "st3", product != null ? product.USDAmount.ToString() : "0" },
				{ "v"  , product != null ? product.USDAmount.ToString() : "0" },
			}
		);
		int cents = product == null ? 0 : Mathf.RoundToInt((float)product.USDAmount * 100);
		if (SlotsConfig.LEANPLUM_ENABLED) {
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.PurchaseBonusWheel_Error,
				new Dictionary<string, object> {
					{ "productId", GetShortProductId(productId) },
					{ "cents", cents },
					{ "view", AnalyticsConfig.LastStoreViewSource },
				}
			);
		}
	}
	#endregion //Business Intelligence

	public static string GetShortProductId(string productId)
	{
		return productId.Replace(ConfigManager.Config.BUNDLE_ID + ".", string.Empty);
	}

	#region public methods
	public string GetErrorString(ErrorCodes errorCode) {
		return errorCode < (ErrorCodes)this.ErrorStrings.Count ? this.ErrorStrings[(int)errorCode] : "Unknown";
	}

	public void GetAppStoreInfo(Action successCallback, Action failureCallback = null) {
		this.GetProductsFromServer(IapProduct.PurchaseBundlesType.Normal, successCallback, failureCallback);
	}

	public Boolean HasAppStoreInfo() {
		return this.canMakePurchases;
	}

	public List<IapProduct> GetStorePurchasableProducts() {
		Func<IapProduct, bool> lsUnwantedBundles = x => x.DecorationType != IapProductDecorationTypes.FIRST_PAYER_LAPSEMON
			&& x.DecorationType != IapProductDecorationTypes.FIRST_PAYER_NONMON;
		List<IapProduct> filteredBundles = this.iapProducts.Where(lsUnwantedBundles).ToList();
		return filteredBundles;
	}

	public List<IapProduct> GetSinglePurchasePackProducts() {
		Func<IapProduct, bool> lsWantedBundles = x => x.DecorationType == IapProductDecorationTypes.FIRST_PAYER_LAPSEMON || x.DecorationType == IapProductDecorationTypes.FIRST_PAYER_NONMON;
		List<IapProduct> filteredBundles = this.iapProducts.Where(lsWantedBundles).ToList();
		return filteredBundles;
	}

	public IapProduct GetSingleOfferProduct() {
		return iapProducts.FirstOrDefault(prod => prod.ProductType == IapProductProductTypes.OFFER && prod.ProductId == singleOfferProductID);
	}

	public IapProduct GetIAPProductWithIdentifier(string productId) {
		foreach (IapProduct product in this.iapProducts) {
			if (string.Compare(product.ProductId, productId, true) == 0) {
				return product;
			}
		}
		return null;
	}

	public void PurchaseBonusSpin(IapProduct product, SpinPurchaseSuccessCallback successCallback, SpinPurchaseFailureCallback failureCallback) {
		this.onSpinPurchaseSuccess = successCallback;
		this.onSpinPurchaseFailure = failureCallback;

		if (outstandingRecoveredPurchases.ContainsKey (product.ProductId)) {
			// We want to assume that we were trying to force recover this product id with the corresponding recovered product.
			// We will try to recover the product in it's entirety.

			ProductPurchasePurchaseContainer recoveredProductContainer = outstandingRecoveredPurchases[product.ProductId];
			outstandingRecoveredPurchases.Remove(product.ProductId);
			this.OnPurchaseComplete (recoveredProductContainer.product, recoveredProductContainer.consume, true);
		} else {
			if (!canMakePurchases) {
				PSLog.Log("Notifying spin purchase error for product id: " + product.ProductId);
				NotifySpinPurchaseFailure(product.ProductId, this.adapter.GetSpinToken(product.ProductId), ErrorCodes.CANT_MAKE_PAYMENTS, null, false);
				return;
			}
			this.adapter.BuyProduct(product);
		}
	}


	public void PurchaseProduct(IapProduct product, IAPPurchaseSuccessCallback successCallback, IAPPurchaseFailureCallback failureCallback) {

		this.onPurchaseSuccess = successCallback;
		this.onPurchaseFailure = failureCallback;

		if (outstandingRecoveredPurchases.ContainsKey (product.ProductId)) {
			// We want to assume that we were trying to force recover this product id with the corresponding recovered product.
			// We will try to recover the product in it's entirety.

			ProductPurchasePurchaseContainer recoveredProductContainer = outstandingRecoveredPurchases[product.ProductId];
			outstandingRecoveredPurchases.Remove(product.ProductId);
			this.OnPurchaseComplete (recoveredProductContainer.product, recoveredProductContainer.consume, true);
		} else {
			if (!canMakePurchases) {
				PSLog.Log("Notifying spin purchase error for product id: " + product.ProductId);
				NotifyPurchaseFailure(product.ProductId, ErrorCodes.CANT_MAKE_PAYMENTS, null, false);
				return;
			}
			Trace.TraceInformation("UNITYIAPMANAGER: Buying product {0}", product.ProductId);
			this.adapter.BuyProduct(product);
		}
	}

	public void OnPurchaseComplete(Product product, Action onConsumptionComplete, bool isAttemptedForcedRecovery = false) {
		string productId = product.definition.storeSpecificId;
		string productReceipt = product.receipt;
		string spinToken = adapter.GetSpinToken(productId);
		Trace.TraceInformation("UniversalIAPManager.OnPurchaseComplete, productId={0}, spinToken={1}", productId, spinToken);


		SendPurchaseValidationAttemptBIEvent(productId);

		Action<IAPValidationResult> validationSuccess = (iapValidationResult) => {
			Trace.TraceInformation("Successfully validated purchase receipt: productId[{0}]", productId);
			onConsumptionComplete();
			this.NotifyPurchaseSuccess(productId, iapValidationResult, false);

			if (iapValidationResult != null) {
				EventManager.OnUpdateVipValue(iapValidationResult.VipValueAfterPurchase);
			}
		};

		Action<Mobile.Network.Models.PurchasePackageSpin> validationSpinSuccess = (purchasePackageSpin) => {
			Trace.TraceInformation("Successfully validated purchase receipt for {0}", productId);
			onConsumptionComplete();
			this.NotifySpinPurchaseSuccess(productId, purchasePackageSpin, false);
		};

		Action<int?, string> validationFailure = (errorCode, errorString) => {
			Trace.TraceError("Error validating purchase receipt: code[{0}] message[{1}] productId[{2}]", errorCode, errorString, productId);
			if (errorCode == 403 && errorCode.HasValue && errorString.Contains("already been processed")) {
				// if the purchase was already successfull 
				onConsumptionComplete();
				if (isAttemptedForcedRecovery) {
					// This is where the recovery terminator occurs. If this was a forced recovery, just attempt to re-buy the productId
					this.adapter.BuyProduct(this.iapProducts.Single(x => x.ProductId == product.definition.storeSpecificId));
				}
			}
			else {
				this.OnPurchaseRecovered (product, onConsumptionComplete);
				if (!string.IsNullOrEmpty(spinToken)) {
					this.NotifySpinPurchaseFailure(productId, spinToken, ErrorCodes.RECEIPT_VALIDATION_FAILURE, "Receipt validation failed: errorCode[" + errorCode + "]", false);
				} else {
					this.NotifyPurchaseFailure(productId, ErrorCodes.RECEIPT_VALIDATION_FAILURE, "Receipt validation failed: errorCode[" + errorCode + "]", false);
				}
			}
		};

		Dictionary<string, object> deserializedReceiptDict = JSONWrapper.Deserialize(productReceipt, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
		if (deserializedReceiptDict == null || deserializedReceiptDict.Count == 0) {
			validationFailure(0, "Unable to validate purchase receipt with empty deserialized receipt dictionary!");
			return;
		}

		object payload;
		if (!deserializedReceiptDict.TryGetValue ("Payload", out payload)) {
			validationFailure(0, "Unable to find payload in receipt dictionary.");
			return;
		}

		var payloadString = payload as string;
		if (string.IsNullOrEmpty (payloadString)) {
			validationFailure(0, "The receipt is empty. Payload type is " + (payload == null ? "null" : payload.GetType().ToString()));
			return;
		}

		KontagentClientInfo kontagentInfo = GetKontagentClientInfo ();

		// send receipt to IAP server for validation
		switch (adapter.StoreId) {
		case "AppleAppStore":
			Trace.TraceInformation("Creating new PurchaseRequestApple for IOS receipt validation");
			if (string.IsNullOrEmpty (spinToken)) {
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseReceipt (new PurchaseRequestApple (payloadString, kontagentInfo), validationSuccess, validationFailure);
			} else {
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseSpinReceipt (new PurchaseSpinRequestApple (payloadString, kontagentInfo, spinToken), validationSpinSuccess, validationFailure);
			}
			break;

		case "GooglePlay":
			Trace.TraceInformation("Creating new PurchaseRequestGoogle for GOOGLEPLAY receipt validation");
			Dictionary<string, object> deserializedPayloadDict = JSONWrapper.Deserialize (payloadString, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
			if (string.IsNullOrEmpty (spinToken)) {
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseReceipt (new PurchaseRequestGoogle (deserializedPayloadDict, kontagentInfo), validationSuccess, validationFailure);
			} else {
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseSpinReceipt (new PurchaseSpinRequestGoogle (deserializedPayloadDict, kontagentInfo, spinToken), validationSpinSuccess, validationFailure);
			}
			break;

		case "AmazonApps":
			Trace.TraceInformation("Creating new PurchaseRequestAmazon for AMAZONAPPSTORE receipt validation");
			var deserializedAmazonPayloadDict = JSONWrapper.Deserialize (payloadString, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
			if (string.IsNullOrEmpty (spinToken)) {
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseReceipt (new PurchaseRequestAmazon (deserializedAmazonPayloadDict, kontagentInfo), validationSuccess, validationFailure);
			} else {
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseSpinReceipt (new PurchaseSpinRequestAmazon (deserializedAmazonPayloadDict, GetKontagentClientInfo(), spinToken), validationSpinSuccess, validationFailure);
			}
			break;
		case "Facebook":
			Trace.TraceInformation("Creating new PurchaseRequestFacebook for FACEBOOK receipt validation");
			DotNetMobileServer.GetInstance().IAP_ValidateFacebookPurchaseReceipt(payloadString, validationSuccess, validationFailure);
			break;
		default:
			Trace.TraceInformation("Storeid: {0} is not managed", adapter.StoreId);
			break;
		}
	}

	public void OnPurchaseFailure(Product product, PurchaseFailureReason error) {
		ErrorCodes errorCode;
		switch (error) {
		case PurchaseFailureReason.PaymentDeclined:
			errorCode = ErrorCodes.CANT_MAKE_PAYMENTS;
			break;
        case PurchaseFailureReason.UserCancelled:
			errorCode = ErrorCodes.USER_CANCEL;
			break;
        case PurchaseFailureReason.SignatureInvalid:
			errorCode = ErrorCodes.RECEIPT_VALIDATION_FAILURE;
			break;
		default:
			errorCode = ErrorCodes.APPSTORE_PURCHASE_FAILURE;
			break;
		}

		string productId = product.definition.storeSpecificId;
		if(this.adapter.hasSpinToken(productId)) {
			this.NotifySpinPurchaseFailure(productId, this.adapter.GetSpinToken(productId), errorCode, "Purchase failed: errorCode[" + errorCode + "]", false);
			this.adapter.removeSpinToken(productId);
		} else {
			this.NotifyPurchaseFailure(productId, errorCode, "Purchase failed: errorCode[" + errorCode + "]", false);
		}
	}

	/// <summary>
	/// Adds the product to the dictionary of outstanding recovered purchases to validate. If the product is already
	/// in the list, then update the value. Also the action will be invoked if the item is
	/// updated.
	/// </summary>
	/// <param name="product">Recovered Product.</param>
	/// <param name="onConsumptionComplete">Action to invoke when validation has succeeded.</param>
	public void OnPurchaseRecovered(Product product, Action onConsumptionComplete) {
		if (!outstandingRecoveredPurchases.ContainsKey (product.definition.storeSpecificId)) {
			Trace.TraceInformation("Adding product ({0}) to outstanding purchases.", product.definition.storeSpecificId);
			outstandingRecoveredPurchases.Add (product.definition.storeSpecificId, new ProductPurchasePurchaseContainer (){ product = product, consume = onConsumptionComplete});
		} else {
			Trace.TraceInformation("Recovering outstanding product already in outstanding purchases.  ProductID: " + product.definition.storeSpecificId);
			ProductPurchasePurchaseContainer recoveredProductContainer = outstandingRecoveredPurchases[product.definition.storeSpecificId];
			recoveredProductContainer.product = product;
			recoveredProductContainer.consume = onConsumptionComplete;
			recoveredProductContainer.OnRecoveredProductUpdated ();
		}
	}
		
	public class ProductPurchasePurchaseContainer {
		public Product product;
		public Action consume;
		public event Action recoveredProductUpdated = delegate {};
		public void ClearRecoveredProductUpdated () {
			recoveredProductUpdated = delegate {};
		}
		public void OnRecoveredProductUpdated () {
			recoveredProductUpdated ();
		}
	}
		
		
	public void ConsumeOutstandingProduct(string storeSpecificId, Action consumptionCompleted, Action consumptionFailed) {
		if (!outstandingRecoveredPurchases.ContainsKey (storeSpecificId)) {
			Trace.TraceError("Consuming product that is not outstanding");
			return;
		}
		ProductPurchasePurchaseContainer product = outstandingRecoveredPurchases [storeSpecificId];
		KontagentClientInfo kontagentInfo = GetKontagentClientInfo();

		// Trying to recover purchase...
		Action<IAPValidationResult> onSuccess = (iapValidationResult) => {
			Trace.TraceInformation("Successfully validated purchase receipt: productId[{0}]", storeSpecificId);
			outstandingRecoveredPurchases.Remove(storeSpecificId);
			product.consume();
			consumptionCompleted();
			if (iapValidationResult != null) {
				EventManager.OnUpdateVipValue(iapValidationResult.VipValueAfterPurchase);
			}
		};

		Action<int?, string> onFailure = (errorCode, errorString) => {
			Trace.TraceError("Error validating purchase receipt: code[{0}] message[{1}] productId[{2}]", errorCode, errorString, storeSpecificId);
			if (errorCode == 403 && errorCode.HasValue && errorString.Contains("already been processed")) {
				// if the purchase was already successfull 
				Trace.TraceInformation("Product ({0}) has already been processed, removing and consuming it");
				product.consume();
				outstandingRecoveredPurchases.Remove(storeSpecificId);
				consumptionCompleted();
			}
			else {
				consumptionFailed();
			}
		};

		Action revalidateCurrentProduct = () => {
			product.ClearRecoveredProductUpdated (); // removes subscribers so this action is not called multiple times
			if (product.product.hasReceipt) {
				// we have the product, so after the product has been updated, we want to recheck it.
				// This is mainly for the Amazon store, since we will need to trigger the iBrokeConsumable receipt request/recovery.
				// Otherwise this branch should never be reached, since we are handling the consumption requests in the actual recovery themselves.
				Trace.TraceInformation("Creating new PurchaseRequestApple for IOS receipt validation");
				DotNetMobileServer.GetInstance().IAP_ValidatePurchaseReceipt(new PurchaseRequestApple(product.product.receipt, kontagentInfo), onSuccess, onFailure);
			} else {
				Trace.TraceError("Error, user canceled ios recipt recovery...!");
				consumptionFailed();
			}
		};

		Dictionary<string, object> deserializedReceiptDict = JSONWrapper.Deserialize (product.product.receipt, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
		if (deserializedReceiptDict == null || deserializedReceiptDict.Count == 0) {
			onFailure (0, "Unable to validate purchase receipt with empty deserialized receipt dictionary!");
			return;
		}

		object payload;
		if (!deserializedReceiptDict.TryGetValue ("Payload", out payload)) {
			onFailure (0, "Unable to find payload in receipt dictionary.");
			return;
		}

		var payloadString = payload as string;
		if (string.IsNullOrEmpty (payloadString)) {
			onFailure (0, "The receipt is empty. Payload type is " + (payload == null ? "null" : payload.GetType ().ToString ()));
			return;
		}

		if (product.product.hasReceipt) {
			switch (adapter.StoreId) {
			case "AppleAppStore":
				Trace.TraceInformation ("ConsumeOutstandingProduct: Creating new PurchaseRequestApple for IOS receipt validation");
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseReceipt (new PurchaseRequestApple (payloadString, kontagentInfo), onSuccess, onFailure);
				break;

			case "GooglePlay":
				Trace.TraceInformation ("ConsumeOutstandingProduct: Creating new PurchaseRequestGoogle for GOOGLEPLAY receipt validation");
				Dictionary<string, object> deserializedPayloadDict = JSONWrapper.Deserialize (payloadString, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseReceipt (new PurchaseRequestGoogle (deserializedPayloadDict, kontagentInfo), onSuccess, onFailure);
				break;
			case "AmazonApps":
				Trace.TraceInformation ("ConsumeOutstandingProduct: Creating new PurchaseRequestAmazon for AMAZONAPPSTORE receipt validation");
				var deserializedAmazonPayloadDict = JSONWrapper.Deserialize (payloadString, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
				DotNetMobileServer.GetInstance ().IAP_ValidatePurchaseReceipt (new PurchaseRequestAmazon (deserializedAmazonPayloadDict, kontagentInfo), onSuccess, onFailure);
				break;
			case "Facebook":
				outstandingRecoveredPurchases.Remove(storeSpecificId);
				product.consume();
				consumptionCompleted();
				break;
			}
		} else {
			product.recoveredProductUpdated += revalidateCurrentProduct;
			adapter.RecoverProduct ();
		}
	}

	#endregion
		
	#region IUnityIAPConsumer
	private Product[] StoreProducts { get; set; }

	private Product GetStoreProduct(string productId){
		if(StoreProducts != null){
			return StoreProducts.FirstOrDefault(x => x.definition.storeSpecificId == productId);
		}
		return null;
	}

	//This gets triggered when the app is connected to app stores

	public void OnReceiveProducts(ProductCollection productCollection) {
		
		Trace.TraceInformation("RECIEVED PRODUCTS FROM STORE");
		foreach (Product product in productCollection.all) {
			Trace.TraceInformation(string.Format("Product ID: {0}\nTitle: {1}\nLocalizedPrice: {5}\nAvailable: {2}\nHas Recipt: {3}\nTransactionID: {4}", product.definition.id, product.metadata.localizedTitle, product.availableToPurchase, product.hasReceipt, product.transactionID, product.metadata.localizedPrice));
		}

		StoreProducts = productCollection.all;

		SetProductPricing();

		var productsWithReceipts = StoreProducts.Where (x => x.hasReceipt);

		Trace.TraceInformation ("UniversalIAPManager: any products with receipt? " + (productsWithReceipts.Count () > 0));

		foreach (Product p in productsWithReceipts) {
			AddRecoveredProduct (p);
		}
	}

	public void AddRecoveredProduct (Product product) {
		Action<string> pendingLog = (x) => Trace.TraceInformation ("UniversalIAPManager :PendingPurchaseRecovery: " + x);
		
		pendingLog ("adding recovered product " + product.definition.storeSpecificId);
		// This is going to tell the game to consume this later, it doesn't consume immediately.
		// We want to consume after all purchases are gathered.
		OnPurchaseRecovered (product, () => {
			pendingLog ("Consuming product " + product.definition.storeSpecificId);
			UnityIAPManager.Instance.ConsumePendingPurchase (product);
		}); 
	}
	#endregion

	#region PendingPurchaseRecovery
	public void ShowPendingPurchaseDialog () {
		DialogManager.GetInstance ().ShowDialog (false, "Purchase Recovery", "Would you like to attempt to recover purchases?",
			null, 800f, true, 1f, "Yes", "no",
			x=> {
				EventManager.OnShowWaitingAlert(true, "Recovering Transactions", z => {
					StartCoroutine("PendingPurchaseRecovery", new Action (() => {
						ViewManager.GetInstance().GetViewController().TransitionToHome();
					}));
				});
			},
			y=> ViewManager.GetInstance().GetViewController().TransitionToHome()
		);
	}

	System.Collections.IEnumerator PendingPurchaseRecovery (Action onComplete) {
		Action<string> pendingLog = (x) => Trace.TraceInformation ("UniversalIAPManager :PendingPurchaseRecovery: " + x);
		pendingLog ("Starting Pending Purchase Recovery of " + outstandingRecoveredPurchases.Count + "products");
		DialogManager.GetInstance ().DismissAllDialogs ();
		while (GetInstance().outstandingRecoveredPurchases.Count > 0) {
			bool isRedeeming = true;
			bool isFailed = false;

			string productID = GetInstance().outstandingRecoveredPurchases.First().Key;
			pendingLog ("Recovering product: " + productID);
			GetInstance ().ConsumeOutstandingProduct (productID, 
				() => isRedeeming = false,
				() => isFailed = true);

			while (isRedeeming) {
				if (isFailed) {
					pendingLog (string.Format ("Failed to consume and redeem a product ({0})", productID));
					EventManager.OnHideWaitingAlert (null);
					yield break;
				}
				yield return null;
			}
			pendingLog (string.Format ("Recovery of product({0}) complete", productID));
			outstandingRecoveredPurchases.Remove (productID);
		}
		pendingLog ("Finished recovering all products");
		if (onComplete != null) {
			Bootstrap.Instance.Reconnect((x)=>{
				EventManager.OnHideWaitingAlert(()=>{
					onComplete();
					// Added this here to make sure the transition happens after the dialogs are closed
					ViewManager.GetInstance().GetViewController().TransitionToHome();
				});
			});
		}

	}
		
 	#endregion
}
