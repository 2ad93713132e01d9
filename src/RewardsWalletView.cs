/*
 * Shows the rewards wallet as a one-row card slider whose cards are the purchased rewards in the
 * wallet's current section plus any wallet menu advertisements. PrepareView caches the wallet,
 * loads the sort popsicle and ties its four section buttons to OnSortButtonPressed, shows or hides
 * the empty-section message, overrides the back button, then runs the base slider preparation and
 * logs a view event. Picking a section sets wallet.currentSection, which the layout, card-config
 * and decoration overrides read, and reloads the slider with input disabled until the reload calls
 * back. Tapping a reward card opens a dialog for it; m_selectedReward holds that reward until the
 * dialog is closed or cancelled, and while it is set further card taps are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Rewards;
using DorveRo.Analytics;

public class RewardsWalletView : CardSliderView {
	/// <summary>
	/// Anchored and shown only when the current section has no rewards and there are no wallet
	/// advertisement entries.
	/// </summary>
	[SerializeField] private GameObject emptySectionText;
	/// <summary>
	/// Reward whose dialog is open; while non-null, OnRewardSelectionButtonPressed opens no other
	/// dialog.
	/// </summary>
	private IPurchasedReward m_selectedReward = null;
	/// <summary>
	/// Added to the slider's local position in PrepareView, moving it 40 units along y.
	/// </summary>
	private Vector3 sliderOffset = new Vector3(0,40,0);
	/// <summary>
	/// Assigned in the asset load callback in PrepareView; the animation, disappear and
	/// section-change methods use it without a null check.
	/// </summary>
	RewardsWalletSortByPopsicle m_sortByPopsicle = null;
	/// <summary>
	/// Cached from RewardsManager at the start of PrepareView; its currentSection decides which
	/// rewards are counted, configured and decorated.
	/// </summary>
	Wallet wallet;

    /// <summary>
    /// Supplies the WALLET advertisement entries that are counted and configured alongside the
    /// rewards.
    /// </summary>
    public MenuCardAdvertising AllMenuCardAdvertising = new MenuCardAdvertising();


	/// <summary>
	/// Joins two localized strings with a space, the second looked up by the current section's
	/// name, for example the key REWARDS_WALLET_PENDING when the pending section is current.
	/// </summary>
	private string GetSortByString ()
	{
		return Language.Get("REWARDS_SORTING_BY") + " " + Language.Get(wallet.currentSection.name);
	}


	public override IEnumerator PrepareView() {
		wallet = RewardsManager.GetInstance().Wallet;

		// The offset is added to the current position rather than assigned, so the result depends
		// on where the slider already sits.
		m_slider.transform.localPosition += sliderOffset;

		// First load popsicle
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/Rewards/RewardsWalletSortByPopsicle", prefab => {
			// Anchored at the middle right, then parked at the hidden position until
			// PlayOpeningAnimation animates it in.
			GameObject popsicle = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleRight, Vector3.zero);
			m_sortByPopsicle = popsicle.GetComponentInChildren<RewardsWalletSortByPopsicle>();
			m_sortByPopsicle.transform.localPosition = RewardsWalletSortByPopsicle.POPSICLE_HIDDEN_POS;
			// Listed in viewObjects so that SubViewController.DestroyViewObjects destroys it
			// together with the view.
			viewObjects.Add(m_sortByPopsicle.gameObject);
			
			// Initialize popsicle data & delegates
			m_sortByPopsicle.SetSortMessageText(GetSortByString());
			// Each sort button carries its WalletSection, looked up by name here;
			// OnSortButtonPressed casts button.Tag back to WalletSection.
			m_sortByPopsicle.SetPendingButtonDelegate(OnSortButtonPressed, wallet.getSectionByName("REWARDS_WALLET_PENDING"));
			m_sortByPopsicle.SetRedeemedButtonDelegate(OnSortButtonPressed, wallet.getSectionByName("REWARDS_WALLET_REDEEMED"));
			m_sortByPopsicle.SetExpiredButtonDelegate(OnSortButtonPressed, wallet.getSectionByName("REWARDS_WALLET_EXPIRED"));
			m_sortByPopsicle.SetRefundedButtonDelegate(OnSortButtonPressed, wallet.getSectionByName("REWARDS_WALLET_REFUNDED"));
		});

        // The message appears only when both counts are zero; advertisement cards alone keep an
        // empty section from showing it.
        if( wallet.currentSection.isEmpty() && AllMenuCardAdvertising.GetNumberMenuCardAdEntries ( MenuCardAdvertising.MenuType.WALLET ) == 0 ) {
            showEmptySectionMessage();
        } else {
            hideEmptySectionMessage();
        }
        

		// The back button goes home through OnTransitionHomeFromRewardsWallet; DestroyView cancels
		// this override.
		TopNavController.instance.SetBackButtonOverride(OnTransitionHomeFromRewardsWallet, null, Language.Get("MAIN_VIEW_BACK_BUTTON_HOME_LABEL"));

		// Runs only after wallet is assigned and the popsicle load has been awaited, so the layout
		// and card-config overrides below can read wallet.currentSection.
		yield return StartCoroutine(Base_CardSliderView_PrepareView());

		// Log analytics
		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters ( ConfigManager.Analytics.GetCommonTrackingEvent ( TrackingCommon.Wallet_View ), 
			new Dictionary<string, string> { {"st2", wallet.currentSection.name} }, null);
	}
	
	public override string GetSubviewName() {
		return "RewardsWallet";
	}

	private void showEmptySectionMessage()
	{
		// Anchors the message onto the subview currently held by the view controller, at the
		// center with z of 10, and then activates it.
		ViewManager.GetInstance().GetViewController().GetSubview().AnchorPrefab(emptySectionText, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, 10));
		emptySectionText.SetActive(true);
	}
	
	private void hideEmptySectionMessage()
	{
		// Hiding tolerates a missing message object, while showing does not check for one.
		if(emptySectionText != null)
		{
			emptySectionText.SetActive(false);
		}
	}


	/// <summary>
	/// Waits 0.25 s, resets the popsicle and starts its animation without waiting for it, then
	/// yields until the base card animation finishes.
	/// </summary>
	public override IEnumerator PlayOpeningAnimation() {
		// Wait a sec for menu to animate in
		yield return new WaitForSeconds(0.25f);

		// Animate in popsicle
		m_sortByPopsicle.Reset();
		m_sortByPopsicle.AnimateIn();

		// Animate & center cards
		yield return StartCoroutine(Base_CardSliderView_PlayOpeningAnimation());
	}

	/// <summary>
	/// The popsicle is reset and animated out before the base disappear handling runs.
	/// </summary>
	public override void OnViewWillDisappear ()
	{
		m_sortByPopsicle.Reset();
		m_sortByPopsicle.AnimateOut();
		base.OnViewWillDisappear();
	}
	
	/// <summary>
	/// Stops the opening card coroutine by name before yielding on the base closing animation.
	/// </summary>
	public override IEnumerator PlayClosingAnimation() {
		StopCoroutine("Base_CardSliderView_PlayOpeningAnimation");
		yield return StartCoroutine(Base_CardSliderView_PlayClosingAnimation());
	}
	
	/// <summary>
	/// Cancels the back-button override set in PrepareView and clears view-dependent images before
	/// the base teardown.
	/// </summary>
	public override void DestroyView() {
		TopNavController.instance.CancelBackButtonOverride();
		WWWImageGet.ClearViewDependentImages();
		base.DestroyView();
	}

	/// <summary>
	/// One row of three columns per page, each cell 654 by 810; the entry count adds rewards and
	/// wallet ads, so 5 rewards and 1 ad give 6 card entries.
	/// </summary>
	protected override void SetupLayoutConfig() {		
		NumRows = 1;
		NumColumnsPerPage = 3;
		ColumnWidth = 654;
		RowHeight = 810;
        NumCardDataEntries = wallet.currentSection.rewards.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries ( MenuCardAdvertising.MenuType.WALLET );
	}
	
	protected override void SetupCardConfig() {
		// Reward cards use the RewardWalletCard prefab and route taps to
		// OnRewardSelectionButtonPressed.
		DefaultCardConfig = new CardConfig("main", "prefabs/Menus/Rewards/RewardWalletCard", OnRewardSelectionButtonPressed, null, false);

        // Card configs built from the current section's rewards together with the WALLET
        // advertisement configs.
        SpecificCardConfigs = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig( wallet.currentSection.rewards, MenuCardAdvertising.MenuType.WALLET );
    }

    /// <summary>
    /// Branches on the merged config's MenuAdvertisingCardConfig flag; ButtonTag holds an
    /// advertisement config in one case and an IPurchasedReward in the other, and each branch casts
    /// it to that type.
    /// </summary>
    protected override void DecorateCard ( GameObject go, CardConfig mergedCardConfig ) {
        if( mergedCardConfig.MenuAdvertisingCardConfig ) {
            MenuAdvertisingCardConfig menuAdvertisingCardConfig = (MenuAdvertisingCardConfig)mergedCardConfig.ButtonTag;

            MenuAdvertisingCard advertisingCard = go.GetComponent<MenuAdvertisingCard>();
            advertisingCard.CardConfig = menuAdvertisingCardConfig;
            advertisingCard.Init ();
        } else {
            IPurchasedReward rewardData = (IPurchasedReward)mergedCardConfig.ButtonTag;

            RewardPreviewCard card = go.GetComponent<RewardPreviewCard>();

            card.SetRewardName(rewardData.NameShort);
            card.LoadRewardImage (rewardData.ImageThumbUrl);
            card.SetPurchaseButtonData("View", OnRewardSelectionButtonPressed, rewardData);
            card.SetPropertyText(rewardData.PropertyName);

            // Whole days from today to expiry, truncated toward zero: a reward expiring 9 days
            // from today gives 9, and one already expired gives zero or less.
            int daysUntilExpiration = (int)(rewardData.Expires - System.DateTime.Today).TotalDays;
            // Only pending rewards under 10 days get the snipe, including ones at zero or negative
            // days; every other card has it hidden so no earlier setting carries over.
            if (wallet.currentSection.name == "REWARDS_WALLET_PENDING" && daysUntilExpiration < 10) {
                card.SetCardSnipeInfo(new Color(0.7f, 0, 1), "Expires Soon!");
                card.SetCardSnipeVisible(true);
            } else {
                card.SetCardSnipeVisible(false);
            }
        }
    }

    
	/// <summary>
	/// Always schedules the popsicle close; choosing the section that is already current changes
	/// nothing else.
	/// </summary>
	private void ChangeView(WalletSection section) {

		m_sortByPopsicle.DelayedClose();

		if (wallet.currentSection != section) {
			wallet.currentSection = section;
			m_sortByPopsicle.SetSortMessageText(GetSortByString());

            if( wallet.currentSection.isEmpty() && AllMenuCardAdvertising.GetNumberMenuCardAdEntries ( MenuCardAdvertising.MenuType.WALLET ) == 0 ) {
                showEmptySectionMessage();
            } else {
                hideEmptySectionMessage();
            }


			// Disable input while moving to new view
			GuiWidgetManager.GetInstance().EnableInput(false);
            StartCoroutine(coReloadView(() => {
                // Input can be enabled at this point
                GuiWidgetManager.GetInstance().EnableInput(true);
            }));
		}
	}
	
	/// <summary>
	/// Plays a click, switches section, updates the popsicle button states, then logs using the
	/// section name as it stands after the switch.
	/// </summary>
	private void OnSortButtonPressed(BaseButton button) {
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_clickthru_generic2, 0.5f);
		
		ChangeView((WalletSection)button.Tag);

		// Update the button states
		m_sortByPopsicle.ButtonSelected(button);

		// Log analytics
		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters ( ConfigManager.Analytics.GetCommonTrackingEvent ( TrackingCommon.Wallet_View ), 
			new Dictionary<string, string> { {"st2", wallet.currentSection.name} }, null);
	}




	/// <summary>
	/// The guard lets only one reward dialog open at a time; the tapped card's Tag must be an
	/// IPurchasedReward.
	/// </summary>
	private void OnRewardSelectionButtonPressed(BaseButton button) {
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic, 0.5f);

		if (m_selectedReward == null) {
            m_selectedReward = (IPurchasedReward)button.Tag;

			// Log analytics
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters ( ConfigManager.Analytics.GetCommonTrackingEvent ( TrackingCommon.Wallet_ItemClick ),
				new Dictionary<string, string> {
					{"st2", wallet.currentSection.name}
				},
				new Dictionary<string, string> {
					{"reward_name", m_selectedReward.NameShort},
				});


			// The load callback fills the dialog from m_selectedReward; both close and cancel lead
			// to ClearSelectedReward, which re-enables card taps.
			DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Rewards/ViewPurchasedRewardDialog", dialog => {
				ViewPurchasedRewardDialog viewPurchasedRewardDialog = (ViewPurchasedRewardDialog)dialog;
				viewPurchasedRewardDialog.Populate(m_selectedReward);
				viewPurchasedRewardDialog.SetOnCloseButtonPressedEvent (OnCloseButtonPressed);
				viewPurchasedRewardDialog.SetCancelCallback (OnDialogCancel);
			});
		}
	}
	
	/// <summary>
	/// Does the same population and close wiring as the dialog callback above, without setting a
	/// cancel callback.
	/// </summary>
	private void OnDialogOpened(Dialog dialog) {
		ViewPurchasedRewardDialog viewPurchasedRewardDialog = (ViewPurchasedRewardDialog)dialog;
		viewPurchasedRewardDialog.Populate(m_selectedReward);
		viewPurchasedRewardDialog.SetOnCloseButtonPressedEvent (OnCloseButtonPressed);
	}
	
	/// <summary>
	/// Clears the selection so the next card tap can open a dialog.
	/// </summary>
	private void OnCloseButtonPressed(BaseButton button = null) {
		ClearSelectedReward();
	}

	/// <summary>
	/// Cancelling clears the selection the same way closing does.
	/// </summary>
	private void OnDialogCancel( Dialog dlg = null ) {
		ClearSelectedReward();
	}

	private void ClearSelectedReward() {
		m_selectedReward = null;
	}
	
	/// <summary>
	/// Ignores data and asks the view controller to go home.
	/// </summary>
	private void OnTransitionHomeFromRewardsWallet(object data) {
		ViewManager.GetInstance().GetViewController().TransitionToHome();
	}
	
	/// <summary>
	/// Localized wallet title in upper case.
	/// </summary>
	public override string GetDisplayName() {
		return Language.Get ( "VIEW_REWARDS_WALLET_NAME" ).ToUpper();	
	}
	
	/// <summary>
	/// Every main-view HUD item type stays visible.
	/// </summary>
	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type) {
		return true;
	}
}
