/*
 * Shows a single chip bundle offer when the player runs low on funds, with buttons to buy it or to
 * open the store. Contents are built one frame into the animate-in. If app store product info is
 * present, the chip stacks are anchored, the bundle panel is shown, and one credit product is
 * chosen and rendered before the base animate-in starts. Otherwise a waiting alert is shown while
 * the info is fetched, and a failed fetch closes this dialog and then opens a store error dialog.
 * The chosen product is kept in the products list, which the buy button reads when pressed.
 */
using UnityEngine;
using System.Collections;//used for text control logic
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Segmentation;
using System.Linq;
using Facebook.Unity;
using DorveRo.LiteConfig;
using DorveRo.Network;

public class LowFundsDialog : Dialog
{
	const string INSUFFICIENT_FUNDS_CONFIG = "InsufficientFundsConfig";

	const string PROMO_GROUP_ID_MATCH_STRING = "LowFundsPricing";

	const float GET_APP_STORE_INFO_TIMEOUT = 10;

	const float ITEM_OFFSET_Y = 20.0f;
    const float ITEM_SPACING = 145f;

	public ScalingButton visitStoreButton;
	public ScalingButton buyButton;
	public tk2dTextMesh BaseBundleAmount;
	public tk2dTextMesh BonusPercentage;
	public tk2dTextMesh TotalBundleAmount;
	public tk2dTextMesh TotalBundleCost;

	public GameObject chipIcon;

	[SerializeField] private GameObject leftChipStack;
	[SerializeField] private GameObject rightChipStack;

	public GameObject BundleGameObject;

	/// <summary>
	/// BuildProductList adds at most one product per call. The labels and the buy button both use
	/// only the first entry, so an empty list leaves the labels untouched and makes the buy button
	/// do nothing.
	/// </summary>
	private List<IapProduct> products = new List<IapProduct>();

	protected override void Start()
	{
		base.Start();

		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_Chips), new Dictionary<string, string>
		{
			{TrackingParam.ST3, GameManagerBase.GetInstance().GetGameName()}
		}, null);
		if (SlotsConfig.LEANPLUM_ENABLED){LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_Chips, new Dictionary<string, object>() { { "game", GameManagerBase.GetInstance().GetGameName() } });}

		FB.LogAppEvent("LowFunds");

		// Recorded here so that OnVisitStore later opens the store with this dialog as its source.
		AnalyticsConfig.LastStoreViewSource = "Low_Funds_Dialog";

		visitStoreButton.ButtonPressedEvent += OnVisitStore;
		// BuyBundle reads products at press time, so a press before the contents are built buys
		// nothing.
		buyButton.ButtonPressedEvent += BuyBundle;
	}

	#region Dialog Overrides

	protected override IEnumerator coAnimateIn()
	{
		// Waits one frame before building. The base animate-in is started from showPackages, so
		// the dialog animates in only after the bundle has been filled; when store info is
		// missing, no animate-in is started on this path.
		yield return null;
		BuildDialogContents();
	}

	#endregion

	#region Dialog Content Construction

	private void BuildDialogContents()
	{
		if (UniversalIAPManager.GetInstance().HasAppStoreInfo())
		{
			ShowChipStackPositions();
			ShowBundleAndButton(true);
			showPackages();
		}
		else
		{
			ShowBundleAndButton(false);
			ShowAppStoreWaitingIndicator();
		}
	}

	private void ShowBundleAndButton(bool show)
	{
		BundleGameObject.SetActive(show);
	}

	private void showPackages()
	{
		// Get all bundles in included in the PromoItems
		BuildProductList();

		IapProduct productToDisplay = null;

		if (products.Count > 0)
		{
			//display the product that was returned
			productToDisplay = products[0];

			BaseBundleAmount.SetText(Util.formatNumber(productToDisplay.BaseCredits) + " + ");
			BonusPercentage.SetText("BONUS " + productToDisplay.BonusCreditsPercent + "%");
			TotalBundleAmount.SetText(Util.formatNumber(productToDisplay.CreditsTotal));
			TotalBundleCost.SetText(productToDisplay.FormattedPrice);

			if (chipIcon != null)
			{
				// Bounds are recalculated after SetText so the extents match the new total text.
				// The icon is then placed left of the text by its half-width plus a 50-unit
				// margin; for example, text at x 200 with extent 80 puts the icon at x 70.
				TotalBundleAmount.GetComponent<MeshFilter>().mesh.RecalculateBounds();
				float margin = 50f;
				chipIcon.transform.position =
					new Vector3(TotalBundleAmount.transform.position.x - TotalBundleAmount.GetComponent<MeshFilter>().mesh.bounds.extents.x - margin, TotalBundleAmount.transform.position.y, TotalBundleAmount.transform.position.z);
				// Keeps the computed local x but pins local y and z to 0, so only the horizontal
				// placement survives from the world-space calculation.
				chipIcon.transform.localPosition = new Vector3(chipIcon.transform.localPosition.x, 0, 0);
			}

		}

		// Started even when no product was found, in which case the bundle labels keep whatever
		// text they already had.
		StartCoroutine(Base_Dialog_coAnimateIn());
	}

	private void BuildProductList()
	{
		List<IapProduct> iapProducts = UniversalIAPManager.GetInstance().GetStorePurchasableProducts();

		// -------- Default to the largest credit coin block
		IapProduct[] creditProducts = iapProducts.Where(pp => pp.ProductType.Equals(IapProductProductTypes.CREDITS)).ToArray();
		// Null when there are no credit products, in which case nothing is added to the list.
		IapProduct largestCredits = creditProducts.LastOrDefault();//comes in sorted by credits ascending
		// --------
		List<IPromo> promos = PlayerProgressManagerBase.GetInstance().GetPromoGroups();

		// Only the first promo whose Id contains the match string supplies the group id. With
		// none, groupId stays empty and the configured bundle index is skipped.
		List<IPromo> foundPromos = promos.Where(x => x.Id.Contains(PROMO_GROUP_ID_MATCH_STRING)).ToList();

		string groupId = string.Empty;

		if (foundPromos.Count > 0)
		{
			groupId = foundPromos[0].Group;
		}

		List<LowFundsBundle> LowFundsBundleConfig = PromoManager.GetInstance().lowFundBundleController.LowFundBundleModels;
		// The bundle config is matched against every promo, not only those found above, and the
		// first matching model is used.
		IEnumerable<LowFundsBundle> models = LowFundsBundleConfig.Where(x => promos.Any(p => p.Id.Equals(x.PromoId)));
		LowFundsBundle fundConfigModel = (models.Count() > 0) ? models.First() : null;

		// Credit amounts stored for the last purchase and the last store view. Zero means no
		// record, and a recorded purchase takes precedence over a view.
		long purchaseTrack = Util.PlayerPrefsGetStringOrIntAsLong("LastPurchase");
		long viewTrack	= Util.PlayerPrefsGetStringOrIntAsLong("LastView");

		if(fundConfigModel != null && !string.IsNullOrEmpty(groupId))
		{
			// If several groups share the id, each one with a valid index overwrites the choice,
			// so the last one wins. An index outside the credit product range is ignored and
			// leaves the default.
			foreach(LowFundsBundleGroup GroupConfig in fundConfigModel.Groups())
			{
				if(GroupConfig.GroupId.Equals(groupId, System.StringComparison.OrdinalIgnoreCase) )
				{
					int index = GroupConfig.FirstBundleIndex;
					if(index >= 0 && index < creditProducts.Count())
					{
						largestCredits = creditProducts[index];
					}
				}
			}
		}

	//first look and see if a Purchase has been made
		if(purchaseTrack != 0 || viewTrack != 0)
		{
			long testValue = 0;
			if (purchaseTrack != 0)
			{
				testValue = purchaseTrack;
			}
			else if(viewTrack != 0)
			{
				testValue = viewTrack;
			}

			//then compare against the still sorted list that comes from the server.
			for(int i = 0; i < creditProducts.Length; i++)
			{
				// Offers the product one step below the first whose base credits reach the
				// recorded amount, or the smallest product when that is the first. For example,
				// base credits 100, 500 and 1000 with a record of 500 stop at index 1 and offer
				// 100. If no product reaches the amount, the earlier choice stands; any match here
				// overrides the promo group index.
				if (creditProducts[i].BaseCredits >= testValue)
				{
					if (i == 0)
					{
						largestCredits = creditProducts[0];
					}
					else
					{
						largestCredits = creditProducts[i - 1];
					}
					break;
				}
			}


		}

		if (largestCredits != null)
		{
			products.Add(largestCredits);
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

		// The fetch starts from the alert's callback, so it begins only after the waiting alert
		// has been shown.
		EventManager.OnShowWaitingAlert(true, waitMessage,
				waitingAlert =>
		{
			coWaitForAppStoreInfo();
		});
	}

	private void coWaitForAppStoreInfo()
	{
		// Run by GetAppStoreInfo when the request finishes. The waiting alert is hidden first, and
		// the store info is checked again inside the hide callback; on success this takes the same
		// path as BuildDialogContents.
		System.Action cb = delegate
		{
			EventManager.OnHideWaitingAlert(delegate
			{
				if (UniversalIAPManager.GetInstance().HasAppStoreInfo())
				{
					ShowChipStackPositions();
					ShowBundleAndButton(true);
					showPackages();
				}
				else
				{
					// The error dialog is deferred to this dialog's dismissal callback, so it
					// appears only after this dialog has closed. Its OK button just closes it.
					SetDismissedCallback(() =>
						{
							string storeName = "Unknown Store";
							storeName = "Google Play";

							UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Error_StoreConnection), new Dictionary<string, string>
								{
									{ TrackingParam.ST3, "insufficient_funds_dialog"}
								});

							var dialog = DialogManager.GetInstance().ShowDialog(false, "STORE ERROR", $"We can't connect to {storeName} right now.\n\nTap OK to try again.", null, -1f, false, 1f,
							"OK", "Cancel", dlg => { dlg.OnClose(false); }, null, hideCloseButton: true);
							dialog.useUILayer = true;
						});
					//Allow the Close() call to work when we're done
					OnClose(false);
				}
			});
		};
		UniversalIAPManager.GetInstance().GetAppStoreInfo(cb, null);
	}

	private void BuyProduct(IapProduct product)
	{
		SetShouldAnimateOut(false);
		IAPPurchaser.BuyCredits(product);
	}

	protected void BuyBundle(BaseButton button)
	{
		if (products.Count > 0)
		{
			BuyProduct(products[0]);
		}
	}

	//Clicking on the visit store button sends the player to the store
	protected void OnVisitStore(BaseButton button)
	{
		UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_ChipsGoToStore));
		if (SlotsConfig.LEANPLUM_ENABLED){LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_ChipsGoToStore);}

		// The store is opened from the dismissal callback, after this dialog closes, using the
		// source recorded in Start unless something has changed it since.
		SetDismissedCallback(() =>
			{
                ChipMeter.DisplayStoreDialog( AnalyticsConfig.LastStoreViewSource );
			});

		this.OnClose();
	}
	#endregion

	private void ShowChipStackPositions()
	{
		SubViewController baseView = ViewManager.GetInstance().GetViewController().GetSubview();

		// Anchors the close button and both chip stacks to the current subview's anchors with
		// fixed offsets while keeping their parents. With no subview nothing moves, and each
		// missing object is skipped.
		if (baseView != null)
		{
			if (closeButton != null)
			{
				baseView.viewAnchors.AnchorWithoutParenting(
					closeButton, NinePointAnchor.Location.UpperRight, new Vector3(-150, -110, -415));
			}

			if (rightChipStack != null)
			{
				baseView.viewAnchors.AnchorWithoutParenting(
					rightChipStack, NinePointAnchor.Location.MiddleRight, new Vector3(-280, -66, -415));
			}

			if (leftChipStack != null)
			{
				baseView.viewAnchors.AnchorWithoutParenting(
					leftChipStack, NinePointAnchor.Location.LowerLeft, new Vector3(300f, -20, -415));
			}
		}
	}

	#region Dialog overrides
	override public void OnClose(bool forceIfInputDisabled = false)
	{
		// Every close, including the forced one after a failed store fetch and the one from the
		// visit-store button, logs the close event with the current game name before the base
		// close runs.
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_Close), new Dictionary<string, string>
		{
			{TrackingParam.ST3, GameManagerBase.GetInstance().GetGameName()}
		}, null);

		base.OnClose(forceIfInputDisabled);
	}

	#endregion
}
