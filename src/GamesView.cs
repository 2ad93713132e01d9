/*
 * Shows the games menu as a card slider with three cards per page and one card for each game
 * config that is not null or hidden. SetupCardConfig builds the per-card configs, DecorateCard
 * collects each created card with its data into cardList, and LoadCards then initializes those
 * cards one at a time, starting at the current page. Pressing a launchable card stores the game,
 * starts the game transition and keeps the card in launchCard, so the closing path flips that card
 * instead of running the default slide-out. While visible, the view refreshes its cards when the
 * asset bundle cache is cleaned and jumps back to the page of the last launched game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Analytics;
using DorveRo.Segmentation;
using System;

public class GamesView : GamesViewBase
{
	/// <summary>
	/// Base duration in seconds for the card flip, passed through MasterAnimationTuner before use.
	/// </summary>
	private const float LAUNCH_CARD_TRANSITION_INTERVAL = 0.75f;
	/// <summary>
	/// Set by CardPressed; when non-null, PlayClosingAnimation and coTransitionCardsOut take the
	/// flip path instead of the base slider ones.
	/// </summary>
	private GameObject launchCard;
	/// <summary>
	/// One-based page number set by GoToPageByGameName; coSequentialLoadCards uses it to start
	/// loading at that page.
	/// </summary>
	private int currentPageIndex;
	/// <summary>
	/// Card objects paired with their data in creation order; cleared in SetupCardConfig and
	/// refilled by DecorateCard.
	/// </summary>
	private List<GamesViewData> cardList = new List<GamesViewData>();

	/// <summary>
	/// Close actions for tooltips opened on locked cards; CloseOpenToolTips runs and clears them on
	/// each slide.
	/// </summary>
	List<System.Action> _hideTooltipHandlers = new List<System.Action>();

	public override List<string> GetBundleDependencies()
	{
		List<string> bundleDependencies = base.GetBundleDependencies();
		bundleDependencies.AddRange(new List<string> { "main" });
		return bundleDependencies;
	}

	/// <summary>
	/// Waits one frame, then tweens the card to the horizontal screen center, a half turn and a
	/// larger scale, and hides all but its backface partway through.
	/// </summary>
	private IEnumerator coFlipCard(GameObject launchCard)
	{
		yield return null;
		
		Transform launchCardTransform = launchCard.transform;
		
		// Bring the selected card in front of the others before the flipping take place
		launchCardTransform.position = new Vector3(launchCardTransform.position.x, launchCardTransform.position.y, 76);

		Vector2 scaledResolution = CameraUtils.GetScaledResolution();
		
		PositionTweenProperty positionProperty =
				new PositionTweenProperty(new Vector3(scaledResolution.x / 2, launchCardTransform.position.y, launchCardTransform.position.z), relative: false, stackWithOtherTweenPropertiesDuringInitialization: false);
		
		RotationTweenProperty rotationProperty =
				new RotationTweenProperty( new Vector3( launchCardTransform.rotation.x, ( launchCardTransform.position.x < scaledResolution.x/2 ) ? -180 : 180, launchCardTransform.rotation.z ) );
		
		ScaleTweenProperty scaleProperty = new ScaleTweenProperty(new Vector3(4.5f, 2.5f, launchCardTransform.localScale.z));
		
		GoTweenConfig config = new GoTweenConfig();
		config.addTweenProperty(positionProperty);
		config.addTweenProperty(rotationProperty);
		config.addTweenProperty(scaleProperty);
		
		Go.addTween(new GoTween( launchCardTransform, ConfigManager.Config.MasterAnimationTuner(LAUNCH_CARD_TRANSITION_INTERVAL), config)
		            { easeType = GoEaseType.SineIn });

		// Waits 0.75 - 0.225 = 0.525 tuned seconds, so the card's front is hidden before the tween
		// ends.
		yield return new WaitForSeconds( ConfigManager.Config.MasterAnimationTuner( LAUNCH_CARD_TRANSITION_INTERVAL - 0.225f) );
		
		launchCard.GetComponent<SlotsGameCard>().HideAllButBackface();
	}
		
	public override void OnViewWillAppear()
	{
		StartCoroutine(TimedBonusManager.GetInstance().BuildTimedBonusHUDItems());
		
		PromoManager.GetInstance().bottomBannerController.CreateBanner();
		
		PopupMenuManager.GetInstance().ShowPopupMenu();
	
		MetaControllers.GetInstance().ProgressiveController.SetupControllerForMenu();
		MetaControllers.GetInstance().ProgressiveController.updateProgressiveData();
	
		base.OnViewWillAppear();
	
		// Paired with the removal in OnViewWillDisappear; a new delegate for the same method and
		// target matches on removal.
		EventManager.AssetBundleCacheClean += new EventManager.AssetBundleCacheCleanHandler(RefreshGameCards);
	
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_GamesView), new Dictionary<string, string>() { { "st2", "1" } });

		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			LeanplumManager.Instance.Track(LeanplumEventId.Navigation_GamesView);
		}

		// Started by name so that StopCoroutine("coMoveToPrevious") in OnViewWillDisappear can
		// stop it.
		StartCoroutine("coMoveToPrevious");	
	}

	/// <summary>
	/// After 0.25 seconds, moves to the page of the last launched game and clears PreviousGameID,
	/// which also releases coSequentialLoadCards.
	/// </summary>
	public IEnumerator coMoveToPrevious()
	{
		if(GameManager.GetInstance().PreviousGameID != null)
		{
			yield return new WaitForSeconds(0.25f);
			GoToPageByGameName(GameManager.GetInstance().PreviousGameID);
			GameManager.GetInstance().PreviousGameID = null;
		}
	}

	public override void OnViewWillDisappear()
	{
		EventManager.AssetBundleCacheClean -= new EventManager.AssetBundleCacheCleanHandler(RefreshGameCards);
		StopCoroutine("coMoveToPrevious");
	
		base.OnViewWillDisappear();
	}

	protected override void SetupLayoutConfig()
	{
		// Placeholder count; SetupCardConfig replaces it with the number of visible game cards.
		NumCardDataEntries = 9;

		NumRows = 1;
		NumColumnsPerPage = 3;

		ColumnWidth = 610;
		RowHeight = 810;
	}

	protected override void SetupCardConfig()
	{	
		// Any slide closes the tooltips opened by pressing locked cards.
		OnSlide += CloseOpenToolTips;
		DefaultCardConfig = new CardConfig("main", null, null, null);
		
		Dictionary<int, CardConfig> specificCardConfigs = new Dictionary<int, CardConfig>();

		// The dictionary key is the index among visible cards, so hidden or null entries leave no
		// gaps in the keys.
		for(int cardCounter = 0; cardCounter < GameManager.GetInstance().GameCardConfigs.Count; cardCounter++)
		{
			if(GameManager.GetInstance().GameCardConfigs[cardCounter] == null)
			{
				continue;
			}
			if(GameManager.GetInstance().GameCardConfigs[cardCounter].Availability != DorveRo.LiteConfig.Availability.Hidden)
			{
				if(!specificCardConfigs.ContainsKey(specificCardConfigs.Count))
				{
					// Each visible card uses the SlotsGameCard prefab, CardPressed as its handler
					// and its GameCardData as the button tag that DecorateCard and
					// GoToPageByGameName read back.
					specificCardConfigs.Add(specificCardConfigs.Count, new CardConfig(null, "prefabs/Menus/Games/SlotsGameCard", CardPressed, GameManager.GetInstance().GameCardConfigs[cardCounter]));
				}
			}
		}

		cardList.Clear();
		
		SpecificCardConfigs = specificCardConfigs;
		// Keeps the slider's entry count equal to the visible cards, not the layout's placeholder
		// of 9.
		NumCardDataEntries = specificCardConfigs.Count;
	}

	protected override void DecorateCard(GameObject go, CardConfig mergedCardConfig)
	{
		GameCardData gameCardData = (GameCardData) mergedCardConfig.ButtonTag;
		cardList.Add(new GamesViewData(go, gameCardData));
	}

	protected override void LoadCards()
	{
		StartCoroutine(coSequentialLoadCards());
	}

	protected IEnumerator coSequentialLoadCards() 
	{
		// Waits for coMoveToPrevious to set currentPageIndex, so loading starts at the restored
		// page.
		while (GameManager.GetInstance().PreviousGameID != null)
		{
			yield return null;
		}
		
		// With currentPageIndex 4, the start is card 9, so cards 9–17 load first, then 0–8, then
		// 18 onward; page 0 or 1 both start at card 0.
		int tempPageIndex = currentPageIndex - 1;
		if (tempPageIndex < 0) 
		{
			tempPageIndex = 0;
		}
		
		IEnumerable<GamesViewData> first = cardList.Take(tempPageIndex * 3);
		IEnumerable<GamesViewData> mid = cardList.Skip(tempPageIndex * 3).Take(9);
		IEnumerable<GamesViewData> last = cardList.Skip(tempPageIndex * 3 + 9);
		
		List<GamesViewData> sortedCardList = mid.Concat(first).Concat(last).ToList();
		
		int currentCardIndex = 0;
		
		SlotsGameCard gameCard = null;
		
		while (currentCardIndex < sortedCardList.Count) 
		{
			// The first card starts at once; each later card waits, polling every frame, until the
			// last initialized card reports prepared.
			if (currentCardIndex == 0 || gameCard.prepared) 
			{
				if (sortedCardList.ElementAt(currentCardIndex) != null) 
				{
					GameObject go = sortedCardList.ElementAt(currentCardIndex).go;
					
					GameCardData cardConfig = sortedCardList.ElementAt(currentCardIndex).config;
					
					if (go != null && cardConfig != null) 
					{	
						gameCard = go.GetComponent<SlotsGameCard>();
						
						gameCard.Init(cardConfig);

						BaseButton button = go.GetComponent<BaseButton>();

						
						// Non-clickable cards get a disabled button; the tag holds the data that
						// CardPressed casts back.
						button.SetButtonEnabled(gameCard.IsClickable());
						button.Tag = cardConfig;	

					} 
					else 
					{
						PSLog.LogError("[coSequentialLoadCards] -> go = " + go + " cardConfig = " + cardConfig);
					}
				} 
				else 
				{
					PSLog.LogError("[coSequentialLoadCards] -> cardList is null!");
				}
				
				currentCardIndex++;
			}
			
			yield return null;
		}
	}

	protected override void ActivateCards()
	{
		// Runs only once until m_cardsActive is cleared again, for example by GoToPageByGameName
		// or CardPressed's DeactivateCards.
		if(!m_cardsActive)
		{
			m_cardsActive = true;
			if(!m_paginateCards)
			{
				foreach(ScalingButton button in m_cardList)
				{
					//dont accept input ig card isnt clickable
					SlotsGameCard slotsGameCard = button.gameObject.GetComponent<SlotsGameCard>();
					button.IsAcceptingInput = slotsGameCard == null || slotsGameCard.IsClickable();
				}
			}
			else
			{
				foreach(GameObject pageCardGO in m_activePageCards)
				{
					if(pageCardGO != null)
					{
						//dont accept input ig card isnt clickable
						SlotsGameCard slotsGameCard = pageCardGO.GetComponent<SlotsGameCard>();
						pageCardGO.GetComponent<ScalingButton>().IsAcceptingInput = slotsGameCard == null || slotsGameCard.IsClickable();
						// Only cards on the active page get their colliders enabled; cards on
						// inactive pages are set to ignore input below.
						pageCardGO.GetComponent<BoxCollider>().enabled = true;
					}
				}
				
				foreach(GameObject pageCardGO in m_inactivePageCards)
				{
					if(pageCardGO != null)
					{
						pageCardGO.GetComponent<ScalingButton>().IsAcceptingInput = false;
						pageCardGO.GetComponent<BoxCollider>().enabled = false;
					}
				}
			}
			
			CheckSliderButtonsActive();
		}
	}
	
	protected override IEnumerator coTransitionCardsOut()
	{
		// After a launch, the base transition-out is skipped and the cards are destroyed after one
		// frame, leaving the flip as the only visible transition.
		if(launchCard != null)
		{
			yield return null;
			DestroyAllCards();
		}
		else
		{
			yield return StartCoroutine(Base_CardSliderView_coTransitionCardsOut());
		}
	}

	/// <summary>
	/// Runs on each asset bundle cache clean while the view is shown.
	/// </summary>
	protected void RefreshGameCards()
	{
		foreach(ScalingButton button in m_cardList)
		{
			SlotsGameCard slotsGameCard = button.gameObject.GetComponent<SlotsGameCard>();
			slotsGameCard.Refresh();
		}
	}

	//HUD DATA INTERFACE begin
	public override string GetDisplayName()
	{
		return Language.Get("VIEW_GAMES_NAME");
	}

	public override string GetSubviewName()
	{
		return "Games";
	}

	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return true;
	}

	public override void GoToPageByGameName(string gameName)
	{	
		// Picks the first config whose tag is GameCardData with a matching GameId; a null gameName
		// matches nothing, and the call does nothing.
		List<KeyValuePair<int, CardConfig>> matchingKeyValuePairs =
				SpecificCardConfigs.Where(ce => ce.Value.ButtonTag is GameCardData &&
			                                  (ce.Value.ButtonTag as GameCardData).GameId.Equals(gameName)).ToList();
		
		if(matchingKeyValuePairs.Count > 0)
		{
			// Keys are zero-based visible indices, so key 4 gives index 5, and CeilToInt(5 / 3f)
			// gives page 2.
			int index = matchingKeyValuePairs.First().Key + 1;
			
			int destinationPageNumber = Mathf.CeilToInt(index / 3f);
			// Cleared so the next ActivateCards call re-applies input states for the new page.
			m_cardsActive = false;
			
			GoToPageNumber(destinationPageNumber, false);
			
			currentPageIndex = destinationPageNumber;
		}
	}

	public void CardPressed(BaseButton button)
	{
		if (button == null)
		{
			PSLog.LogError("BaseButton of CardPressed is null, exiting earlier!");
			return;
		}
		
		// Presses are ignored while cards are inactive, such as during a page move or after a
		// launch.
		if(m_cardsActive)
		{
			SlotsGameCard slotsGameCard = button.gameObject.GetComponent<SlotsGameCard>();
			if(slotsGameCard == null)
			{
				PSLog.LogError("Button gameobject doesn't contain SlotsGameCard component!");
				return;
			}

			// Locked cards show an unlock tooltip, and unlocked cards that are not launchable may
			// start a download instead.
			if(!slotsGameCard.isLocked && slotsGameCard.IsLaunchable())
			{
				GameCardData cardConfig = (GameCardData) button.Tag;
				
				DeactivateCards();
				
				launchCard = button.gameObject;
				
				string targetGame = cardConfig.GameId;
				GameManager.GetInstance().GameID = targetGame;
				// Read back by PlayOpeningAnimation for players in the last-game promo group.
				PlayerPrefs.SetString("lastplayedgame", targetGame);
				// Set so coMoveToPrevious returns to this card's page when the view reappears.
				GameManager.GetInstance().PreviousGameID = targetGame;

				EventManager.OnTransitionToGame(targetGame, null, ViewTransition.Type.GAME);
				
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_spin_forward, 0.5f);
				
				UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_GameCardClick), new Dictionary<string, string>() { { "st2", targetGame } });

				if (SlotsConfig.LEANPLUM_ENABLED)
				{
					LeanplumManager.Instance.Track(LeanplumEventId.Navigation_GameCardClick, new Dictionary<string, object> { { "game", targetGame } });
				}
			}
			else if(slotsGameCard.isLocked) //tooltip
			{
				GameCardData cardConfig = (GameCardData) button.Tag;
				slotsGameCard.DisplayUnlockMessage(cardConfig.UnlockLevel);
				_hideTooltipHandlers.Add(new System.Action(slotsGameCard.CloseTooltip));
			}
			else // tell it to check if we need to download asset bundle
			{
				slotsGameCard.DownloadIfRequired();
			}
		}
	}

	void CloseOpenToolTips()
	{
		for(var i = 0; i < _hideTooltipHandlers.Count; ++i)
		{
			_hideTooltipHandlers[i].Invoke();
		}
	
		_hideTooltipHandlers.Clear();
	}
	
	public override IEnumerator PlayClosingAnimation()
	{
		yield return null; // Wait for the data to be filled, if there was any request still ongoing.
		
		if(launchCard != null)
		{
			// The flip is started without waiting, so this coroutine ends while the flip is still
			// running.
			StartCoroutine(coFlipCard(launchCard));
		}
		else
		{
			yield return StartCoroutine(Base_CardSliderView_PlayClosingAnimation());
		}
	}
	
	/// <summary>
	/// Runs the base slider's opening animation, then shows the bingo dialog.
	/// </summary>
	public IEnumerator Base_GamesView_PlayOpeningAnimation()
	{
		yield return StartCoroutine(Base_CardSliderView_PlayOpeningAnimation());

		MetaControllers.GetInstance().BingoCtrl.ShowBingoAvailableDialog();
	}

	public override IEnumerator PlayOpeningAnimation()
	{
		yield return StartCoroutine(Base_GamesView_PlayOpeningAnimation());

		string targetGame = null;

		if( PlayerProgressManager.GetInstance().IsInPromoGroupOfSubstringPromoID("LastGamePlayed", "GoToLastGamePlayed") &&
		   PlayerPrefs.GetString("lastplayedgame", string.Empty) != string.Empty )
		{
			targetGame = PlayerPrefs.GetString("lastplayedgame");
		}

		// An explicit TargetGameName takes precedence over the last played game; if both are
		// empty, the page stays unchanged.
		targetGame = !string.IsNullOrEmpty(TargetGameName) ? TargetGameName : targetGame;

		GoToPageByGameName(targetGame);
		
		// Cleared so a later opening does not jump to the same game again.
		TargetGameName = null;
	}
}
