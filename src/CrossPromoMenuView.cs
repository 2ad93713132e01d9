/*
 * Shows the cross-promotion game cards in a one-row card slider and reacts to presses on them.
 * SetupCardConfig turns each cross-promo config that is neither null nor Hidden into a card slot
 * keyed by its display order. DecorateCard then collects each created card with its config into
 * cardList, and LoadCards initialises those cards one at a time in a coroutine. A press on a
 * launchable card opens a dialog and remembers the card. That remembered card makes the closing
 * animation flip it and makes the card transition destroy all cards instead of using the base
 * behaviour.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.LiteConfig;

public class CrossPromoMenuView : CardSliderView
{
	/// <summary>
	/// Base length in seconds of the flip tween; it is passed through MasterAnimationTuner before
	/// use.
	/// </summary>
	private const float LAUNCH_CARD_TRANSITION_INTERVAL = 0.75f;
	private List<CrossPromoViewData> cardList = new List<CrossPromoViewData>();
	private GameObject launchCard;
	/// <summary>
	/// Each slide runs every stored handler once and then empties the list.
	/// </summary>
	private List<Action> _hideTooltipHandlers = new List<Action>(); // List to hold hide tooltip event handlers
	/// <summary>
	/// Page index that the loading order in coSequentialLoadCards is centred on.
	/// </summary>
	private int currentPageIndex;

	public override List<string> GetBundleDependencies()
	{
		List<string> newList = base.GetBundleDependencies();
		// The default card config, the dialog and the card-spin sound all load from the "main"
		// bundle.
		newList.AddRange(new List<string>{"main"});
		return newList;
	}

	private IEnumerator coFlipCard(GameObject launchCard)
	{
		// Waits one frame before moving the card.
		yield return null;
		Transform launchCardTransform = launchCard.transform;
		// Fixes the depth first, because the position target below reads z back from the transform
		// and so keeps this value during the tween.
		launchCardTransform.position = new Vector3(launchCardTransform.position.x, launchCardTransform.position.y, 76);
		
		Vector2 scaledResolution = CameraUtils.GetScaledResolution();

		// Absolute target (false): the horizontal centre of the scaled screen, with y and z
		// unchanged.
		var positionProperty = new PositionTweenProperty( 
			new Vector3(scaledResolution.x / 2, launchCardTransform.position.y, launchCardTransform.position.z),
			false
		);
		
		// Relative rotation (true) whose direction depends on the card's side, e.g. a card at
		// x=300 on a 1280-wide scaled screen (centre 640) turns -180, and one right of centre
		// turns +180.
		var rotationProperty = new RotationTweenProperty(
			new Vector3(launchCardTransform.rotation.x, launchCardTransform.position.x < scaledResolution.x / 2 ? -180 : 180, launchCardTransform.rotation.z),
			true
		);

		var scaleProperty = new ScaleTweenProperty(
			new Vector3(4.5f, 2.5f, launchCardTransform.localScale.z),
			false
		);
		
		var config = new GoTweenConfig();
		config.addTweenProperty(positionProperty);
		config.addTweenProperty(rotationProperty);
		config.addTweenProperty(scaleProperty);
		Go.addTween(new GoTween(launchCardTransform, ConfigManager.Config.MasterAnimationTuner(LAUNCH_CARD_TRANSITION_INTERVAL), config) {easeType = GoEaseType.SineIn});

		// Waits the tuned 0.525 s, which is shorter than the 0.75 s tween, so the card faces are
		// hidden while the flip is still running.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(0.525f));

		launchCard.GetComponent<CrossPromoMenuCard>().HideAllButBackface();
	}
	
	public override void OnViewWillAppear()
	{
		PlayerPrefs.SetInt("MLMLobbySeen", 1);
		// Writes the flag to disk at once rather than waiting for the application to quit.
		PlayerPrefs.Save();
		StartCoroutine(TimedBonusManager.GetInstance().BuildTimedBonusHUDItems());
		PromoManager.GetInstance().bottomBannerController.CreateBanner();
		PopupMenuManager.GetInstance().ShowPopupMenu();
		MetaControllers.GetInstance().ProgressiveController.SetupControllerForMenu();
		MetaControllers.GetInstance().ProgressiveController.updateProgressiveData();
		base.OnViewWillAppear();
		// Unsubscribed again in OnViewWillDisappear, so the cards are only refreshed while the
		// view is shown.
		EventManager.AssetBundleCacheClean += RefreshGameCards;
		// Analytics
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
			ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MoreGames_View),
			new Dictionary<string, string>() 
			{
				{ "st1", "More Games" }
			},
			null);
		// Started by name because StopCoroutine(string) in OnViewWillDisappear can only stop
		// coroutines that were started by name.
		StartCoroutine("coMoveToPrevious");
	}

	public IEnumerator coMoveToPrevious()
	{
		// Waits one frame, then ends.
		yield return null;
	}
	
	public override void OnViewWillDisappear()
	{
		// Analytics
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
			ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MoreGames_Close),
			new Dictionary<string, string>() 
			{
				{ "st1", "More Games" }
			},
			null);
		EventManager.AssetBundleCacheClean -= RefreshGameCards;
		StopCoroutine("coMoveToPrevious");
		base.OnViewWillDisappear();
	}
	
	protected override void SetupLayoutConfig()
	{
		// Provisional count; SetupCardConfig replaces it with the number of visible configs.
		NumCardDataEntries = 9;
		NumRows = 1;
		NumColumnsPerPage = 3;
		ColumnWidth = 610;
		RowHeight = 810;
	}
	
	protected override void SetupCardConfig()
	{
		OnSlide += CloseOpenToolTips;
		DefaultCardConfig = new CardConfig("main", null, null, null);
		var specificCardConfigs = new Dictionary<int, CardConfig>();

		foreach (CrossPromoCardConfig config in CrossPromoCardConfigs)
		{
			if(config == null || config.Availability == Availability.Hidden)
				continue;
			// Keyed by DisplayOrder, so a duplicate order makes Dictionary.Add throw. The config
			// is passed as the button tag, which DecorateCard reads back.
			specificCardConfigs.Add(config.DisplayOrder, new CardConfig(null, "prefabs/Menus/CrossPromo/CrossPromoMenuCard", new BaseButton.ButtonHandlerDelegate(CardPressed), config));
		}
		// Emptied so that DecorateCard refills it for the current set of configs.
		cardList.Clear();
		SpecificCardConfigs = specificCardConfigs;
		NumCardDataEntries = specificCardConfigs.Count;
	}

	private IEnumerable<CrossPromoCardConfig> CrossPromoCardConfigs
	{
		get
		{
			// Re-reads the data model each time the property is enumerated.
			foreach (var config in LiteConfigAdapter.Instance.DataModel.CrossPromoCards())
				yield return config;
		}
	}

	// Set up cards - load card according to configuration
	protected override void DecorateCard(GameObject go, CardConfig mergedCardConfig)
	{
		// The cast relies on the tag set in SetupCardConfig; a slot built from the default config
		// gives null here, which coSequentialLoadCards then logs as an error.
		var config = (CrossPromoCardConfig)mergedCardConfig.ButtonTag;
		cardList.Add(new CrossPromoViewData(go, config));
	}
	
	protected override void LoadCards()
	{
		StartCoroutine(coSequentialLoadCards());
	}

	protected IEnumerator coSequentialLoadCards()
	{
		// Holds off loading while PreviousGameID is still set.
		while (GameManager.GetInstance().PreviousGameID != null)
			yield return null;

		// Loading starts one page before the current one. For example, with currentPageIndex 3 the
		// page index is 2, so cards 6–14 load first, then 0–5, then 15 onward; with index 0 or 1,
		// cards 0–8 load first.
		var tempPageIndex = currentPageIndex - 1;

		if (tempPageIndex < 0) 
		{
			tempPageIndex = 0;
		}

		var listBeforeCurrentPage = cardList.Take(tempPageIndex * 3);
		var listCurrentPage = cardList.Skip(tempPageIndex * 3).Take(9);
		var listAfterCurrentPage = cardList.Skip(tempPageIndex * 3 + 9);

		var sortedCardList = listCurrentPage.Concat(listBeforeCurrentPage).Concat(listAfterCurrentPage).ToList();
		int currentCardIndex = 0;
		CrossPromoMenuCard gameCard = null; 

		while (currentCardIndex < sortedCardList.Count)
		{
			// The first card is initialised at once, and each later card only once the last
			// initialised card reports prepared, so at most one card is initialised per frame.
			if (currentCardIndex == 0 || gameCard.prepared)
			{
				if (sortedCardList.ElementAt(currentCardIndex) != null){
					var go = sortedCardList.ElementAt(currentCardIndex).go;
					var cardConfig = sortedCardList.ElementAt(currentCardIndex).config;

					if (go != null && cardConfig != null)
					{
						gameCard = go.GetComponent<CrossPromoMenuCard>();
						gameCard.Init(cardConfig);
						BaseButton button = go.GetComponent<BaseButton>();
						// Unclickable cards get a disabled button. The tag is the config that
						// CardPressed reads back.
						button.SetButtonEnabled(gameCard.IsClickable());
						button.Tag = cardConfig;
					}else {
						PSLog.LogError("[coSequentialLoadCards] -> go = "+ go + " cardConfig = "+ cardConfig);
					}
				}else {
					PSLog.LogError("[coSequentialLoadCards] -> cardList is null!");
				}
				currentCardIndex++;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Activates the cards (lets the player select them)
	/// </summary>
	protected override void ActivateCards()
	{
		// While the flag is set, further calls do nothing.
		if (!m_cardsActive)
		{
			m_cardsActive = true;

			// if we're not in paginated mode, all the cards are active - just go through our card holders, and enable the button for each one
			// note that if cards are spinning, the user shouldn't be able to slide
			if (!m_paginateCards)
			{
				foreach (var holder in m_cardList)
				{
					var card = holder.gameObject.GetComponent<CrossPromoMenuCard>();
					// Holders without a CrossPromoMenuCard still accept input.
					holder.IsAcceptingInput = card == null || card.IsClickable();
				}
			}
			else
			{
				// activate only cards in our list of active page cards
				foreach (GameObject activeCard in m_activePageCards)
				{
					if (activeCard != null)
					{
						var card = activeCard.GetComponent<CrossPromoMenuCard>();
						var scalingButton = activeCard.GetComponent<ScalingButton>();
						scalingButton.IsAcceptingInput = card == null || card.IsClickable();
						// The collider is switched together with input, so cards on other pages
						// cannot be hit.
						activeCard.GetComponent<BoxCollider>().enabled = true;
					}
				}

				// deactivate the cards for which we're not on the active page
				foreach (GameObject inactiveCard in m_inactivePageCards)
				{
					if (inactiveCard != null)
					{
						inactiveCard.GetComponent<ScalingButton>().IsAcceptingInput = false;
						inactiveCard.GetComponent<BoxCollider>().enabled = false;
					}
				}
			}
			
			CheckSliderButtonsActive();
		}
	}

	protected override IEnumerator coTransitionCardsOut()
	{
		// Once a card has been launched, all cards are destroyed after one frame instead of
		// running the base slide-out.
		if (launchCard != null) {
			yield return null;
			DestroyAllCards();
		} else {
			yield return StartCoroutine(Base_CardSliderView_coTransitionCardsOut());
		}
	}

	protected void RefreshGameCards()
	{
		foreach (var holder in m_cardList)
		{
			var card = holder.gameObject.GetComponent<CrossPromoMenuCard>();
			card.Refresh();
		}
	}
	
	public override string GetSubviewName()
	{
		return "CrossPromo";
	}
	
	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return true;
	}
	
	// dispatched when a card has been pressed
	public void CardPressed(BaseButton button)
	{
		if (button == null) 
		{
			PSLog.LogError("BaseButton of CardPressed is null, exiting earlier!");
			return;
		}
		
		// Presses are ignored while the cards are not active.
		if (m_cardsActive)
		{
			CrossPromoMenuCard card = button.gameObject.GetComponent<CrossPromoMenuCard>();
			if (card == null) 
			{
				PSLog.LogError("Button gameobject doesn't contain CrossPromoMenuCard component!");
				return;
			}
			if (card.IsLaunchable()) 
			{
				CrossPromoCardConfig gameCardConfig = (CrossPromoCardConfig)button.Tag;
				string crossPromoName = gameCardConfig.GameId;
				// cache the game card so that the closing animation can flip it
				launchCard = button.gameObject;

				DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/CrossPromoDialog",
					(d) => d.GetComponent<CrossPromoDialog>().Init(launchCard.GetComponent<CrossPromoMenuCard>().cardData, crossPromoName),
					DialogManager.DialogTagEnum.None, null, false
				);
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_spin_forward, 0.5f);
			} 
			else 
			{
				// A card that cannot launch is asked to download if needed instead.
				card.DownloadIfRequired();
			}
		}
	}

	private void CloseOpenToolTips()
	{
		for (int i = 0; i < _hideTooltipHandlers.Count; i++)
		{
			// Each handler runs once, and the list is cleared afterwards.
			_hideTooltipHandlers[i]();
		}
		
		_hideTooltipHandlers.Clear();
	}
	
	public override IEnumerator PlayClosingAnimation()
	{
		yield return null;
		if (launchCard != null) {
			// Not yielded, so the closing animation ends without waiting for the flip to finish.
			StartCoroutine(coFlipCard(launchCard));
		}else {
			yield return StartCoroutine(Base_CardSliderView_PlayClosingAnimation());
		}
	}
}
