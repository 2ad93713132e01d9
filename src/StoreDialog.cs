using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Segmentation;

public class StoreDialog : Dialog
{
	private const float GET_APP_STORE_INFO_TIMEOUT = 10f;
	public bool useDefaultStore = false;
	private GameObject storeEffectBase;
	private SpriteDataReferences SprDataRefs = null;
	public PromoStoreGroup group = null;
	public GameObject HelpButton;
	private string bundleName;
	
	[SerializeField]
	private GameObject LPBonusBadge = null;
	
	protected override void Awake()
	{
		this.bundleName = ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT);
		base.Awake();
	}

	protected override void Start()
	{
		Transform childTransform = bodyTransform.transform;
		GameObject contentRoot = GameObjectUtils.GetChildGameObjectByName(childTransform.gameObject, "Base");
		storeEffectBase = GameObjectUtils.GetChildGameObjectByName(contentRoot, "StoreEffectPlacement");
		if (storeEffectBase)
		{
			storeEffectBase.SetActive(false);
		}
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_miscl_cha_ching, 0.50f, 0.0f, false, true, null, null);
		SetTimedPromo();
		base.Start();

		if (!shouldAnimateIn)
		{
			ShowAppStoreWaitingIndicator();
		}

		if (PlayerProgressManager.GetInstance().IsInPromoGroupOfSubstringPromoID("LoyaltyOnPurchase", "ShowStoreLoyalty"))
		{
			LPBonusBadge.SetActive(true);
		}
		else
		{
			LPBonusBadge.SetActive(false);
		}
	}
	
	public void InitializeSpriteDataRefs(SpriteDataReferences sprDataRefs)
	{
		SprDataRefs = sprDataRefs;
	}
	
	protected override IEnumerator coAnimateIn()
	{
		yield return null;
		ShowAppStoreWaitingIndicator();
	}
	
	protected void showEffects()
	{
		if (storeEffectBase)
		{
			storeEffectBase.SetActive(true);
		}
	}
	
	protected override IEnumerator coAnimateOut()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish, 1.00f, 0.0f, false, true, null, null);
		yield return StartCoroutine(Base_Dialog_coAnimateOut());
	}
	
	void SetTimedPromo()
	{
		tk2dTextMesh SaleText = bodyTransform.FindChild("ContentRoot").FindChild("SaleText").GetComponent<tk2dTextMesh>();
		IEnumerable<TimedPromotionStruct> activePromos = PromoManager.GetInstance().timedPromoController.GetActiveTimedPromotion();
		if(activePromos.Any() && !useDefaultStore)
		{
			TimedPromotionStruct timedPromoGroup = activePromos.First();
			this.bundleName = ConfigManager.Config.GetBundleForStore(timedPromoGroup.Group.BundleId);
			tk2dTextMeshUtils.SetText(SaleText, Language.Get(timedPromoGroup.Group.SubtitleText).ToUpper());
		}
		else
		{
			tk2dTextMeshUtils.SetText(SaleText, "TODAY'S SPECIALS");
		}
	}
	
	public IEnumerator ApplyStoreTreatment()
	{
		bool useDownloadedStore = false;
		
		group = null;
		
		if(bundleName != ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT))
		{
			yield return AssetBundleManager.GetAssetFromBundle<PromoStoreData>(bundleName, "promostore", (PromoStoreData storeScriptableObject) =>
			                            {
				if(storeScriptableObject != null)
				{
					if (storeScriptableObject.groups != null)
					{
						group = storeScriptableObject.groups.FirstOrDefault();
					}
				}
				else
				{
					useDownloadedStore = true;
				}
			}, true, true, false, true);
		}

		SetDismissedCallback(() => {
			AssetBundleManager.GetInstance().SetBundleRefPersistence(this.bundleName, false);
		});
		
		StoreItemList storeItemList = this.bodyTransform.Find("ContentRoot/ItemList").GetComponent<StoreItemList>();
		
		if (!useDownloadedStore)
		{
			yield return StartCoroutine(storeItemList.coLoad(BuyProduct, ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT)));
			if (group)
			{	
				group.apply(this.transform);
				hookSetupHelpButton();
			}
			else
			{
				PSLog.LogError("Could not find active group in promostore -> using default store");
			}
		}
		else
		{
			yield return StartCoroutine(storeItemList.coLoad(BuyProduct, bundleName, SprDataRefs));
		}
	}

	private void ClearDialogContents ()
	{
		bodyTransform.Find ("Base").gameObject.SetActive (false);
		foreach (Transform child in bodyTransform.Find ("Base/ItemList")) {
			UnityEngine.Object.Destroy (child.gameObject);
		}
	}

	private IEnumerator coShowPackages ()
	{
		bodyTransform.Find ("Base").gameObject.SetActive (true);
		yield return StartCoroutine (ApplyStoreTreatment ());
		StartCoroutine (Base_Dialog_coAnimateIn ());
		showEffects ();
	}

	private void BuyProduct (DorveRo.Network.IapProduct product)
	{
		PlayerPrefs.SetString ("LastPurchase", product.BaseCredits.ToString ());
		SetShouldAnimateOut (false);
		IAPPurchaser.BuyCredits (product);
	}

	private void ShowAppStoreWaitingIndicator()
	{
		string waitingMessage = "One moment...";
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			waitingMessage = "Contacting iTunes";
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			waitingMessage = "Contacting Google Play";
		}
		
		EventManager.OnShowWaitingAlert(true, waitingMessage, (Dialog waitingAlert) => {
			coWaitForAppStoreInfo();
		});
	}

	private void coWaitForAppStoreInfo()
	{
		System.Action afterGettingStoreProducts = delegate {
			EventManager.OnHideWaitingAlert(delegate {
				if(UniversalIAPManager.GetInstance().HasAppStoreInfo())
				{
					StartCoroutine(coShowPackages());
				}
				else
				{
					string updateVersion = "Unknown Store";
#if UNITY_ANDROID
					updateVersion = "Google Play";
#endif
					SetDismissedCallback(() => {
						UniversalAnalyticsManager.Instance.LogEventWithParameters(
							ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Error_StoreConnection), 
							new Dictionary<string, string> { { "st3", "store" } }, 
							null
						);
						Dialog msg = DialogManager.GetInstance ().ShowDialog (false, "STORE ERROR", "We can't connect to " + updateVersion + " right now.\n\nTap OK to try again.", null, -1f, false, 1f, "OK", "Cancel", (Dialog dialog) => {
							dialog.SetDismissedCallback(() => {
								DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/StoreDialog");
							});
							dialog.OnClose ();
						}, null);

						UniversalAnalyticsManager.Instance.LogEventWithParameters(
							ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Monetization_UnibillFailure), 
							new Dictionary<string, string> { { "st3", "Failed To Connect To Store" } }, 
							null
						);


						msg.useUILayer = true;
					}); 
					OnClose(false);
				}
			});
		};

		UniversalIAPManager.GetInstance().GetAppStoreInfo(afterGettingStoreProducts);
	}
	
	public void hookSetupHelpButton()
	{
		if (group != null && PromoStoreGroup.getValueForKey(group, StoreHookKey.eHelpButtonDialog) != null && HelpButton != null)
		{
			HelpButton.SetActive (true);
			ScalingButton scaleButton = HelpButton.GetComponent<ScalingButton> ();
			if (scaleButton != null)
			{
				scaleButton.ClearButtonPressedEvent();
				scaleButton.ButtonPressedEvent += helpButtonPressedHandler;
			}
			else
			{
				HelpButton.SetActive (false);
			}
		}
	}
	
	public void helpButtonPressedHandler (BaseButton button)
	{
		if (group != null)
		{
			string filename =  PromoStoreGroup.getValueForKey(group, StoreHookKey.eHelpButtonDialog);
			if (filename != System.String.Empty)
			{
				try
				{
					DialogManager.GetInstance().ShowDialogInAssetBundle("main", filename, (Dialog d) => 
					{
						if (d != null) 
						{
							StartCoroutine(DialogManager.GetInstance().coLoadPlaceholdersForDialog(d.gameObject));
						}
					});
				}
				catch (System.Exception e)
				{
					PSLog.LogError(e.Message);
					PSLog.LogError("Popup for HelpButton: Main/" + filename +" Could not be found. removeing help button");
	
					if (HelpButton != null) HelpButton.SetActive (false);
				}
			}
		}
	}
}
