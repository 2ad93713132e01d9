/*
 * Runs a paged card-slider screen for browsing rewards by partner, by category, by price bracket,
 * by cost or as a featured list. Opening happens in two stages: PrepareView loads the sort-by
 * popsicle, sets the back button and logs analytics, then coGetRewardsViewData asks GPSManager for
 * a location and calls RewardsManager.FetchRewardsData. Only when RewardsManager raises
 * RewardsViewDataReady does coOnRewardsViewDataReady run the card-slider setup and opening
 * animation. The field m_viewType drives SetupLayoutConfig, SetupCardConfig and DecorateCard, and
 * ChangeView is where it changes and the slider reloads. The selected partner, category or price
 * bracket must be set before switching to the matching list view, because those views read it.
 * Pressing a reward card fetches its details and then opens a purchase dialog, with
 * m_selectedReward blocking further presses until it is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Analytics;
using DorveRo.Segmentation;
using DorveRo.Social;


/// <summary>
/// Each view type picks its own card prefab, data source, press handler and advertising menu type,
/// and every case uses the same one-row, three-column page layout.
/// </summary>
public class RewardsView : CardSliderView
{
	//************************************************************************************************************
	// Enumeration START
	//************************************************************************************************************
	protected enum RewardsViewTypeEnum
	{
		/// <summary>
		/// Zero here is the "no parent" result of GetPreviousViewStateEnum, and ChangeView reads it
		/// as "back goes home". It is never used as a view to display.
		/// </summary>
		CloseRewardsView = 0,
		PropertyButtonView,
		PropertyRewardsListView,
		CategoryView,
		CategoryRewardsListView,
		RewardsByCostListView,
		PriceBracketsView,
		PriceBracketRewardsListView,
		FeaturedRewards,
	};
	
	/// <summary>
	/// Maps each drill-down list to the grid it was opened from, for example
	/// CategoryRewardsListView to CategoryView. Every top-level view maps to CloseRewardsView, so
	/// its back button leaves the rewards screen.
	/// </summary>
	protected static RewardsViewTypeEnum GetPreviousViewStateEnum(RewardsViewTypeEnum currentView)
	{
		switch (currentView)  
		{
			case RewardsViewTypeEnum.PropertyRewardsListView:
				return RewardsViewTypeEnum.PropertyButtonView;
			case RewardsViewTypeEnum.CategoryRewardsListView:
				return RewardsViewTypeEnum.CategoryView;
			case RewardsViewTypeEnum.PriceBracketRewardsListView:
				return RewardsViewTypeEnum.PriceBracketsView;
			case RewardsViewTypeEnum.CloseRewardsView:
			case RewardsViewTypeEnum.PropertyButtonView:
			case RewardsViewTypeEnum.CategoryView:
			case RewardsViewTypeEnum.RewardsByCostListView:
			case RewardsViewTypeEnum.PriceBracketsView:
			case RewardsViewTypeEnum.FeaturedRewards:
			default:
				return RewardsViewTypeEnum.CloseRewardsView;
		}
	}

	/// <summary>
	/// Starts from the localized "sorting by" prefix plus a space and appends the label for the
	/// view. For the three drill-down lists it adds "/" and subSortText, giving "&lt;prefix&gt;
	/// &lt;price label&gt;/&lt;bracket text&gt;" for a price bracket list. subSortText is ignored
	/// for every other view.
	/// </summary>
	protected static string GetSortByString(RewardsViewTypeEnum currentView, string subSortText = "")
	{
		string sortBy = Language.Get("REWARDS_SORTING_BY") + " ";

		switch (currentView)
		{
			// Unknown values and CloseRewardsView both return only the prefix, including its
			// trailing space.
			default:
			case RewardsViewTypeEnum.CloseRewardsView:
				return sortBy;
			case RewardsViewTypeEnum.PropertyButtonView:
				sortBy += Language.Get("REWARDS_SORT_PARTNERS");
				break;
			case RewardsViewTypeEnum.PropertyRewardsListView:
				sortBy += Language.Get("REWARDS_SORT_PARTNERS");
				sortBy += "/";
				sortBy += subSortText;
				break;
			case RewardsViewTypeEnum.CategoryView:
				sortBy += Language.Get("REWARDS_SORT_CATEGORIES");
				break;
			case RewardsViewTypeEnum.CategoryRewardsListView:
				sortBy += Language.Get("REWARDS_SORT_CATEGORIES");
				sortBy += "/";
				sortBy += subSortText;
				break;
			// The flat cost list and the bracket grid share the price label and never get sub
			// text.
			case RewardsViewTypeEnum.RewardsByCostListView:
			case RewardsViewTypeEnum.PriceBracketsView:
				sortBy += Language.Get("REWARDS_SORT_PRICE");
				break;
			case RewardsViewTypeEnum.FeaturedRewards:
				sortBy += Language.Get("REWARDS_SORT_FEATURED");
				break;
			case RewardsViewTypeEnum.PriceBracketRewardsListView:
				sortBy += Language.Get("REWARDS_SORT_PRICE");
				sortBy += "/";
				sortBy += subSortText;
				break;

		}

		return sortBy;
	}
	//************************************************************************************************************
	// Enumeration END
	//************************************************************************************************************

	protected RewardsViewTypeEnum m_viewType = RewardsViewTypeEnum.PropertyButtonView;
	/// <summary>
	/// Zero-based page index that ChangeView saves just before leaving a view. It is restored only
	/// on back navigation, where recordLastPage is true.
	/// </summary>
	protected int lastPageSeen = 1;
	protected RewardPropertyData m_selectedPartner;
	protected RewardCategoryData m_selectedCategory;
	/// <summary>
	/// Awake sets this to Range0To10k. OnPriceBracketButtonPressed later overwrites it from the
	/// pressed card's integer tag.
	/// </summary>
	protected RewardsManager.RewardPriceBracketEnum m_selectedPriceBracket;
	/// <summary>
	/// Stays non-null from the moment a detail request starts until ClearSelectedReward runs. While
	/// it is set, OnRewardSelectionButtonPressed ignores presses.
	/// </summary>
	protected IAvailableReward m_selectedReward;
	protected IAvailableRewardDetails m_selectedRewardDetails;
	protected RewardSortByPopsicle m_sortByPopsicle;
	public MenuCardAdvertising AllMenuCardAdvertising;
	/// <summary>
	/// Added to the slider's local position each time Base_RewardsView_PrepareView runs, so the
	/// shift builds up, 40 units higher per call.
	/// </summary>
	protected Vector3 sliderOffset = new Vector3(0f, 40f, 0f);

    /// <summary>
    /// False from the start of each prepare until OnRewardsViewDataReady fires. OnViewWillAppear
    /// checks it.
    /// </summary>
    protected bool rewardsViewDataReady;

	/// <summary>
	/// Holds only partner cards, because DecorateCard adds entries only in PropertyButtonView.
	/// coSequentialLoadCards reads this list, and SetupCardConfig empties it on every rebuild.
	/// </summary>
	protected List<RewardsViewData> cardList = new List<RewardsViewData>();

	public RewardsView()
	{
	}

	/// <summary>
	/// Sets the default price bracket and builds the advertising helper before the base Awake runs.
	/// </summary>
	protected override void Awake()
	{
        m_selectedPriceBracket = RewardsManager.RewardPriceBracketEnum.Range0To10k;
		AllMenuCardAdvertising = new MenuCardAdvertising();
		base.Awake();
	}

	/// <summary>
	/// Does the quick part of opening the view. It loads the popsicle, sets the back button to go
	/// home, sends the view analytics, then starts the data fetch without waiting for it. This is
	/// why PrepareView finishes before any cards exist.
	/// </summary>
	public IEnumerator Base_RewardsView_PrepareView()
	{
		m_slider.transform.localPosition += sliderOffset;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/Rewards/RewardSortByPopsicle", delegate(GameObject prefab) 
		    {
				// This callback runs once the asset bundle delivers the prefab. It anchors the
				// popsicle to the middle-center of the view.
				GameObject rewardSortByPopsicle = InstantiateAndAnchorPrefab( prefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero );
				m_sortByPopsicle = rewardSortByPopsicle.GetComponentInChildren<RewardSortByPopsicle>();
				// The popsicle starts hidden. coOnRewardsViewDataReady animates it in once the
				// reward data has arrived.
				m_sortByPopsicle.transform.localPosition = RewardSortByPopsicle.POPSICLE_HIDDEN_POS;  
				viewObjects.Add( m_sortByPopsicle.gameObject );
				// Shows the label for the starting view, which is the partner grid unless
				// m_viewType was changed earlier.
				m_sortByPopsicle.SetSortMessageText( GetSortByString(m_viewType) );
				// Each of the four sort buttons is paired with the view it should open.
				// OnSortButtonPressed reads that view back from button.Tag as a
				// RewardsViewTypeEnum.
				m_sortByPopsicle.SetFeaturedButtonDelegate(this.OnSortButtonPressed, RewardsViewTypeEnum.FeaturedRewards);
				m_sortByPopsicle.SetPartnersButtonDelegate(this.OnSortButtonPressed, RewardsViewTypeEnum.PropertyButtonView);
				m_sortByPopsicle.SetCategoriesButtonDelegate(this.OnSortButtonPressed, RewardsViewTypeEnum.CategoryView);
				m_sortByPopsicle.SetPriceButtonDelegate(this.OnSortButtonPressed, RewardsViewTypeEnum.PriceBracketsView);
				
			}, false, false, false, true);

		// At the first level, back returns to home. ChangeView replaces this override once the
		// user drills into a list.
		TopNavController.instance.SetBackButtonOverride(OnTransitionHomeFromRewards, null, Language.Get("MAIN_VIEW_BACK_BUTTON_HOME_LABEL"));

        // The first view event sends "1" as st3, while later events carry the selected partner,
        // category or bracket.
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_View),
                                                                  new Dictionary<string, string> { {"st2", m_viewType.ToString()}, {"st3", "1"} },
                                                                  null);
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.OtherLevels_RewardsView),
                                                                  new Dictionary<string, string> { { "st2","Rewards" } },
                                                                  null);
        
        // The Leanplum event is sent only when the config flag is on, and its viewType matches the
        // st2 value above.
        if( SlotsConfig.LEANPLUM_ENABLED )
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("viewType", m_viewType.ToString());
            LeanplumManager.Instance.Track(LeanplumEventId.Rewards_View, eventParams);
        }
		
        // Cleared before the fetch begins, so OnViewWillAppear can tell that data is still
        // pending.
        rewardsViewDataReady = false;
        this.StartCoroutine(coGetRewardsViewData());
	}

    /// <summary>
    /// Delegates to the named base-level method, so subclasses can still call the rewards prepare
    /// step directly.
    /// </summary>
    public override IEnumerator PrepareView()
    {
        yield return this.StartCoroutine(Base_RewardsView_PrepareView());
    }

    /// <summary>
    /// While data is still pending, calls EventManager.OnLockView(false). Once data is ready,
    /// nothing is done here.
    /// </summary>
    public override void OnViewWillAppear()
    {
        if (!rewardsViewDataReady)
        {
            EventManager.OnLockView(false);
        }
    }

    /// <summary>
    /// Nothing animates here. The real opening animation starts in coOnRewardsViewDataReady after
    /// the data arrives.
    /// </summary>
    public override IEnumerator PlayOpeningAnimation()
    {
        yield return null;
    }

	/// <summary>
	/// Called when view is about to disappear
	/// </summary>
	public override void OnViewWillDisappear()
	{
		this.StopCoroutine("AquireGPSThenFetchRewards");
		this.StopCoroutine("coGetRewardsViewData");
		// Hides any waiting alert left by the location or details requests, then animates the
		// popsicle out before the base disappear step.
		EventManager.OnHideWaitingAlert();
		m_sortByPopsicle.AnimateOut();
		base.OnViewWillDisappear();
	}

	public override IEnumerator PlayClosingAnimation()
	{
		this.StopCoroutine("Base_CardSliderView_PlayOpeningAnimation");
		yield return this.StartCoroutine(Base_CardSliderView_PlayClosingAnimation());
	}

	public override void DestroyView()
	{
		// Removes the data-ready handler in case the fetch never finished. When it does finish,
		// OnRewardsViewDataReady removes the handler itself.
		TopNavController.instance.CancelBackButtonOverride();
        WWWImageGet.ClearViewDependentImages();
        RewardsManager.GetInstance().RewardsViewDataReady -= OnRewardsViewDataReady;
		base.DestroyView();
	}

	/// <summary>
	/// The card count is the data item count plus the advertising entries for that menu type. For
	/// example, 7 partners plus 2 partner ad entries gives 9 entries, shown three per page. These
	/// counts must match the dictionaries built in SetupCardConfig, because both read the same
	/// RewardsManager lists.
	/// </summary>
	protected override void SetupLayoutConfig()
	{
		switch (m_viewType)
		{
			case RewardsViewTypeEnum.PropertyButtonView:
				List<IRewardPropertyData> propertyList = RewardsManager.GetInstance().GetPropertyList();
				// Partner cards count REWARDS_PARTNERS ad entries, while every reward list view
				// counts REWARDS_DETAIL entries, except the featured view, which counts
				// REWARDS_FEATURED.
				NumCardDataEntries = propertyList.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries (MenuCardAdvertising.MenuType.REWARDS_PARTNERS);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;
			case RewardsViewTypeEnum.PropertyRewardsListView:
				// m_selectedPartner must already be set, or reading Id here fails.
				List<IAvailableReward> localResultlist = RewardsManager.GetInstance().GetRewardsForProperty(m_selectedPartner.Id);
				NumCardDataEntries = localResultlist.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries (MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;
			case RewardsViewTypeEnum.CategoryView:
				List<RewardCategoryData> categoryList = RewardsManager.GetInstance().GetCategoryList();
				NumCardDataEntries = categoryList.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries (MenuCardAdvertising.MenuType.REWARDS_CATEGORIES);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;
			case RewardsViewTypeEnum.CategoryRewardsListView:
				List<IAvailableReward> categoryResultlist = RewardsManager.GetInstance().GetRewardsForCategory(m_selectedCategory.CategoryId);
				NumCardDataEntries = categoryResultlist.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries (MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;
			case RewardsViewTypeEnum.RewardsByCostListView:
				List<IAvailableReward> priceSlotResultlist = RewardsManager.GetInstance().GetRewardsListSortedByPrice();
				NumCardDataEntries = priceSlotResultlist.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries(MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;
			case RewardsViewTypeEnum.PriceBracketsView:
				// One card per name in the bracket enum, because the bracket grid is fixed and not
				// fetched.
				int numberOfPriceBrackets = System.Enum.GetNames(typeof(RewardsManager.RewardPriceBracketEnum)).Length;
				NumCardDataEntries = numberOfPriceBrackets + AllMenuCardAdvertising.GetNumberMenuCardAdEntries (MenuCardAdvertising.MenuType.REWARDS_PRICE);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;
			case RewardsViewTypeEnum.PriceBracketRewardsListView:
				List<IAvailableReward> priceResultlist = RewardsManager.GetInstance().GetRewardsForPriceBracket(m_selectedPriceBracket);
                // Only this view guards against a null list. When there is no list, only the ad
                // entries are counted, which matches the empty-list fallback in SetupCardConfig.
                if (priceResultlist != null) NumCardDataEntries = priceResultlist.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries(MenuCardAdvertising.MenuType.REWARDS_DETAIL);
                else NumCardDataEntries = 0 + AllMenuCardAdvertising.GetNumberMenuCardAdEntries(MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;
			case RewardsViewTypeEnum.FeaturedRewards:
				List<IAvailableReward> featuredResultlist = RewardsManager.GetInstance().GetFeaturedRewardList();
				NumCardDataEntries = featuredResultlist.Count + AllMenuCardAdvertising.GetNumberMenuCardAdEntries(MenuCardAdvertising.MenuType.REWARDS_FEATURED);
				NumRows = 1;
				NumColumnsPerPage = 3;
				ColumnWidth = 610;
				RowHeight = 810;
				break;

		}
	}

	/// <summary>
	/// For each view, picks the card prefab and press handler that become DefaultCardConfig. It
	/// then asks MenuCardAdvertising to build the per-card dictionary from the data list, with ad
	/// card configs merged in, and stores it in SpecificCardConfigs.
	/// </summary>
	protected override void SetupCardConfig()
	{
        Dictionary<int,CardConfig> listOfCardEntries = new Dictionary<int, CardConfig> ();
        // Prevents partner cards from an earlier view from being loaded again by
        // coSequentialLoadCards after a rebuild.
        cardList.Clear ();

		switch (m_viewType)
		{
			case RewardsViewTypeEnum.PropertyButtonView:
				this.DefaultCardConfig = new CardConfig( "main", "prefabs/Menus/Rewards/RewardPropertyCard", OnPartnerButtonPressed, null,false);
				List<IRewardPropertyData> propertyList = RewardsManager.GetInstance().GetPropertyList();
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig <IRewardPropertyData>(propertyList, MenuCardAdvertising.MenuType.REWARDS_PARTNERS);
				break;

			case RewardsViewTypeEnum.PropertyRewardsListView:
				this.DefaultCardConfig = new CardConfig( "main", "prefabs/Menus/Rewards/RewardPreviewCard", OnRewardSelectionButtonPressed, null, false);
				List<IAvailableReward> localresultlist = RewardsManager.GetInstance().GetRewardsForProperty(m_selectedPartner.Id);
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig <IAvailableReward>(localresultlist, MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				break;
			case RewardsViewTypeEnum.CategoryView:
				this.DefaultCardConfig = new CardConfig( "main", "prefabs/Menus/Rewards/RewardCategoryCard", this.OnCategoryButtonPressed, null, false);
				List<RewardCategoryData> categoryList = RewardsManager.GetInstance().GetCategoryList();
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig <RewardCategoryData>(categoryList, MenuCardAdvertising.MenuType.REWARDS_CATEGORIES);
				break;
			case RewardsViewTypeEnum.CategoryRewardsListView:
				this.DefaultCardConfig = new CardConfig( "main", "prefabs/Menus/Rewards/RewardPreviewCard", OnRewardSelectionButtonPressed, null, false);
				List<IAvailableReward> categoryResultlist = RewardsManager.GetInstance().GetRewardsForCategory(m_selectedCategory.CategoryId);
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig <IAvailableReward>(categoryResultlist, MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				break;
			case RewardsViewTypeEnum.RewardsByCostListView:
				this.DefaultCardConfig = new CardConfig( "main", "prefabs/Menus/Rewards/RewardPreviewCard", OnRewardSelectionButtonPressed, null, false);
				List<IAvailableReward> priceSlotResultlist = RewardsManager.GetInstance().GetRewardsListSortedByPrice();
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig <IAvailableReward>(priceSlotResultlist, MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				break;
			case RewardsViewTypeEnum.PriceBracketsView:
				this.DefaultCardConfig = new CardConfig( "main", "prefabs/Menus/Rewards/RewardPriceRangeCard", OnPriceBracketButtonPressed, null, false);
				// Bracket cards are tagged with plain ints from 0 to n-1. DecorateCard and
				// OnPriceBracketButtonPressed cast these back to the enum, so the enum's values
				// must run consecutively from zero.
				int elementCount = System.Enum.GetNames(typeof(RewardsManager.RewardPriceBracketEnum)).Length;
                List<int> priceBracketValues = new List<int>();
				for (int i = 0; i < elementCount; ++i)
				{
                    priceBracketValues.Add(i);
				}
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig <int>(priceBracketValues, MenuCardAdvertising.MenuType.REWARDS_PRICE);
				break;
			case RewardsViewTypeEnum.PriceBracketRewardsListView:
				this.DefaultCardConfig = new CardConfig( "main", "prefabs/Menus/Rewards/RewardPreviewCard", this.OnRewardSelectionButtonPressed, null, false);
				List<IAvailableReward> localPriceResultlist = RewardsManager.GetInstance().GetRewardsForPriceBracket(m_selectedPriceBracket);
                // A null bracket list becomes an empty one, so only ad cards are built, which
                // matches the count in SetupLayoutConfig.
                if (localPriceResultlist == null) localPriceResultlist = new List<IAvailableReward>();
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig <IAvailableReward>(localPriceResultlist, MenuCardAdvertising.MenuType.REWARDS_DETAIL);
				break;
			case RewardsViewTypeEnum.FeaturedRewards:
				this.DefaultCardConfig = new CardConfig("main", "prefabs/Menus/Rewards/RewardPreviewCard", OnRewardSelectionButtonPressed, null, false);
				List<IAvailableReward> featuredResult = RewardsManager.GetInstance().GetFeaturedRewardList();
				listOfCardEntries = AllMenuCardAdvertising.CreateCardConfigDictionaryWithMenuAdvertisingCardConfig<IAvailableReward>(featuredResult, MenuCardAdvertising.MenuType.REWARDS_FEATURED);
				break;
		}
		SpecificCardConfigs = listOfCardEntries;
	}	
	
	/// <summary>
	/// Ad cards get their MenuAdvertisingCardConfig from ButtonTag and initialize themselves. For
	/// every other card, ButtonTag holds the data item for the current view. Partner cards are not
	/// filled in here; they are queued in cardList for coSequentialLoadCards.
	/// </summary>
	protected override void DecorateCard(GameObject go, CardConfig mergedCardConfig)
	{
		if ( mergedCardConfig.MenuAdvertisingCardConfig )
		{
			MenuAdvertisingCardConfig menuAdvertisingCardConfig = (MenuAdvertisingCardConfig)mergedCardConfig.ButtonTag;
			MenuAdvertisingCard menuAdvertisingCard = go.GetComponent<MenuAdvertisingCard>();
			if ( menuAdvertisingCard != null )
			{
				menuAdvertisingCard.CardConfig = menuAdvertisingCardConfig;
				menuAdvertisingCard.Init();
			}
		}
		else
		{
			switch (m_viewType)
			{
				case RewardsViewTypeEnum.PropertyButtonView:
				
					// Partner cards are queued only when the tag really is a RewardPropertyData.
					// The category and reward cases below cast directly without checking.
					if (mergedCardConfig.ButtonTag is RewardPropertyData)
					{
						RewardPropertyData propData = (RewardPropertyData)mergedCardConfig.ButtonTag;
                        cardList.Add (new RewardsViewData(go, propData));
					}
					break;
				case RewardsViewTypeEnum.CategoryView:
					RewardCategoryData catData = (RewardCategoryData)mergedCardConfig.ButtonTag;
					RewardCategoryCard card = go.GetComponent<RewardCategoryCard>();
					card.Init(catData.CategoryName);
					break;
				case RewardsViewTypeEnum.PriceBracketsView:
					// ButtonTag holds a boxed int from SetupCardConfig, so it is unboxed to int
					// before the cast to the bracket enum.
					RewardsManager.RewardPriceBracketEnum priceRange = (RewardsManager.RewardPriceBracketEnum)((int)mergedCardConfig.ButtonTag);
					RewardPriceRangeCard rewardPriceCard = go.GetComponent<RewardPriceRangeCard>();
					rewardPriceCard.Init(RewardsManager.GetPriceBracketString(priceRange), RewardsManager.GetPriceRangeBracketSpriteName(priceRange));
					break;
				case RewardsViewTypeEnum.PropertyRewardsListView:
				case RewardsViewTypeEnum.CategoryRewardsListView:
				case RewardsViewTypeEnum.RewardsByCostListView:
				case RewardsViewTypeEnum.PriceBracketRewardsListView:
				case RewardsViewTypeEnum.FeaturedRewards:
					IAvailableReward reward = (IAvailableReward)mergedCardConfig.ButtonTag;
					RewardPreviewCard rewardCard = go.GetComponent<RewardPreviewCard>();
					rewardCard.SetRewardName(reward.NameShort);
					rewardCard.LoadRewardImage(reward.ImageThumbUrl);
					
					// The number formatting comes from Language. The purchase button reuses the
					// card's selection handler with the reward as its data.
					string formattedRewardCostString = Language.FormatNumberWithSperators(reward.Value);
					rewardCard.SetPurchaseButtonData(formattedRewardCostString,
					                                 OnRewardSelectionButtonPressed,
					                                 reward);
					rewardCard.SetPropertyText(reward.PropertyName);
					// The colored snipe appears only for rewards that report a banner. It is
					// hidden explicitly otherwise, so a card reused from another reward does not
					// keep an old snipe.
					if (reward.IsShowingBanner())
					{
						rewardCard.SetCardSnipeInfo(reward.GetBannerColor(), reward.GetBannerText());
						rewardCard.SetCardSnipeVisible(true);
					}
					else
					{
						rewardCard.SetCardSnipeVisible(false);
					}
					rewardCard.SetPropertyOverlayVisible(true);
					break;
			}
		}
	}
	
	/// <summary>
	/// Locks the view and shows a location alert. Once that alert is up, it asks GPSManager for
	/// coordinates. Everything after that runs in callbacks, and the coroutine itself yields only
	/// once.
	/// </summary>
	protected virtual IEnumerator coGetRewardsViewData()
	{
		EventManager.OnLockView(true);
        this.InitializationHasCompleted();

		EventManager.OnShowWaitingAlert(false, "Determining Your Location", delegate(Dialog waitingAlert)
		{
			//req latlong from GPSManager, send to RewardsManager
			GPSManager.GetInstance().GetCurrentLocation(delegate(Vector2? coords) 
            {
                // The location callback can arrive after the user has left. This check stops a
                // fetch from starting, or a handler from subscribing, for a view that is gone.
                if (ViewManager.GetInstance().GetViewController().IsSubViewCurrentlyLoaded("Rewards"))
                {
                    EventManager.OnShowWaitingAlert(true, "Loading Rewards", delegate(Dialog loadingAlert)
                    {
                        EventManager.OnUnlockView();
                        // Subscribing before FetchRewardsData means the ready event cannot be
                        // missed, even if the fetch completes at once. coords may be null, because
                        // the callback parameter is a nullable Vector2.
                        RewardsManager.GetInstance().RewardsViewDataReady += OnRewardsViewDataReady;
                        RewardsManager.GetInstance().FetchRewardsData(coords, FacebookManager.Instance.IsLoggedIn);

						// The balance refresh runs alongside the rewards fetch, and the top-nav
						// meters are reset from its result. Nothing here waits for it.
						DotNetMobileServer.GetInstance().GetBalances( delegate(DorveRo.Network.Models.Balances balances) 
			     	    {
							PlayerProgressManagerBase.GetInstance().SetBalances(balances.Credits, balances.Loyalty, balances.Experience, balances.Premium);
							TopNavController.instance.ResetMeters();
						});
                    });
                }
            });
		});
		yield return null;
	}

    /// <summary>
    /// Runs once per fetch. It records that data is ready and unsubscribes itself, so a later fetch
    /// event does not rebuild this view again.
    /// </summary>
    protected virtual void OnRewardsViewDataReady()
    {
        rewardsViewDataReady = true;

        RewardsManager.GetInstance().RewardsViewDataReady -= OnRewardsViewDataReady;
        this.StartCoroutine(coOnRewardsViewDataReady());
    }

    protected virtual IEnumerator coOnRewardsViewDataReady()
    {
        // The data can arrive after the user has left the Rewards subview. In that case the alert
        // and view lock are left alone, and no cards are built.
        if (ViewManager.GetInstance().GetViewController().IsSubViewCurrentlyLoaded("Rewards"))
        {
            EventManager.OnHideWaitingAlert();
            EventManager.OnUnlockView();

            // The base prepare step must finish before the popsicle slides in and the opening
            // animation starts. The animation is started without being awaited.
            yield return this.StartCoroutine(Base_CardSliderView_PrepareView());
            m_sortByPopsicle.AnimateIn();
            this.StartCoroutine(Base_CardSliderView_PlayOpeningAnimation());
        }
    }
    
    /// <summary>
    /// Replaces the base card loading with the one-at-a-time loader below.
    /// </summary>
    protected override void LoadCards()
    {
        this.StartCoroutine(coSequentialLoadCards());
    }
    
    /// <summary>
    /// Initializes queued partner cards one per frame at most. The first card starts at once, and
    /// each later card waits until the previous MenuCardDynamic reports prepared. If cardList is
    /// empty, as in every view other than the partner grid, the loop ends at once.
    /// </summary>
    protected IEnumerator coSequentialLoadCards()
    {
        MenuCardDynamic card = null;
        int currentCardIndex = 0;
        
        while (currentCardIndex < cardList.Count)
        {
            if (currentCardIndex == 0 || card.prepared)
            {
                GameObject go = cardList[currentCardIndex].go;
                RewardPropertyData cardConfig = cardList[currentCardIndex].config;
                
                if (go != null)
                {
                    card = go.GetComponent<MenuCardDynamic>();
                    // The card is initialized from the partner Id string. The button stays
                    // disabled unless the card reports it can be clicked.
                    card.Init(cardConfig.Id.ToString());
                    BaseButton button = go.GetComponent<BaseButton>();
                    button.SetButtonEnabled( card.IsClickable());

                    // The tag is set to the partner data so that OnPartnerButtonPressed can cast
                    // it back.
                    button.Tag = cardConfig;
                    currentCardIndex++;
                }
            }
            yield return null;
        }
    }
	
	/// <summary>
	/// Stops the sequential loader, plays the card sound, stores the pressed partner and opens its
	/// reward list. The analytics logged afterwards therefore report the new view type and the page
	/// reported after ChangeView.
	/// </summary>
	protected virtual void OnPartnerButtonPressed(BaseButton button)
	{
		this.StopCoroutine("coSequentialLoadCards");
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_spin_forward);
		
		// This must be set before ChangeView, because UpdatePopsicleSortMessage reads
		// m_selectedPartner.Id during that call.
		m_selectedPartner = (RewardPropertyData)button.Tag;
		
		m_sortByPopsicle.ButtonSelected(button);
		
		ChangeView( RewardsViewTypeEnum.PropertyRewardsListView );
		
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_View),
		                                                          new Dictionary<string, string> { {"st2", m_viewType.ToString()}, 
                                                                                                   {"st3", m_selectedPartner.Id.ToString()}, 
                                                                                                   {"v", m_pageIndicator.CurrentPage().ToString()}},
		                                                          null);

        if( SlotsConfig.LEANPLUM_ENABLED )
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("viewType", m_viewType.ToString());
            eventParams.Add("property", m_selectedPartner.Id.ToString());
            LeanplumManager.Instance.Track(LeanplumEventId.Rewards_View, eventParams);
        }
	}

	/// <summary>
	/// data is the parent view passed to SetBackButtonOverride in ChangeView. Passing true restores
	/// the page the user was on in that parent.
	/// </summary>
	protected virtual void OnMainViewBackButtonPressed(object data)
	{
		RewardsViewTypeEnum viewTypeEnum = (RewardsViewTypeEnum)data;
		
		ChangeView(viewTypeEnum, true);
	}
	
	/// <summary>
	/// Same flow as the partner handler: the category is stored before ChangeView, because the sort
	/// message and the category list read it.
	/// </summary>
	protected virtual void OnCategoryButtonPressed(BaseButton button)
	{
		m_selectedCategory = (RewardCategoryData)button.Tag;
		
		m_sortByPopsicle.ButtonSelected(button);
		
		ChangeView( RewardsViewTypeEnum.CategoryRewardsListView );
		
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_View),
		                                                          new Dictionary<string, string> { {"st2", m_viewType.ToString()}, 
                                                                                                   {"st3", m_selectedCategory.CategoryName}, 
                                                                                                   {"v", m_pageIndicator.CurrentPage().ToString()}},
		                                                          null);

        if( SlotsConfig.LEANPLUM_ENABLED )
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("viewType", m_viewType.ToString());
            eventParams.Add("category", m_selectedCategory.CategoryName);
            LeanplumManager.Instance.Track(LeanplumEventId.Rewards_View, eventParams);
        }
	}
	
	protected virtual void OnPriceBracketButtonPressed(BaseButton button)
	{
        // Unboxes the int tag set in SetupCardConfig, then casts it to the bracket enum.
        m_selectedPriceBracket = (RewardsManager.RewardPriceBracketEnum)((int)button.Tag);
		
		m_sortByPopsicle.ButtonSelected(button);
		
		ChangeView( RewardsViewTypeEnum.PriceBracketRewardsListView );
		
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_View),
		                                                          new Dictionary<string, string> { {"st2", m_viewType.ToString()}, 
                                                                                                   {"st3", m_selectedPriceBracket.ToString()}, 
                                                                                                   {"v", m_pageIndicator.CurrentPage().ToString()}},
		                                                          null);

        if( SlotsConfig.LEANPLUM_ENABLED )
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("viewType", m_viewType.ToString());
            eventParams.Add("priceBracket", m_selectedPriceBracket.ToString());
            LeanplumManager.Instance.Track(LeanplumEventId.Rewards_View, eventParams);
        }
	}

	/// <summary>
	/// Does nothing when asked for the current view. Otherwise it switches m_viewType, updates the
	/// label and back button, and reloads with input locked. Worked example: from page 2 of
	/// partners, drilling down saves lastPageSeen = 1 and moves by 0. Pressing back passes
	/// recordLastPage, so lastSeen = 1 and GoToPageDelta(1) returns to partner page 2.
	/// </summary>
	protected virtual void ChangeView( RewardsViewTypeEnum viewType, bool recordLastPage = false )
	{
		if (m_viewType != viewType)
		{
			m_sortByPopsicle.DelayedClose();
			
			m_viewType = viewType;

			// A value of 0 leaves the page where the reload puts it. The saved page is read before
			// lastPageSeen is overwritten just below, and that order is needed.
			int lastSeen = 0;
			if ( recordLastPage )
			{
				lastSeen = lastPageSeen;
			}
			lastPageSeen = m_pageIndicator.CurrentPage() - 1; // '-1' because m_pageIndicator starts at 1 - pubic CurrentPage() method is cribbed to return the appropriate index by adding one.

			UpdatePopsicleSortMessage();
			
			// Back goes home from the top-level views. From a list, it goes to the parent grid,
			// which OnMainViewBackButtonPressed receives as its data.
			RewardsViewTypeEnum previousViewType = GetPreviousViewStateEnum(m_viewType);
			
			if (previousViewType == RewardsViewTypeEnum.CloseRewardsView)
			{
				TopNavController.instance.SetBackButtonOverride(OnTransitionHomeFromRewards, null, Language.Get("MAIN_VIEW_BACK_BUTTON_HOME_LABEL"));
			}
			else
			{
				TopNavController.instance.SetBackButtonOverride(OnMainViewBackButtonPressed, 
				                                                previousViewType, 
				                                                Language.Get("MAIN_VIEW_BACK_BUTTON_BACK_LABEL"));
			}
			
			//lock inputs while while changing views
			GuiWidgetManager.GetInstance().EnableInput(false);
			// Input is re-enabled through one callback of coReloadView. The other clears the
			// initially visible card list and applies the page offset.
			this.StartCoroutine(this.coReloadView(() => GuiWidgetManager.GetInstance().EnableInput(true),
			                                      () => { 
				                                    m_initiallyVisibleCardList.Clear();
                                                    GoToPageDelta(lastSeen); // Pass in 0 to not change the lastPageSeen
                                                  }));
		}
	}

	protected virtual void OnTransitionHomeFromRewards(object data)
	{
		ViewManager.GetInstance().GetViewController().TransitionToHome();
	}

	/// <summary>
	/// For a partner list, the name comes from the first reward's PropertyName. If the partner has
	/// no rewards, the sub text stays empty.
	/// </summary>
	protected virtual void UpdatePopsicleSortMessage()
	{
			switch( m_viewType )
			{
				case RewardsViewTypeEnum.PropertyRewardsListView:
					List<IAvailableReward> providers = RewardsManager.GetInstance().GetRewardsForProperty(m_selectedPartner.Id);
					string partnerName = string.Empty;
					if ( providers.Count > 0 )
					{
						partnerName = providers[0].PropertyName;
					}
					m_sortByPopsicle.SetSortMessageText( GetSortByString(m_viewType, partnerName) );
					break;
				case RewardsViewTypeEnum.CategoryRewardsListView:
					m_sortByPopsicle.SetSortMessageText( GetSortByString(m_viewType, m_selectedCategory.CategoryName) );
					break;
				case RewardsViewTypeEnum.PriceBracketRewardsListView:
					m_sortByPopsicle.SetSortMessageText( GetSortByString(m_viewType, RewardsManager.GetPriceBracketString(m_selectedPriceBracket)) );
					break;
				default:
					m_sortByPopsicle.SetSortMessageText( GetSortByString(m_viewType, string.Empty) );
					break;
			}
	}
	
	/// <summary>
	/// button.Tag holds the target view given when the popsicle buttons were wired. After
	/// ChangeView, viewType and m_viewType are equal, so both events report the same view.
	/// </summary>
	protected virtual void OnSortButtonPressed(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_clickthru_generic2);
		
		RewardsViewTypeEnum viewType = (RewardsViewTypeEnum)button.Tag;
		
		m_sortByPopsicle.ButtonSelected(button);

		ChangeView( viewType );
		
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_View),
		                                                          new Dictionary<string, string> { {"st2", viewType.ToString()}, 
                                                                                                   {"v", m_pageIndicator.CurrentPage().ToString()}},
		                                                          null);

        if( SlotsConfig.LEANPLUM_ENABLED )
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("viewType", m_viewType.ToString());
            LeanplumManager.Instance.Track(LeanplumEventId.Rewards_View, eventParams);
        }
	}

	/// <summary>
	/// Starts a detail request only when no reward is already selected. The reward is taken from
	/// the tag inside the waiting-alert callback, and the success or failure handler continues from
	/// there.
	/// </summary>
	protected virtual void OnRewardSelectionButtonPressed(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);
		if(m_selectedReward == null)
		{
			EventManager.OnShowWaitingAlert(true, "Getting Details", delegate (Dialog waitingAlert) 
			    {
					m_selectedReward = (IAvailableReward)button.Tag;

					// Get info about the reward such as disclaimer/required items			
                    DotNetMobileServer.GetInstance().Rewards_GetDetailsForReward(m_selectedReward.Id, OnGetRewardDetailsRequestSuccess,OnGetRewardDetailsRequestFailure);
					
					// st3 is added only for views with a partner, category or bracket selection.
					// The cost and featured lists log st2 and v only.
					Dictionary<string, string> eventParams = new Dictionary<string, string> { {"st2", m_viewType.ToString()} };
					switch(m_viewType)
					{
					case RewardsViewTypeEnum.CategoryView:
					case RewardsViewTypeEnum.CategoryRewardsListView:
						eventParams.Add("st3", m_selectedCategory.CategoryName);
						break;
					case RewardsViewTypeEnum.PropertyButtonView:
					case RewardsViewTypeEnum.PropertyRewardsListView:
						eventParams.Add("st3", m_selectedPartner.Id.ToString());
						break;
					case RewardsViewTypeEnum.PriceBracketsView:
					case RewardsViewTypeEnum.PriceBracketRewardsListView:
						eventParams.Add("st3", m_selectedPriceBracket.ToString());
						break;
					}
					
					eventParams.Add("v", m_selectedReward.Id.ToString());
					
					UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_Click),
					                                                          eventParams,
					                                                          null);
					
				});
		}
	}

	/// <summary>
	/// The dialog opens only while the Rewards subview is still loaded. ClearSelectedReward is
	/// handed to the dialog, so the selection guard is lifted when the dialog is done with it.
	/// </summary>
	protected virtual void OnGetRewardDetailsRequestSuccess(IAvailableRewardDetails rewardDetails)
	{
        if( ViewManager.GetInstance().GetViewController().IsSubViewCurrentlyLoaded("Rewards") )
        {
			EventManager.OnHideWaitingAlert(delegate
			    {
                    m_selectedRewardDetails = rewardDetails;
                    // Bring up reward purchase/redeem dialog shell.
                    DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Rewards/RewardPurchaseDialogShell", delegate (Dialog dialog) 
                        {
                            RewardPurchaseDialogShell rewardPurchaseDialogShell = (dialog as RewardPurchaseDialogShell);
                            rewardPurchaseDialogShell.SetSelectedRewardDetails(m_selectedReward, m_selectedRewardDetails, ClearSelectedReward);

							UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.OtherLevels_RewardsDetailView),
							                                                          new Dictionary<string, string> { {"st2", "Rewards_Details"} },
							                                                          null);
					
                        });

				});
		}
	}

	/// <summary>
	/// Hides the alert and logs the reward's name and id. It then clears the selection so the user
	/// can press a card again to retry.
	/// </summary>
	protected virtual void OnGetRewardDetailsRequestFailure()
	{
		EventManager.OnHideWaitingAlert();
		PSLog.LogError(this, "Couldn't get the reward details for reward with named: " + m_selectedReward.Name + " with id: " + m_selectedReward.Id);
		ClearSelectedReward();
	}

	protected virtual void ClearSelectedReward()
	{
		m_selectedReward = null;
		m_selectedRewardDetails = null;
	}

	protected virtual void OnRewardPurchaseConfirmedDialogCloseButtonPressed(BaseButton button)
	{
	}
	
	/// <summary>
	/// The subview name must equal the "Rewards" string checked by IsSubViewCurrentlyLoaded in the
	/// fetch and detail callbacks.
	/// </summary>
	public override string GetDisplayName()
	{
		return Language.Get("VIEW_REWARDS_NAME");
	}
	
	public override string GetSubviewName()
	{
		return "Rewards";
	}
	
	/// <summary>
	/// Every HUD item stays visible on this view.
	/// </summary>
	override public bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return true;
	}
}
