using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Analytics;
using DorveRo.Segmentation;

public class CardSliderView : SubViewController
{
	private const float CARD_INTRO_DELAY = 0.25f; // delay before cards start animating in
	private const float CARD_POSITION_INTERVAL = 0.25f; /// time between each new card moving onscreen
	private const float CARD_CASCADE_INTERVAL = 0.125f; // time between each new card animating into position
	private const float CARD_BOUNCE_POSITION_INTERVAL = 0.25f;
	private const float CARD_BOUNCE_SHAKE_INTERVAL = 0.125f;
	private const float CARD_BOUNCE_MAGNITUDE = 20.0f;
	private const float PAGE_SLIDE_THRESHOLD = 150; // 100% of a tile is required for a paged slider, regardless of how fast you make the gesture
	private const float PAGE_SLIDE_INTERVAL = 0.5f;
	private const float PAGE_CARD_SCALE_INTERVAL = 0.5f;
	private const float PAGE_CARD_SCALE_ACTIVE = 1.0f;
	private const float PAGE_CARD_SCALE_INACTIVE = 0.9f;
	private const int MIN_NUM_CARDS_FOR_RECYCLE = 12; // Good estimate of when performance begins to hurt
	
	public enum CardTransitionInEnum
	{
		BottomToTop,
		RightToLeft
	}

	public delegate void OnSlideCallback();
	
	[SerializeField] private CardTransitionInEnum m_cardTransitionInType;
	private Vector3 m_sliderOriginalPos;
	private Vector3 m_sliderOffscreenOffset;
	private int m_sliderTickIndex;

	protected bool m_cardsActive;
	
	// subclasses should no longer be setting these directly, only BuildSlider should set them
	private int m_numCardDataEntries;
	private int m_columnWidth;
	private int m_rowHeight;
	
	private GameObject sideButtonsObject;
	private GameObject rightButtonContainer;		// GameObject that holds the right-side card slider button
	private GameObject leftButtonContainer;			// GameObject that holds the left-side card slider button

	// subclasses should no longer be setting these directly, instead use the setter methods inside BuildSlider
	private int m_numRows = 1;
	private int m_numColumnsPerPage = -1;		// NOT numColumns -- this is the number of columns on a SINGLE PAGE

	private int m_cardsPerPage = -1;			// (m_numRows * m_numColumns)
	private int m_numCardPages = -1;			// ceil(m_numCards / m_cardsPerPage)
	private Dictionary<string, GameObject> m_cachedCardPrefabDict = new Dictionary<string, GameObject>();
	private CardConfig m_defaultCardConfig;
	private Dictionary<int, CardConfig> m_specificCardConfigs = new Dictionary<int, CardConfig>();
	
	protected LinkedList<ScalingButton> m_cardList = new LinkedList<ScalingButton>();	// linked list of gameobjects
	protected int m_lowestRecycleDataIndex;
	protected int m_highestRecycleDataIndex = 11; // initial highest index for creating recycled cards, this should always be greater than MIN_NUM_CARDS_FOR_RECYCLE - 1
	protected bool m_isUsingRecycling;

	protected List<GameObject> m_initiallyVisibleCardList = new List<GameObject>();	// hold pointers to the initially visible cards for our animation only
	
	protected bool m_isCardContentFullyVisible;

	protected CardSliderPageIndicator m_pageIndicator; // the page indicator we created based on the layout data entries

	protected List<GameObject> m_activePageCards;
	protected List<GameObject> m_inactivePageCards;

	public List<GameObject> GetActivePageCards()
	{
		return m_activePageCards;
	}

	protected Vector3 activePageCardScale = new Vector3(PAGE_CARD_SCALE_ACTIVE, PAGE_CARD_SCALE_ACTIVE, 1);
	protected Vector3 inactivePageCardScale = new Vector3(PAGE_CARD_SCALE_INACTIVE, PAGE_CARD_SCALE_INACTIVE, 1);

	protected float m_slideMoveThreshold = 32.0f; // over a 1/4th of a tile
	public float m_pageDragThreshold = PAGE_SLIDE_THRESHOLD;

	protected bool atPageMinOrMax = false;
	
	// events
	public event OnSlideCallback OnSlide;

	// Inspector configurable
	public int m_sliderXOffset;
	public int m_sliderYOffset;
	public Slider m_slider;
	
	public bool m_paginateCards = false;								// default as false, do not paginate
	public int m_pageIndicatorXOffset;									// offset from a centered X, ie 0 would be center for the page indicator
	public int m_pageIndicatorYOffset; 									// offset from a centered Y, ie 0 would be center for the page indicator
	
	private void Start()
	{
		StartCoroutine(PlaceSideButtons());
	}
	
	IEnumerator PlaceSideButtons()
	{
		// Load and place the inner game card slider (left/right) arrows
		var coGetSideButtons = AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/CardSliderSideButtons");
		yield return coGetSideButtons.coroutine;
		if(coGetSideButtons.Value != null)
		{
			sideButtonsObject = InstantiateAndAnchorPrefab(coGetSideButtons.Value, NinePointAnchor.Location.UpperCenter);
			rightButtonContainer = GameObjectUtils.GetChildGameObjectByName(sideButtonsObject, "RightButtonContainer");
			leftButtonContainer = GameObjectUtils.GetChildGameObjectByName(sideButtonsObject, "LeftButtonContainer");
			
			rightButtonContainer.GetComponentInChildren<BaseButton>().ButtonPressedEvent += RightButtonPressed;
			leftButtonContainer.GetComponentInChildren<BaseButton>().ButtonPressedEvent += LeftButtonPressed;
			
			sideButtonsObject.SetActive(false);
		}
	}
	
	public void RightButtonPressed(BaseButton button)
	{
		// Paging is ignored while cards are inactive, which blocks new presses during a page move.
		if (!m_pageIndicator.AtMaxPage() && m_cardsActive)
		{
			m_cardsActive = false;
			GoToPageDelta(1);
		}
	}
	
	public void LeftButtonPressed(BaseButton button)
	{
		if (!m_pageIndicator.AtMinPage() && m_cardsActive)
		{
			m_cardsActive = false;
			GoToPageDelta(-1);
		}
	}

	/**
	 * Shows the slider buttons with a fade in
	 */
	protected void ShowSliderButtons()
	{
		// Arrows are shown only on iOS and Android.
		if (AuthenticationUtils.ClientPlatform != PlatformType.Ios
		    && AuthenticationUtils.ClientPlatform != PlatformType.Android)
		{
			return;
		}

		if(sideButtonsObject == null)
		{
			return;
		}

		sideButtonsObject.SetActive(true);
		// Starts from alpha 0 so the buttons fade in; hiding passes -1 to fade from their current
		// alpha.
		FadeSliderButtons(0.1f, 1, 0);
	}
	
	/**
	 * Hides the slider buttons with a fade out
	 */
	protected void HideSliderButtons()
	{
		FadeSliderButtons(0.1f, 0, -1);
	}
	
	
	/**
	 * Fades the card slider buttons to the requested alpha over time
	 */
	protected void FadeSliderButtons(float duration, float targetAlpha, float initialAlpha = -1)
	{
		if(sideButtonsObject == null)
		{
			return;
		}
		
		List<tk2dBaseSprite> sprites = new List<tk2dBaseSprite>();
		sprites.AddRange(leftButtonContainer.GetComponentsInChildren<tk2dBaseSprite>(true));
		sprites.AddRange(rightButtonContainer.GetComponentsInChildren<tk2dBaseSprite>(true));
		
		foreach (tk2dBaseSprite sprite in sprites)
		{
			if (initialAlpha >= 0)
			{
				tk2dSpriteUtils.AlphaTo(sprite, initialAlpha);
			}
			StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(sprite, targetAlpha, duration));
		}
	}
	
	/**
	 * Checks the bounds of the page indicator and hides/shows the appropriate buttons
	 */
	protected void CheckSliderButtonsActive()
	{
		if(m_pageIndicator == null || leftButtonContainer == null || rightButtonContainer == null)
		{
			return;
		}
		
		if(m_pageIndicator.AtMinPage())
		{
			leftButtonContainer.SetActive(false);
		}
		else
		{
			leftButtonContainer.SetActive(true);
		}
		
		if(m_pageIndicator.AtMaxPage())
		{
			rightButtonContainer.SetActive(false);
		}
		else
		{
			rightButtonContainer.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Checks if each of the entries has the same card type for recycling.
	/// </summary>
	/// <returns><c>true</c>, entries are all the same, <c>false</c> otherwise.</returns>
	private bool CheckIfCanEnableRecycling()
	{
		// Store the first entry
		string bundleName = m_defaultCardConfig.BundleName;
		// When the default config lacks a bundle or path, the first specific config supplies it
		// and every other must match both exactly.
		string assetPath = m_defaultCardConfig.AssetPath;
		
		
		// Compare with everyone else. If any do not match then return false.
		if (bundleName != null && assetPath != null)
		{
			foreach (CardConfig config in m_specificCardConfigs.Values)
			{
				if ((config.BundleName != null && bundleName != config.BundleName) || (config.AssetPath != null && assetPath != config.AssetPath))
				{
					return false;
				}
			}
		}
		else
		{
			foreach( CardConfig config in m_specificCardConfigs.Values)
			{
				if (bundleName == null)
				{
					bundleName = config.BundleName;
				}
				
				if ( assetPath == null)
				{
					assetPath = config.AssetPath;
				}
				
				if( bundleName != config.BundleName || assetPath != config.AssetPath)
				{
					return false;
				}
			}
		}
		return true;
	}
	
	protected IEnumerator Base_CardSliderView_coBuildSlider() 
	{
		EnableSlider(false);
		// clean out cards if this object has already been initialized one time		
		DestroyAllCards();
		
		SetupLayoutConfig();
		SetupCardConfig();
		
		// m_numColumnsPerPage defaults to -1, so subclasses must set it in SetupLayoutConfig or
		// cards per page comes out negative.
		m_cardsPerPage 			= m_numRows * m_numColumnsPerPage;											// get the number of cards on a single page
		// Float division before Ceil so a partial last page counts; e.g. 10 entries at 6 per page
		// gives 2 pages. A zero m_cardsPerPage (columns left at 0) would make this divide by zero.
		m_numCardPages 			= (int)Mathf.Ceil((float)m_numCardDataEntries / (float)m_cardsPerPage);	// get the number of pages, which is the # of cards divided by our # cards per page
		
		float contentHeight 		= m_numRows * m_rowHeight;
		float contentWidth;
		
		// edge case - single row
		if (m_numRows == 1)
		{
			contentWidth		= m_numCardDataEntries * m_columnWidth;	
		}
		// multiple rows
		else
		{
			// Multi-row width counts full pages of columns plus the partial last page's columns,
			// capped at one page. E.g. 10 cards, 2 rows x 3 columns: 10/6 = 1 full page (3
			// columns), remainder 4 is not below 3 so 3 more, 6 columns * width.
			contentWidth 		= (((m_numCardDataEntries / m_cardsPerPage) * m_numColumnsPerPage) + (((m_numCardDataEntries % m_cardsPerPage) < m_numColumnsPerPage) ? (m_numCardDataEntries % m_cardsPerPage) : m_numColumnsPerPage)) * m_columnWidth; // get total width of all the instances displayed with our lengths
		}
		
		Vector2 referenceResolution = CameraUtils.GetScaledResolution();
		
		if(contentWidth <= referenceResolution.x)
		{
			m_isCardContentFullyVisible = true;
			
			var sliderSize = new Vector3(contentWidth, contentHeight, 1);
			var sliderPos = new Vector3(m_sliderXOffset, m_sliderYOffset, 0);
			m_slider.SetColliderSize(sliderSize);
			m_slider.SetColliderPosition(sliderPos);
			
			// Centres the content row on screen; the anchor is the first card's centre, hence the
			// half-column shift.
			m_slider.SetUIAnchorPosition(new Vector3(-contentWidth / 2 + (m_columnWidth * 0.5f) + m_sliderXOffset, m_sliderYOffset, 0));
			m_slider.SetUIBounds(0,0,0,0);
			// Fully visible content enters from below, so the offscreen offset is one screen
			// height down.
			m_sliderOffscreenOffset = new Vector3(0, -referenceResolution.y, 0);
		}
		else
		{
			m_isCardContentFullyVisible = false;
			
			var sliderSize = new Vector3(referenceResolution.x, contentHeight, 1);
			var sliderPos = new Vector3(m_sliderXOffset, m_sliderYOffset, 0);
			m_slider.SetColliderSize(sliderSize);
			m_slider.SetColliderPosition(sliderPos);
			
			if (m_paginateCards && m_numCardPages > 1)
			{
				// when the slider can move only within a page size (N pages, only slides within one page max)
				m_slider.SetUIAnchorPosition(new Vector3(-(m_numColumnsPerPage * m_columnWidth * 0.5f) + (m_columnWidth * 0.5f) + m_sliderXOffset, m_sliderYOffset, 0));
				// Bounds let the UI slide across every page but the first, each page being one
				// page of columns wide.
				m_slider.SetUIBounds(0,0,(m_numCardPages-1) * (m_numColumnsPerPage * m_columnWidth),0);
			}
			else
			{
				// when the slider is only 1 page, but horizontally stretched with content
				m_slider.SetUIAnchorPosition(new Vector3(-referenceResolution.x / 2 + (m_columnWidth * 0.5f) + m_sliderXOffset, m_sliderYOffset, 0) );
				// Unpaged content can slide only by the amount that overflows the screen width.
				m_slider.SetUIBounds(0,0,contentWidth - referenceResolution.x,0);
			}
			
			// Content wider than the screen enters from the right, one screen width over.
			m_sliderOffscreenOffset = new Vector3(referenceResolution.x, 0, 0);
		}
		
		m_slider.ResetUIPosToStart();
		
		// The slider starts offscreen so the intro transition can move it into place.
		m_slider.transform.localPosition = m_sliderOriginalPos + m_sliderOffscreenOffset;
		
		m_sliderTickIndex = 0; // 0...Max page size
		
		int numCardsToCreate = 0;
		
		m_isUsingRecycling = false;
		
		numCardsToCreate = m_numCardDataEntries;
		
		// FOR i -> length...CREATE... AND place cards
		for (int i = 0; i < numCardsToCreate; i++)
		{
			// _____________________________________________
			// _________________ TRY TO GET CACHED CARD ____
			
			// Try to get cached object
			GameObject cardPrefab = TryGetCachedCardPrefabForIndex(i);
			
			// If the cache is empty...
			if(null == cardPrefab)
			{
				// ...asynchronously load and cache
				yield return StartCoroutine(GetCardPrefabForIndex(i, obj => {
					// The lambda captures the loop variable, which is safe here only because the
					// load is awaited before i changes.
					m_cachedCardPrefabDict.Add(GetCachedPrefabKeyForIndex(i), obj);
				}));
				
				// Attempt to retrieve from cache again now that it has arrived
				cardPrefab = TryGetCachedCardPrefabForIndex(i);
			}
				
			// ______________________________________________________________________________
			// _________________ MADE IT HERE OR FAILED. MAKE SURE WE HAVE A PREFAB __________
			if(null != cardPrefab)
			{
				// _____________________________________________
				// _________________ CREATE INSTANCE AND PLACE___
				if (m_slider.GetUITransform() != null)
				{
					GameObject card = (GameObject)Instantiate(cardPrefab);
					card.transform.parent = m_slider.GetUITransform();
					
					if (m_numRows == 1)
					{
						card.transform.localPosition = new Vector3(i * m_columnWidth, 0, 0);
					}
					else
					{
						// X is the column within the page plus a whole page width per page; Y
						// starts half a row up and steps down per row. E.g. 3 columns, 6 per page,
						// i=7: column 1 on page 1, so x = 4 * width, and row (7%6)/3 = 0.
						card.transform.localPosition = new Vector3(
							((i % m_numColumnsPerPage) * m_columnWidth) + (i/m_cardsPerPage * (m_numColumnsPerPage * m_columnWidth)),
							(m_rowHeight / 2) - ((i % m_cardsPerPage) / m_numColumnsPerPage) * m_rowHeight,
							0); // set its local position to a factor of its index
					}
					
					m_cardList.AddLast(card.GetComponent<ScalingButton>());
					SetCardConfig(i, card);
					
					// Cards whose local x lies within one screen width are the ones animated by
					// the intro transition.
					if (card.transform.localPosition.x < referenceResolution.x)
					{
						m_initiallyVisibleCardList.Add(card);
					}					
				}
				else
				{
					PSLog.LogError(this, "UI Transform has been found to be null");
					yield break;
				}
			}
			else
			{
				PSLog.LogError(this, "Can't get prefab for index: " + i);
				// Skip and move on
			}
			
			// sleep every 10th card
			if (i % 10 == 0)
			{
				yield return null;
			}
		}
		
		LoadCards();
 
		// create and place the page indicator, if our data entries indicate it should exist
		if (m_paginateCards)
		{
			Coroutine<GameObject> coGetView = AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/CardSliderPageIndicator");
			yield return coGetView.coroutine;
			if (coGetView.Value != null)
			{
				
				GameObject pageIndicatorGO = InstantiateAndAnchorPrefab(
					coGetView.Value,	
					NinePointAnchor.Location.UpperCenter,
					new Vector3(m_pageIndicatorXOffset, -contentHeight / 2 + m_pageIndicatorYOffset, 0));
				
				m_pageIndicator = pageIndicatorGO.GetComponent<CardSliderPageIndicator>();
				// Page indicator starts on page 1; pages are 1-based throughout, as the offset
				// math with CurrentPage()-1 shows.
				StartCoroutine(m_pageIndicator.Build(m_numCardPages, 1, PageIndicatorButtonPressed, 24, "prefabs/widgets/CardSliderInactiveDot"));
				ShowPageIndicator(false);
			}
			
			m_activePageCards = new List<GameObject>();
			m_inactivePageCards = new List<GameObject>();
			
			// The first page's cards start active; all later cards are shrunk to the inactive
			// scale and recorded as their resting scale.
			int i = 0;
			foreach(ScalingButton button in m_cardList)
			{
				if(i < m_cardsPerPage)
				{
					m_activePageCards.Add(button.gameObject);
				}
				else
				{
					button.SetDefaultScale(inactivePageCardScale);
					button.gameObject.transform.localScale = inactivePageCardScale;
					m_inactivePageCards.Add(button.gameObject);
				}
				i++;
			}	
		}
		
		// Cleared first because ActivateCards returns early when cards are already active.
		m_cardsActive = false;
		ActivateCards();
	}
	
	private void PageIndicatorButtonPressed(int page)
	{
		int delta = page - m_pageIndicator.CurrentPage();
		// Only a jump to an adjacent page animates; farther jumps snap into place.
		bool tween = (Math.Abs(delta) <= 1);
		
		m_cardsActive = false;
		GoToPageDelta(delta, tween);
	}
	
	// override in subclasses and make this coroutine function which loops through each card in your list
	protected virtual IEnumerator coBuildSlider() 
	{
		yield return StartCoroutine(Base_CardSliderView_coBuildSlider());
	}

	/**
	 * Callback which gets called when the user stops pushing the slider, used for sliders that paginate their cards
	 */
	private void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		atPageMinOrMax = false;

		if (m_paginateCards)
		{
			if (m_numCardPages > 1)
			{
				// A page turn needs a drag of at least m_pageDragThreshold in the matching
				// direction and a page to turn to; otherwise delta 0 snaps back to the current
				// page.
				if (!m_pageIndicator.AtMaxPage() && dragOffset.x < 0 && Mathf.Abs(dragOffset.x) >= m_pageDragThreshold)
				{
					GoToPageDelta(1);
				}
				else if (!m_pageIndicator.AtMinPage() && dragOffset.x > 0 && Mathf.Abs(dragOffset.x) >= m_pageDragThreshold)
				{
					GoToPageDelta(-1);
				}
				else
				{
					GoToPageDelta(0);
				}
			}
		}
		else
		{
			ActivateCards();

		}
	}
	
	/**
	 * Callback which happens when the slider isn't being dragged
	 */
	private void OnSliderNotDragging(Slider slider)
	{
		CheckCardTick(slider);
	}
	
	/**
	 * Callback which happens when the slider is being dragged
	 */
	private void OnSliderDragging(Slider slider, Vector2 dragOffset)
	{
		if(OnSlide != null)
		{
			OnSlide();
		}
		
		foreach(ScalingButton card in m_cardList)
		{
			if(card.gameObject.GetComponent<Parallaxer>() != null)
			{
				card.gameObject.GetComponent<Parallaxer>().DoParallax(dragOffset);
			}
		}
		
		// Small drags under m_slideMoveThreshold keep cards tappable so a slight wobble still
		// counts as a tap.
		if (dragOffset.magnitude >= m_slideMoveThreshold)
		{
			DeactivateCards();
			
			if (m_paginateCards)
			{
				if (dragOffset.x != 0 && !m_slider.AtBounds(true, false))
				{
					Vector2 referenceResolution = CameraUtils.GetScaledResolution();
					atPageMinOrMax = false;
					foreach(GameObject card in m_activePageCards)
					{
						if(card.GetComponent<ScalingButton>().CurrentState != BaseButton.ButtonStateEnum.Disabled)
						{
							// 75% inactive scale by bounds
							float scale = (1 - inactivePageCardScale.x) * (Mathf.Abs(dragOffset.x) / (referenceResolution.x / 2)) * 0.75f;
							scale = Mathf.Clamp(1 - scale, inactivePageCardScale.x, PAGE_CARD_SCALE_ACTIVE);
							card.transform.localScale = new Vector3(scale, scale, 1);
						}
					}

					// Offset is the UI x of the current page; min and max widen that window so
					// neighbouring pages' cards grow as the drag reveals them.
					float offset = -((m_pageIndicator.CurrentPage()-1) * (m_numColumnsPerPage * m_columnWidth));
					float min = (Mathf.Floor(Mathf.Abs(offset)) - (((m_numColumnsPerPage - 1) * m_columnWidth)*1.5f));
					float max = Mathf.Floor(Mathf.Abs(offset)) + (((m_numColumnsPerPage - 1) * m_columnWidth)*2.5f);
					foreach(GameObject card in m_inactivePageCards)
					{
						if(card == null)
						{
							continue;
						}
						// The +1 and Floor absorb float drift so a card exactly on the page edge
						// is still counted.
						var localPositionX = Mathf.Floor(card.transform.localPosition.x + 1);
						if(localPositionX >= min)
						{
							if (Mathf.Floor(card.transform.localPosition.x) <= max)
							{
								// 75% inactive scale by bounds
								float scale = (PAGE_CARD_SCALE_ACTIVE - inactivePageCardScale.x) * (Mathf.Abs(dragOffset.x) / (referenceResolution.x / 2)) * 0.75f;
								scale = Mathf.Clamp(inactivePageCardScale.x + scale, inactivePageCardScale.x, PAGE_CARD_SCALE_ACTIVE);

								card.transform.localScale = new Vector3(scale, scale, 1);
							}
						}
						
					}
				}
				else if (!atPageMinOrMax)
				{
					atPageMinOrMax = true;
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_CardSlide_Only, 1, 0, false, true);
				}
			}
		}
		
		if (!m_paginateCards)
		{
			CheckCardTick(slider);	
		}
	}

	/**
	 * Callback which happens when the slider moves, recycles cards if recycling is enabled
	 */
	private void OnSliderMovingHandler(Vector3 newPos, Vector3 oldPos)
	{
		if (m_isUsingRecycling)
		{
			HandleCardRecycling(newPos - oldPos);
		}
	}
	
	/**
	 * Handles the sliders movement to the next page, used by sliders that paginate their cards
	 */
	protected void GoToPageNumber(int pageNumber, bool shouldTween = true)
	{
		if(pageNumber != m_pageIndicator.CurrentPage())
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_CardSlide_Only, 1, 0, false, true);
		}
		
		// Sliding stays off until OnSliderPage finishes moving to the page and turns it back on.
		m_slider.SetSlideable(false);
		int oldPage = m_pageIndicator.CurrentPage();
		m_pageIndicator.GoToPage(pageNumber);
		OnSliderPage(oldPage, shouldTween);
	}
	
	/**
	 * Handles the sliders movement to the next page, used by sliders that paginate their cards
	 */
	protected void GoToPageDelta(int pageDelta, bool shouldTween = true)
	{
		if(pageDelta != 0)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_CardSlide_Only, 1, 0, false, true);
		}
		
		m_slider.SetSlideable(false);
		int oldPage = m_pageIndicator.CurrentPage();
		m_pageIndicator.ChangePage(pageDelta);
		OnSliderPage(oldPage,shouldTween);
	}
	
	/**
	 * Called when the slider "pages", conforms the X bounds of the slider to the expected value of the next page, used by
	 * sliders that paginate their cards
	 */
	protected void OnSliderPage(int oldPage, bool shouldTween = true)
	{	
		// Swipe analytics fire only when the page actually changed, and only for the Home and
		// Games subviews.
		if(oldPage != m_pageIndicator.CurrentPage())
		{
			var extraData = new Dictionary<string,string>();
			extraData["st2"] = m_pageIndicator.CurrentPage().ToString();

			switch (GetSubviewName())
			{
				case("Home"):
					DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_HomeInfoBarSwipe), extraData, null);
					if (SlotsConfig.LEANPLUM_ENABLED) 
					{
						DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Navigation_HomeInfoBarSwipe);
					}
					break;
				case("Games"):
					DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_GamesInfoBarSwipe), extraData, null);
					if (SlotsConfig.LEANPLUM_ENABLED) 
					{
						DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Navigation_GamesInfoBarSwipe);
					}
					break;
			}
		}
		
		Vector3 currentPos = m_slider.GetUIPos();
		Vector3 nextPage = new Vector3(-((m_pageIndicator.CurrentPage()-1) * (m_numColumnsPerPage * m_columnWidth)), currentPos.y, currentPos.z);
		// Tween time scales with pages travelled; e.g. moving one and a half page widths gives 1.5
		// times the base interval. Zero means already in place.
		float tweenMultipler = Mathf.Abs(currentPos.x - nextPage.x) / (m_numColumnsPerPage * m_columnWidth);
		
		if (tweenMultipler != 0)
		{
			m_activePageCards = null;
			m_activePageCards = new List<GameObject>();
			
			m_inactivePageCards = null;
			m_inactivePageCards = new List<GameObject>();
			foreach(ScalingButton card in m_cardList)
			{
				var localPositionX = Mathf.Floor(card.transform.localPosition.x + 1);
				// A card is on the target page if its x falls within that page's span of columns.
				if(localPositionX >= Mathf.Floor(Mathf.Abs(nextPage.x)))
				{
					if (Mathf.Floor(card.transform.localPosition.x) <= Mathf.Floor(Mathf.Abs(nextPage.x)) + ((m_numColumnsPerPage - 1) * m_columnWidth))
					{
						card.SetDefaultScale(activePageCardScale);
						m_activePageCards.Add(card.gameObject);
						
						// active
						if(shouldTween)
						{
							// Floor of the active scale 1.0 is 1, so only cards smaller than full
							// size tween up.
							if(card.transform.localScale.x < Mathf.Floor(activePageCardScale.x))
							{							
								card.transform.scaleTo(ConfigManager.Config.MasterAnimationTuner(PAGE_CARD_SCALE_INTERVAL) * tweenMultipler, Vector3.one).easeType = GoEaseType.BackInOut;
							}
							if(card.gameObject.GetComponent<Parallaxer>() != null)
							{
								card.gameObject.GetComponent<Parallaxer>().DoJiggleParallax(nextPage.x - currentPos.x, Mathf.Max(0.5f, tweenMultipler + 0.5f));
							}
						}
						else
						{
							card.transform.localScale = Vector3.one;
						}

						continue;
					}
				}
				
				// inactive
				card.SetDefaultScale(inactivePageCardScale);
				m_inactivePageCards.Add(card.gameObject);
				
				if(shouldTween)
				{
					// Floor of the inactive scale 0.9 is 0, so any card with positive scale tweens
					// down to inactive.
					if(card.transform.localScale.x > Mathf.Floor(inactivePageCardScale.x))
					{
						card.transform.scaleTo(ConfigManager.Config.MasterAnimationTuner(PAGE_CARD_SCALE_INTERVAL) * tweenMultipler, inactivePageCardScale).easeType = GoEaseType.BackInOut;
					}
					if(card.gameObject.GetComponent<Parallaxer>() != null)
					{
						card.gameObject.GetComponent<Parallaxer>().UndoParallax(ConfigManager.Config.MasterAnimationTuner(PAGE_CARD_SCALE_INTERVAL) * tweenMultipler);
					}
				}
				else
				{
					card.transform.localScale = inactivePageCardScale;
				}
			}

			if(shouldTween)
			{
				m_slider.TweenUIPositionTo(ConfigManager.Config.MasterAnimationTuner(PAGE_SLIDE_INTERVAL) * tweenMultipler, nextPage, GoEaseType.BackInOut, (tween) =>
				                           {
					ActivateCards();
					m_slider.SetSlideable(true);
					// Ends the drag state after the tween, since sliding was disabled while the
					// gesture was still held.
					m_slider.ForceEndDrag();
				});
			}
			else
			{
				m_slider.SetUIPos(nextPage);
				ActivateCards();
				m_slider.SetSlideable(true);
			}
		}
		else
		{
			ActivateCards();
			m_slider.SetSlideable(true);
			foreach(ScalingButton card in m_cardList)
			{
				if(card.gameObject.GetComponent<Parallaxer>() != null)
				{
					card.gameObject.GetComponent<Parallaxer>().UndoParallax(ConfigManager.Config.MasterAnimationTuner(PAGE_CARD_SCALE_INTERVAL) * tweenMultipler);
				}
			}
		}
	}

	/**
	 * Attempts to get the prefab for the given index
	 */
	private GameObject TryGetCachedCardPrefabForIndex(int index)
	{
		string bundleName = GetBundleNameForIndex(index);
		string assetPath = GetAssetPathForIndex(index);

		if (bundleName != null && assetPath != null)
		{
			return (TryGetCachedCardPrefab(GetCachedPrefabKeyForIndex(index)));
		}
		else
		{
			PSLog.LogError(this, "Card configuration for index["+index+"] missing bundleName["+bundleName+"] or assetPath["+assetPath+"]");
			return null;
		}
	}
	
	/**
	 * Returns the key that would store/retrieve the prefab for the given index out of the cache
	 */
	private string GetCachedPrefabKeyForIndex(int index)
	{
		string bundleName = GetBundleNameForIndex(index);
		string assetPath = GetAssetPathForIndex(index);

		if (bundleName != null && assetPath != null)
		{
			return (bundleName + ":" + assetPath);
		}
		else
		{
			PSLog.LogError(this, "Card configuration for index["+index+"] missing bundleName["+bundleName+"] or assetPath["+assetPath+"]");
			return null;
		}
	}
	
	/**
	 * Attempts to get the prefab out of the cache
	 */
	private GameObject TryGetCachedCardPrefab(string cacheKey)
	{
		if (m_cachedCardPrefabDict.ContainsKey(cacheKey))
		{
			return (m_cachedCardPrefabDict[cacheKey]);
		}
		else
		{
			return (null);
		}
	}
	
	/**
	 * Returns the bundle name for the given index, the determined bundle name takes into account the default config and
	 * the configs from the subclass.
	 */
	private string GetBundleNameForIndex(int index)
	{
		string bundleName = null;
		
		if (m_defaultCardConfig != null && m_defaultCardConfig.BundleName != null)
		{
			bundleName = m_defaultCardConfig.BundleName;
		}
		if (m_specificCardConfigs.ContainsKey(index))
		{
			CardConfig cardConfig = m_specificCardConfigs[index];
			if (cardConfig.BundleName != null)
			{
				bundleName = cardConfig.BundleName;
			}
		}
		
		return (bundleName);
	}
	
	/**
	 * Returns the assetPath for the given index, the determined assetPath takes into account the default config and
	 * the configs from the subclass.
	 */
	private string GetAssetPathForIndex(int index)
	{
		string assetPath = null;
		
		if (m_defaultCardConfig != null && m_defaultCardConfig.AssetPath != null)
		{
			assetPath = m_defaultCardConfig.AssetPath;
		}
		if (m_specificCardConfigs.ContainsKey(index))
		{
			CardConfig cardConfig = m_specificCardConfigs[index];
			if (cardConfig.AssetPath != null)
			{
				assetPath = cardConfig.AssetPath;
			}
		}
		
		return (assetPath);
	}
	
	/**
	 * Sets the card's onclick and layout for the given card, determines the proper onclick and layout from the subclass
	 * card configs.
	 */
	void SetCardConfig(int dataIndex, GameObject card) // called when the card is about to be fully lain and put on screen
	{
		CardConfig mergedCardConfig = GetMergedCardConfigForIndex(dataIndex);
		SetCardAction(card, mergedCardConfig);
		DecorateCard(card, mergedCardConfig);
	}
	
	/**
	 * Returns the set of card config data, merged, for the given index, the priority between the default and the subclass configs
	 * will show subclass config data first.
	 */
	CardConfig GetMergedCardConfigForIndex(int configIndex)
	{
		string bundleName = null;
		string assetPath = null;
		BaseButton.ButtonHandlerDelegate buttonCallback = null;
		object buttonTag = null;
		bool advertising = false;
		
		
		if (m_defaultCardConfig != null)
		{
			if (m_defaultCardConfig.BundleName != null)
			{
				bundleName = m_defaultCardConfig.BundleName;
			}
			if (m_defaultCardConfig.AssetPath != null)
			{
				assetPath = m_defaultCardConfig.AssetPath;
			}
			if (m_defaultCardConfig.ButtonCallback != null)
			{
				buttonCallback = m_defaultCardConfig.ButtonCallback;
			}
			if (m_defaultCardConfig.ButtonTag != null)
			{
				buttonTag = m_defaultCardConfig.ButtonTag;
			}
		}
		if (m_specificCardConfigs.ContainsKey(configIndex))
		{
			CardConfig cardConfig = m_specificCardConfigs[configIndex];
			// A specific config overrides the default's bundle and path only where it sets them.
			if (cardConfig.BundleName != null)
			{
				bundleName = cardConfig.BundleName;
			}
			if (cardConfig.AssetPath != null)
			{
				assetPath = cardConfig.AssetPath;
			}
			if (cardConfig.ButtonCallback != null)
			{
				buttonCallback = cardConfig.ButtonCallback;
			}
			if (cardConfig.ButtonTag != null)
			{
				buttonTag = cardConfig.ButtonTag;
			}
			
			// Advertising comes only from a specific config and is false otherwise.
			advertising = cardConfig.MenuAdvertisingCardConfig;
		}
		
		return (new CardConfig(bundleName, assetPath, buttonCallback, buttonTag, advertising));
	}
	
	/**
	 * Sets the onclick for a card
	 */
	void SetCardAction(GameObject go, CardConfig mergedCardConfig)
	{
		// don't set actions for VIP card
		if (mergedCardConfig.MenuAdvertisingCardConfig)
		{
			return;
		}
		
		ScalingButton button = go.GetComponent<ScalingButton>();
		if (button != null)
		{
			// Handlers are cleared first so a recycled or rebuilt card never keeps a previous
			// card's callback.
			button.ClearButtonPressedEvent();
			if (mergedCardConfig.ButtonCallback != null)
			{
				button.ButtonPressedEvent += mergedCardConfig.ButtonCallback;
			}
			button.Tag = mergedCardConfig.ButtonTag;
		}
	}
	
	/**
	 * Handles the recycling of cards, if enabled
	 */
	void HandleCardRecycling(Vector3 movement)
	{
		ScalingButton tempCard = null;

		// Recycling only ever lays cards in a single row (y is reset to 0) and keeps
		// m_lowestRecycleDataIndex and m_highestRecycleDataIndex moving together as a window over
		// the data.
		if(movement.x > 0) // right to left
		{
			// if off-screen, recycle by moving back on-screen, on right side
			while (Camera.main.WorldToScreenPoint(m_cardList.Last.Value.transform.position).x >= Screen.width * 2)
			{
				tempCard = m_cardList.Last.Value;
				m_cardList.RemoveLast();
				m_highestRecycleDataIndex--;
				m_lowestRecycleDataIndex--;
				tempCard.gameObject.transform.localPosition = new Vector3(m_cardList.First.Value.gameObject.transform.localPosition.x - m_columnWidth, 0, 0);
				m_cardList.AddFirst(tempCard);
				
				if(m_lowestRecycleDataIndex >= 0)
				{
					// Set the config
					tempCard.gameObject.SetActive(true);
					SetCardConfig(m_lowestRecycleDataIndex, tempCard.gameObject);
				}
				else
				{
					tempCard.gameObject.SetActive(false);
				}
			}
		}
		else if(movement.x < 0) // left to right
		{
			// if off-screen, recycle by moving back on-screen, on left side
			while (Camera.main.WorldToScreenPoint(m_cardList.First.Value.transform.position).x <= -Screen.width)
			{
				tempCard = m_cardList.First.Value;
				m_cardList.RemoveFirst();
				m_highestRecycleDataIndex++;
				m_lowestRecycleDataIndex++;
				tempCard.gameObject.transform.localPosition = new Vector3(m_cardList.Last.Value.gameObject.transform.localPosition.x + m_columnWidth, 0, 0);
				m_cardList.AddLast(tempCard);
				
				if(m_highestRecycleDataIndex < m_numCardDataEntries)
				{
					// Set the config
					tempCard.gameObject.SetActive(true);
					SetCardConfig(m_highestRecycleDataIndex, tempCard.gameObject);
				}
				else
				{
					tempCard.gameObject.SetActive(false);
				}
			}
		}
	}
	
	
	// _________________________________
	// __________ ACCESSORS __________
	/// <summary>
	/// Used by subclasses to set num card data entries.
	/// </summary>
	protected int NumCardDataEntries
	{
		get
		{
			return m_numCardDataEntries;
		}
		set
		{
			m_numCardDataEntries = value;
		}
	}
	
	/// <summary>
	/// Used by subclasses to set num rows.
	/// 
	/// SETONLY in subclasses -> write only to 'this'. 
	/// </summary>
	protected int NumRows
	{
		set
		{
			m_numRows = value;
		}
	}
	
	/// <summary>
	/// Used by subclasses to set num columns per page left-right.
	/// 
	/// SETONLY in subclasses -> write only to 'this'. 
	/// </summary>
	protected int NumColumnsPerPage
	{
		set
		{
			m_numColumnsPerPage = value;
		}
	}
	
	/// <summary>
	/// Used by subclasses to set column width of card.
	/// 
	/// SETONLY in subclasses -> write only to 'this'.
	/// </summary>
	protected int ColumnWidth
	{
		set
		{
			m_columnWidth = value;
		}
	}
	
	/// <summary>
	/// Used by subclasses to set row width of card.
	/// 
	/// SETONLY in subclasses -> write only to 'this'.
	/// </summary>
	protected int RowHeight
	{
		set
		{
			m_rowHeight = value;
		}
	}
	
	
	/// <summary>
	/// Used by subclasses to set cards per page.
	/// 
	/// SETONLY in subclasses -> write only to 'this'.
	/// </summary>
	protected int CardsPerPage
	{
		set
		{
			m_cardsPerPage = value;
		}
	}
	
	/// <summary>
	/// Used by subclasses to set num card pages.
	/// 
	/// SETONLY in subclasses -> write only to 'this'.
	/// </summary>
	protected int NumCardsPages
	{
		set
		{
			m_numCardPages = value;
		}
	}
	
	/// <summary>
	/// Used by subclasses to set default card config
	/// 
	/// SETONLY in subclasses -> write only to 'this'.
	/// </summary>
	protected CardConfig DefaultCardConfig
	{
		set
		{
			m_defaultCardConfig = value;
		}
	}
	
	/// <summary>
	/// Used by subclasses to access dictionary. to add elements in subclasses. 
	/// 
	/// READWRITE, subclasses can SETGET these.
	/// </summary>
	protected Dictionary<int, CardConfig> SpecificCardConfigs
	{
		get
		{
			return m_specificCardConfigs;
		}
		set
		{
			m_specificCardConfigs = value;
		}
	}
	
	
	/// <summary>
	/// enables/disables slider based on the enable state
	/// </summary>
	/// <param name="enable">If set to <c>true</c> the slider is made slideable where possible, otherwise it is disabled.</param>
	protected void EnableSlider(bool enable)
	{
		if(m_slider == null)
		{
			return;
		}
		
		if(enable) // handle enable request
		{
			// only set the slider slideable if it can be slided based on criteria about card content being fully visible or not
			// and being able to slide if not fully visible
			m_slider.SetSlideable(!m_isCardContentFullyVisible || m_slider.CanSlideIfFullyVisible());
		}
		else // handle disable request
		{
			// always disable slider in this circumstance
			m_slider.SetSlideable(false);
		}
	}
	
	
	/// <summary>
	/// Destroys all cards when view is closing
	/// </summary>
	protected void DestroyAllCards()
	{
		foreach (ScalingButton card in m_cardList)
		{
			if(card == null || card.gameObject == null)
			{
				continue;
			}
			Destroy(card.gameObject);
		}
		
		m_cardList.Clear();
		m_initiallyVisibleCardList.Clear();
	}
	
	/// <summary>
	/// Destroys any hidden cards
	/// </summary>
	protected void DestroyHiddenCards()
	{
		if(m_cardList.Count > 0)
		{
			bool isVisible = true;
			bool AreRestOCardsNull = false;

			// Walks from the front; once a visible card has been seen and a hidden one follows,
			// every card after is destroyed too. Destroyed entries are nulled and then removed
			// together.
			for(LinkedListNode<ScalingButton> cardNode = m_cardList.First; cardNode != null; cardNode = cardNode.Next)
			{
				if(AreRestOCardsNull == false && cardNode.Value.gameObject.activeInHierarchy == true && GameObjectUtils.IsVisible(cardNode.Value.gameObject) == true)
				{
					isVisible = false;
				}
				else
				{
					Destroy(cardNode.Value.gameObject);
					cardNode.Value = null;

					if(isVisible == false)
					{
						AreRestOCardsNull = true;
					}
					
					isVisible = true;
				}
			}
			
			m_cardList.RemoveAll(card => card == null);	
		}
	}
	
	/// <summary>
	/// Reload an already prepared view
	/// </summary>
	protected IEnumerator coReloadView(Action completionCallback = null, Action postBuildSliderCallback = null)
	{
		// transition out existing cards
		yield return StartCoroutine(coTransitionCardsOut());
		
		// Build the slider
		yield return StartCoroutine(coBuildSlider());
		if (null != postBuildSliderCallback)
		{
			postBuildSliderCallback();
		}
		
		// animate in cards based on available options
		yield return StartCoroutine(coTransitionCardsIn());
		
		// Completion
		if (completionCallback != null)
		{
			completionCallback();
		}
	}
	
	
	/// <summary>
	/// Sets up the lengths for the cards and slider
	/// NOTE: Subclasses should use the respective setters to set these:
	/// NumCardDataEntries, NumRows, NumColumns, ColumnWidth, RowHeight
	/// </summary>
	protected virtual void SetupLayoutConfig()
	{
		m_numCardDataEntries = 0;
		m_numRows = 1;									// set to one row
		m_numColumnsPerPage = -1; 						// set the number of columns
		m_columnWidth = 0; 								// width of a column
		m_rowHeight = 0; 								// height of a row
		m_cardsPerPage = -1; 							// calculate number of cards visible on a page, so we can render for slider and paging
	}
	
	
	/// <summary>
	/// Sets the card config for subclasses
	/// NOTE: Subclasses should use the respective methods to set this: DefaultCardConfig, AddSpecificCardConfig
	/// </summary>
	protected virtual void SetupCardConfig()
	{
		PSLog.LogError(this, "SetupCardConfig must be overwritten by subclasses of CardSliderView so it knows what cards to make");
	}
	
	/// <summary>
	/// Gets the card prefab asynchronously based on the index from the subclass configuration
	/// </summary>
	protected virtual IEnumerator GetCardPrefabForIndex(int index, AssetBundleManager.AssetLoadedCallback<GameObject> callback)
	{
		string bundleName = GetBundleNameForIndex(index);
		string assetPath = GetAssetPathForIndex(index);
		
		if (bundleName != null && assetPath != null)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, assetPath, callback);
		}
		else
		{
			PSLog.LogError(this, "Card configuration for index["+index+"] missing bundleName["+bundleName+"] or assetPath["+assetPath+"]");
			callback(null);
		}
	}
	
	/// <summary>
	/// Empty pure virtual function which provides for a hook into sub-classes who have expensive card decoration (a little bit of juice so to speak)
	/// </summary>
	protected virtual void DecorateCard(GameObject go, CardConfig mergedCardConfig)
	{
	}
	
	/// <summary>
	/// Overrideable stub function, by default nothing happens in this method, this gives sub-classes the ability to be notified that the cards have been loaded
	/// </summary>
	protected virtual void LoadCards()
	{
		// empty overridable function, sub-classes may use to get a chance to access when cards finish loading (usually more card data has arrived)
	}
	
	
	/// <summary>
	/// Allows cards to be tapped on and to display their tap state
	/// </summary>
	protected virtual void ActivateCards()
	{
		// Guard makes repeated calls cheap; callers clear m_cardsActive first to force a refresh.
		if(m_cardsActive)
		{
			return;
		}
		
		m_cardsActive = true;
		if (!m_paginateCards)
		{
			foreach (ScalingButton btn in m_cardList)
			{
				btn.IsAcceptingInput = true;
			}
		}
		else
		{
			foreach (GameObject image in m_activePageCards)
			{	                        	
				if(image != null)
				{
					image.GetComponent<ScalingButton>().IsAcceptingInput = true;
					// In paged mode, colliders are toggled as well, so cards on other pages cannot
					// catch taps.
					image.GetComponent<BoxCollider>().enabled = true;
				}
			}
			
			foreach (GameObject image in m_inactivePageCards)
			{
				if(image != null)
				{
					image.GetComponent<ScalingButton>().IsAcceptingInput = false;
					image.GetComponent<BoxCollider>().enabled = false;
				}
			}
		}
		
		CheckSliderButtonsActive();
	}
	
	/// <summary>
	/// Prevents cards from being tapped on and from displaying tap state
	/// </summary>
	protected virtual void DeactivateCards()
	{
		if(!m_cardsActive)
		{
			return;
		}

		m_cardsActive = false;
		
		foreach (ScalingButton btn in m_cardList)
		{
			btn.ChangeState(BaseButton.ButtonStateEnum.Disabled);
			btn.IsAcceptingInput = false;
		}
	}
	
	/// <summary>
	/// Hides or shows the page indicator, if it exists
	/// </summary>
	/// <param name="show">If set to <c>true</c> show.</param>
	protected virtual void ShowPageIndicator(bool show)
	{
		if(m_pageIndicator != null)
		{
			m_pageIndicator.gameObject.SetActive(show);
		}
	}
	
	/// <summary>
	/// Updates the slider tick index from the slider's current position
	/// </summary>
	protected void CheckCardTick(Slider slider)
	{
		atPageMinOrMax = false;
		
		// Tick index is the number of column widths the UI has moved, floored, so it goes negative
		// as the row slides left.
		int testIndex = Mathf.FloorToInt(slider.GetUITransform().localPosition.x / m_columnWidth);
		if(m_sliderTickIndex != testIndex)
		{
			m_sliderTickIndex = testIndex;
		}
	}
	
	
	/// <summary>
	/// Put cards onto the screen
	/// 1) slider is animated in vertically
	/// 2) then cards animate in one by one
	/// </summary>
	protected virtual IEnumerator coTransitionCardsIn()
	{
		// Unity's overloaded equality makes this true once the object is destroyed, so a
		// transition started on a dead view stops.
		if (this == null)
		{
			yield break;
		}
		EnableSlider(false);
		DeactivateCards();
		
		// Bottom-to-top is used only when all content fits; wider content always slides in from
		// the right.
		if (m_isCardContentFullyVisible && m_cardTransitionInType == CardTransitionInEnum.BottomToTop)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_card_slide_enter_bottom, 0.5f, 0, false, true);
			m_slider.transform.localPosition = m_sliderOriginalPos + m_sliderOffscreenOffset;
		
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_clickping_05, 0.5f, ConfigManager.Config.MasterAnimationTuner(CARD_INTRO_DELAY), false, true);
			AbstractGoTween tween = GoTweenEffects.BounceTransform(
				m_slider.transform,
				m_sliderOriginalPos,
				new Vector3(0, CARD_BOUNCE_MAGNITUDE, 0),
				ConfigManager.Config.MasterAnimationTuner(CARD_BOUNCE_POSITION_INTERVAL),
				ConfigManager.Config.MasterAnimationTuner(CARD_BOUNCE_SHAKE_INTERVAL), GoEaseType.Lerp, GoEaseType.BackOut);

			// jump the cards in vertically Y up with a bounce
			yield return StartCoroutine(tween.waitForCompletion());
		}
		else if (!m_isCardContentFullyVisible || m_cardTransitionInType == CardTransitionInEnum.RightToLeft)
		{
			// to the right of the initial visible cards is an offset
			Vector2 referenceResolution = CameraUtils.GetScaledResolution();
			Vector3 offScreenOffset = new Vector3(referenceResolution.x, 0, 0);
			
			// now move all of the initially visible cards that were filtered before
			for (int i = 0; i < m_initiallyVisibleCardList.Count; i++)
			{
				// havent finished loading yet
				if (m_initiallyVisibleCardList[i] == null || m_initiallyVisibleCardList[i].transform == null)
				{
					continue;
				}
				
				// Cards move a screen to the right first, then bounce back to their places one at
				// a time.
				m_initiallyVisibleCardList[i].transform.localPosition += offScreenOffset;
			}
			
			if ((null != m_slider) && (null != m_slider.transform))
			{
				m_slider.transform.localPosition = m_sliderOriginalPos;
			}
			
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_CardSlide_Only, 1, 0, false, true);
			for (int i = 0; i < m_initiallyVisibleCardList.Count; i++)
			{
				// havent finished loading yet
				if (m_initiallyVisibleCardList[i] == null || m_initiallyVisibleCardList[i].transform == null)
				{
					continue;
				}
				
				AbstractGoTween tween = GoTweenEffects.BounceTransform(
					m_initiallyVisibleCardList[i].transform,
					m_initiallyVisibleCardList[i].transform.localPosition - offScreenOffset,
					new Vector3(-CARD_BOUNCE_MAGNITUDE, 0, 0),
					ConfigManager.Config.MasterAnimationTuner(CARD_BOUNCE_POSITION_INTERVAL),
					ConfigManager.Config.MasterAnimationTuner(CARD_BOUNCE_SHAKE_INTERVAL), GoEaseType.ElasticOut, GoEaseType.BackOut);
				
				// if last card, dont animate forward, otherwise do since we are just taping each card when initial cards onscreen become visible
				if (i == (m_initiallyVisibleCardList.Count - 1))
				{
					yield return StartCoroutine(tween.waitForCompletion());
				}
				else
				{
					yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(CARD_CASCADE_INTERVAL));
				}
			}
		}
		
		ActivateCards();
		
		ShowPageIndicator(true);
		
		EnableSlider(true);
		ShowSliderButtons();
		
		EventManager.OnCardSlideInComplete();
	}
	
	/// <summary>
	/// Moves all cards off-screen, then destroys them.
	/// </summary>
	protected IEnumerator Base_CardSliderView_coTransitionCardsOut()
	{
		EnableSlider(false);
		ShowPageIndicator(false);
		DeactivateCards();
		// Hidden cards are destroyed before the tween so only visible ones animate out.
		DestroyHiddenCards();
		HideSliderButtons();
		
		Vector2 referenceResolution = CameraUtils.GetScaledResolution();
		
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.Garvetra_CardSlide, .01f, 0, false, true);
		
		// Moves each card a screen plus half a column left, scaled by 1.15 below, so it clears the
		// edge fully.
		Vector3 offScreenOffset = new Vector3(-(referenceResolution.x + m_columnWidth / 2), 0, 0);
		
		GoTween tween = null;
		
		// Cards: Filter out which go off the screen...
		if (m_cardList != null && m_cardList.Count > 0)
		{
			LinkedListNode<ScalingButton> cardNode = m_cardList.First;
			while (cardNode != null)
			{
				ScalingButton card = cardNode.Value;
				if (card != null)
				{
					// Tween 'right to left'....
					tween = card.gameObject.transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(CARD_POSITION_INTERVAL), card.transform.localPosition + offScreenOffset * 1.15f);
					tween.easeType = GoEaseType.BackIn;
					
					// _if the card is the last card, wait for the animation in the coroutine before moving on
					if (card == m_cardList.Last.Value)
					{
						yield return StartCoroutine(tween.waitForCompletion());
					}
					// _if the card isnt the last card in the filtered list, tween in the next one without waiting for it to finish so the animations overlap
					else
					{
						yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(CARD_CASCADE_INTERVAL));
					}
				}
				
				cardNode = cardNode.Next;
			}
		}
		
		// don't pool here, just destroy
		DestroyAllCards();
	}
	
	/// <summary>
	/// Empty virtual method, sub-classes can override this to move their cards off-screen using their own transitions/animations
	/// </summary>
	protected virtual IEnumerator coTransitionCardsOut()
	{
		yield return StartCoroutine(Base_CardSliderView_coTransitionCardsOut());
	}
	
	
	/// <summary>
	/// Prepare this instance.
	/// </summary>
	public IEnumerator Base_CardSliderView_PrepareView() 
	{
		m_slider.transform.parent = viewAnchors.middleCenter.transform;

		// store the original starting position of the slider
		m_sliderOriginalPos = Vector3.zero;

		// hookup slider events
		m_slider.notDraggingEvent += OnSliderNotDragging;
		m_slider.draggingEvent += OnSliderDragging;
		m_slider.endDragEvent += OnSliderEndDrag;
		
		// recycle cards out if necessary
		m_slider.OnSliderMovingEvent += OnSliderMovingHandler;
		
		// build the slider
		yield return StartCoroutine(coBuildSlider());

		InitializationHasCompleted();
	}
	
	public override IEnumerator PrepareView()
	{
		yield return StartCoroutine(Base_CardSliderView_PrepareView());
	}

	public IEnumerator Base_CardSliderView_PlayOpeningAnimation()
	{
		// Waits the intro delay before cards enter, scaled by the animation tuner.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(CARD_INTRO_DELAY));
		yield return StartCoroutine(coTransitionCardsIn());
		
		yield return StartCoroutine(Base_SubViewController_PlayOpeningAnimation());
	}
	
	public override IEnumerator PlayOpeningAnimation()
	{
		yield return StartCoroutine(Base_CardSliderView_PlayOpeningAnimation());
	}

	public override void OnViewWillDisappear()
	{
		EnableSlider(false);
		DeactivateCards();
		base.OnViewWillDisappear();
	}
	
	public IEnumerator Base_CardSliderView_PlayClosingAnimation()
	{
		yield return StartCoroutine(coTransitionCardsOut());
		
		if(m_slider != null && m_slider.gameObject != null)
		{
			// The slider is destroyed after the close transition, so this view cannot be shown
			// again without building a new slider.
			Destroy(m_slider.gameObject);
		}
	}
	
	public override IEnumerator PlayClosingAnimation()
	{
		yield return StartCoroutine(Base_CardSliderView_PlayClosingAnimation());
	}
}
