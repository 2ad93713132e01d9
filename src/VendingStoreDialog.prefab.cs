/*
 * Opens the chip store, showing purchasable packages once app-store product info is available.
 * Contents are built from Start when the dialog does not animate in, and otherwise from
 * coAnimateIn one frame later. With info present, ShowPackages fills the item list with BuyProduct
 * as the buy callback, anchors the close button and runs the base animate-in. Without it, a
 * waiting alert is shown and the info is requested. When the request finishes, the alert is hidden
 * and the code either shows the packages or closes the store and, once it is dismissed, shows a
 * store error whose OK reopens the store dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VendingStoreDialog : Dialog
{
	private const float GET_APP_STORE_INFO_TIMEOUT = 10f;

	public bool useDefaultStore;

	protected override void Start()
	{
		// Get the content container
		GameObject contentContainer = GameObjectUtils.GetChildGameObjectByName(bodyTransform.gameObject, "Base");
		// Play opening sound
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_miscl_cha_ching, 0.5f, 0f, false, true, null, null);

		base.Start();
		// coAnimateIn is what builds the contents in the animated case, so without this branch a
		// non-animating store would stay empty.
		if (!this.shouldAnimateIn)
		{
			BuildDialogContents();
		}
	}

	protected override IEnumerator coAnimateIn()
	{
		// Yields once, so the contents are built on the frame after coAnimateIn starts.
		yield return null;
		// ShowPackages starts the base animate-in itself. On the waiting path, the dialog animates
		// in only after store info arrives.
		BuildDialogContents();
		yield break;
	}

	protected override IEnumerator coAnimateOut()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish, 1f, 0f, false, true, null, null);
		yield return this.StartCoroutine(base.Base_Dialog_coAnimateOut());
		yield break;
	}

	public void ApplyStoreTreatment()
	{
		VendingStoreItemList itemList = bodyTransform.Find("Base/VendingStoreList").GetComponent<VendingStoreItemList>();
		itemList.CreateItems(((System.Action<DorveRo.Network.IapProduct>) BuyProduct));
	}

	private void BuildDialogContents()
	{
		if (UniversalIAPManager.GetInstance().HasAppStoreInfo())
		{
			ShowPackages();
		}
		else
		{
			ShowAppStoreWaitingIndicator();
		}
	}
	private void ShowPackages()
	{
		bodyTransform.Find("Base").gameObject.SetActive(true);
		ApplyStoreTreatment();
		SubViewController subview = ViewManager.GetInstance().GetViewController().GetSubview();
		if (subview != null && closeButton != null)
		{
			// The close button is pinned to the subview's upper-right anchor with a fixed offset,
			// without being reparented.
			subview.viewAnchors.AnchorWithoutParenting(closeButton, NinePointAnchor.Location.UpperRight, new Vector3(-150f, -110f, -415f));
		}
		StartCoroutine(base.Base_Dialog_coAnimateIn());
	}

	private void BuyProduct(DorveRo.Network.IapProduct product)
	{
		// The base credit count is saved as a string under "LastPurchase" before the purchase
		// starts.
		PlayerPrefs.SetString("LastPurchase", product.BaseCredits + string.Empty);
		this.SetShouldAnimateOut(false);

		IAPPurchaser.BuyCredits(product);
	}

	private void ShowAppStoreWaitingIndicator()
	{
		// The fallback text for any platform not matched below.
		string msg = "One moment...";
		RuntimePlatform platform = Application.platform;
		if(platform == RuntimePlatform.IPhonePlayer) msg = "Contacting iTunes";
		else if(platform == RuntimePlatform.Android) msg = "Contacting Google Play";
		else if (platform == RuntimePlatform.WebGLPlayer || platform == RuntimePlatform.OSXWebPlayer || 
			platform == RuntimePlatform.WindowsWebPlayer) msg = "Contacting Facebook";

		EventManager.OnShowWaitingAlert(
			true,
			msg,
			delegate(Dialog waitingAlert)
			{
				// Runs once the waiting alert is up, and starts the store-info request.
				this.coWaitForAppStoreInfo();
				return;
			});
		return;
	}

	private void coWaitForAppStoreInfo()
	{
		System.Action callbackOnFinishing = delegate
		{
			EventManager.OnHideWaitingAlert(delegate
			{
				// Store info is checked again after the alert hides, because the request can
				// finish without providing it.
				if (UniversalIAPManager.GetInstance().HasAppStoreInfo())
				{
					ShowPackages();
				}
				else
				{
					// The error dialog is deferred to this dismissed callback, which is registered
					// before OnClose, so the error appears only after the store dialog has gone.
					this.SetDismissedCallback(delegate
					{
						string storeName = "Unknown Store";
						storeName = "Google Play";

						DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_StoreConnection), new Dictionary<string, string>
                        {
                            { 
                                "st3",
                                "store"
                            }
                        }, null);
						// OK closes the error dialog and, after it is dismissed, reopens
						// "prefabs/Dialogs/StoreDialog" from the default store bundle.
						Dialog errorDialog = DialogManager.GetInstance().ShowDialog(false, "STORE ERROR", "We can't connect to " + storeName + " right now.\n\nTap OK to try again.", null, -1f, false, 1f, "OK", "Cancel", delegate(Dialog dialog)
						{
							dialog.SetDismissedCallback(delegate
							{
								DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/StoreDialog", null, DialogManager.DialogTagEnum.None, null, false);
							});
							dialog.OnClose(false);
						}, null, false, true, DialogManager.DialogTagEnum.None);
						DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_View), new Dictionary<string, string>
                        {
                            { 
                                "st3",
                                "Failed To Connect To Store"
                            }
                        }, null);
						// Set on the dialog that ShowDialog has already returned.
						errorDialog.useUILayer = true;
					});
					this.OnClose(false);
				}
			});
		};

		UniversalIAPManager.GetInstance().GetAppStoreInfo(callbackOnFinishing);
	}
}
