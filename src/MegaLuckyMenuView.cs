/*
 * Drives the MegaLucky lobby, a one-row slider of game cards built on GamesViewBase.
 * SetupCardConfig makes one card entry per visible config, keyed by DisplayOrder, and DecorateCard
 * records each built card object in cardList. coSequentialLoadCards then starts those cards one at
 * a time, beginning near the current page. Pressing a launchable card stores it as launchCard and
 * saves its game ID, so the closing animation flips that card instead of running the base
 * slide-out. When the lobby opens again, coMoveToPrevious jumps to that game's page.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.LiteConfig;
using DorveRo.Segmentation;
using UnityEngine;


public class MegaLuckyMenuView : GamesViewBase
{
	/// <summary>
	/// Seconds for the launch-card tween, before ConfigManager's MasterAnimationTuner scales it.
	/// </summary>
	private const float LAUNCH_CARD_TRANSITION_INTERVAL = 0.75f;

	/// <summary>
	/// Set only by CardPressed on launch; when not null, PlayClosingAnimation and
	/// coTransitionCardsOut take their launch paths.
	/// </summary>
	private GameObject launchCard = null;

	/// <summary>
	/// Written by GoToPageByGameName and read by coSequentialLoadCards to choose which cards to
	/// start first.
	/// </summary>
	private int currentPageIndex = 0;

	/// <summary>
	/// Filled by DecorateCard in card-build order and cleared in SetupCardConfig, so it only holds
	/// cards from the latest setup.
	/// </summary>
	private List<MegaLuckyViewData> cardList = new List<MegaLuckyViewData>();

	/// <summary>
	/// CloseTooltip callbacks for tooltips opened on locked cards, run and cleared together by
	/// CloseOpenToolTips.
	/// </summary>
	private List<Action> _hideTooltipHandlers = new List<Action>();

	public override List<string> GetBundleDependencies()
	{
		List<string> bundleDependencies = base.GetBundleDependencies();
		bundleDependencies.AddRange(new List<string>() { "main" });
		return bundleDependencies;
	}

	/// <summary>
	/// Waits one frame, then moves, turns and scales the card as one tween and hides its front
	/// before the tween ends.
	/// </summary>
	private IEnumerator coFlipCard(GameObject launchCard)
	{
		yield return null;

		// Update position of launched machine to be on the very front.
		Transform launchCardTransform = launchCard.transform;

		launchCardTransform.position = new Vector3(launchCardTransform.position.x, launchCardTransform.position.y, 76f);

		Vector2 scaledResolution = CameraUtils.GetScaledResolution();
		PositionTweenProperty positionProperty = new PositionTweenProperty(
			new Vector3(scaledResolution.x / 2.0f, launchCardTransform.position.y, launchCardTransform.position.z),
			false,
			false);
		// Turns -180 on Y when the card starts left of screen centre and 180 otherwise, so it
		// flips toward the centre it is moving to.
		RotationTweenProperty rotationProperty = new RotationTweenProperty(
			new Vector3(launchCardTransform.rotation.x, ((launchCardTransform.position.x < (scaledResolution.x / 2)) ? -180 : 180), launchCardTransform.rotation.z),
			true,
			false);
		ScaleTweenProperty scaleProperty = new ScaleTweenProperty(
			new Vector3(4.5f,
				2.5f,
				launchCardTransform.localScale.z),
			false);

		GoTweenConfig config = new GoTweenConfig();

		config.addTweenProperty(positionProperty);
		config.addTweenProperty(rotationProperty);
		config.addTweenProperty(scaleProperty);

		Go.addTween(new GoTween(launchCardTransform,
								ConfigManager.Config.MasterAnimationTuner(LAUNCH_CARD_TRANSITION_INTERVAL),
								config)
		{ easeType = GoEaseType.SineIn });

		// 0.525 is less than the 0.75 tween length, so the faces are hidden partway through the
		// turn.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(0.525f));

		launchCard.GetComponent<MegaLuckyGameCard>().HideAllButBackface();
	}

	public override void OnViewWillAppear()
	{
		PlayerPrefs.SetInt("MLMLobbySeen", 1);
		PlayerPrefs.Save();

		StartCoroutine(TimedBonusManager.GetInstance().BuildTimedBonusHUDItems());

		PromoManager.GetInstance().bottomBannerController.CreateBanner();
		PopupMenuManager.GetInstance().ShowPopupMenu();

		MetaControllers.GetInstance().ProgressiveController.SetupControllerForMenu();
		MetaControllers.GetInstance().ProgressiveController.updateProgressiveData();

		base.OnViewWillAppear();

		// Removed in OnViewWillDisappear; the pair keeps this handler from being added again each
		// time the view appears.
		EventManager.AssetBundleCacheClean += RefreshGameCards;


		// Log lobby show
		var mapping = new Dictionary<string, string>();
		mapping.Add("st3", "mlm_lobby");
		UniversalAnalyticsManager.Instance.LogEventWithParameters(
		ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MegaLucky_LobbyView),
		mapping);

		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			LeanplumManager.Instance.Track(LeanplumEventId.MegaLucky_LobbyView);
		}

		// Started by name so that OnViewWillDisappear can stop it by the same name.
		StartCoroutine("coMoveToPrevious");
	}

	/// <summary>
	/// After a quarter second, moves to the page of the last launched game and clears
	/// PreviousGameID; coSequentialLoadCards waits for that clear before it starts loading.
	/// </summary>
	public IEnumerator coMoveToPrevious()
	{
		if (GameManager.GetInstance().PreviousGameID != null)
		{
			yield return new WaitForSeconds(0.25f);

			GoToPageByGameName(GameManager.GetInstance().PreviousGameID);
			GameManager.GetInstance().PreviousGameID = null;
		}
	}

	public override void OnViewWillDisappear()
	{
		// Log lobby hide
		var mapping = new Dictionary<string, string>();
		mapping.Add("st3", "mlm_lobby");
		UniversalAnalyticsManager.Instance.LogEventWithParameters(
		ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MegaLucky_LobbyClose),
		mapping);


		EventManager.AssetBundleCacheClean -= RefreshGameCards;

		this.StopCoroutine("coMoveToPrevious");

		base.OnViewWillDisappear();
	}

	protected override void SetupLayoutConfig()
	{
		// Only a starting value; SetupCardConfig replaces it with the number of visible cards.
		NumCardDataEntries = 9;

		NumRows = 1;
		// Three cards per page, which matches the divide and multiply by 3 in GoToPageByGameName
		// and coSequentialLoadCards.
		NumColumnsPerPage = 3;
		ColumnWidth = 610;
		RowHeight = 810;
	}

	protected override void SetupCardConfig()
	{
		OnSlide += CloseOpenToolTips;


		DefaultCardConfig =
		new CardConfig("main", null, null, null, false);

		Dictionary<int, CardConfig> specificCardConfigs = new Dictionary<int, CardConfig>();

		// Null and hidden configs are skipped; Dictionary.Add throws if two visible configs share
		// a DisplayOrder.
		foreach (MegaLuckyCardConfig megaLuckyCardConfig in MegaLuckyCardConfigs)
		{
			if (megaLuckyCardConfig == null)
			{
				continue;
			}

			if (megaLuckyCardConfig.Availability == Availability.Hidden)
			{
				continue;
			}

			specificCardConfigs.Add(
				megaLuckyCardConfig.DisplayOrder,
				new CardConfig(
					null,
					"prefabs/Menus/MegaLucky/MegaLuckyGameCard",
					CardPressed,
					megaLuckyCardConfig,
					false));
		}

		// Emptied before the cards are rebuilt, so DecorateCard does not add to stale entries.
		cardList.Clear();

		SpecificCardConfigs = specificCardConfigs;

		NumCardDataEntries = specificCardConfigs.Count;
	}

	private IEnumerable<MegaLuckyCardConfig> MegaLuckyCardConfigs
	{
		get
		{
			foreach (var config in LiteConfigAdapter.Instance.DataModel.MegaLuckyCards())
			{
				yield return config;
			}
		}
	}
	/// <summary>
	/// The config set as ButtonTag in SetupCardConfig comes back here and is paired with the built
	/// object for coSequentialLoadCards.
	/// </summary>
	protected override void DecorateCard(GameObject go, CardConfig mergedCardConfig)
	{
		MegaLuckyCardConfig config = (MegaLuckyCardConfig)mergedCardConfig.ButtonTag;

		cardList.Add(new MegaLuckyViewData(go, config));
	}

	protected override void LoadCards()
	{
		StartCoroutine(coSequentialLoadCards());
	}

	protected IEnumerator coSequentialLoadCards()
	{
		while(GameManager.GetInstance().PreviousGameID != null)
		{
			yield return null;
		}

		// Example: page 3 gives tempPageIndex 2 and amountToTake 6, so cards 6–14 start first,
		// then 0–5, then 15 onward.
		int tempPageIndex = currentPageIndex - 1;
		if(tempPageIndex < 0)
		{
			tempPageIndex = 0;
		}

		int amountToTake = tempPageIndex * 3;
		var take = cardList.Take(amountToTake);
		var skip = cardList.Skip(amountToTake);
		var skipSelected = skip.Take(9);
		var newSkip = cardList.Skip(amountToTake + 9);
		var sortedCardList = skipSelected.Concat(take.Concat(newSkip)).ToList();

		int currentCardIndex = 0;
		MegaLuckyGameCard gameCard = null;
		while(currentCardIndex < sortedCardList.Count)
		{
			// Starts the next card only after the previous one reports prepared, checking once per
			// frame, so cards start strictly one after another.
			if(currentCardIndex == 0 || gameCard.prepared)
			{
				if(sortedCardList.ElementAt(currentCardIndex) != null)
				{
					GameObject go = sortedCardList.ElementAt(currentCardIndex).go;
					MegaLuckyCardConfig cardConfig = sortedCardList.ElementAt(currentCardIndex).config;

					if(go != null && cardConfig != null)
					{
						gameCard = go.GetComponent<MegaLuckyGameCard>();

						gameCard.Init(cardConfig);

						BaseButton button = go.GetComponent<BaseButton>();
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
		// The flag makes repeated calls do nothing until something sets m_cardsActive back to
		// false.
		if (!m_cardsActive)
		{
			m_cardsActive = true;
			if (!m_paginateCards)
			{
				foreach (ScalingButton button in m_cardList)
				{
					MegaLuckyGameCard gameCard = button.gameObject.GetComponent<MegaLuckyGameCard>();

					button.IsAcceptingInput = gameCard == null || gameCard.IsClickable();
				}
			}
			else
			{
				// In paginated mode, only cards on the active page take input and keep their
				// colliders on; cards on other pages are switched off.
				foreach (GameObject cardObject in m_activePageCards)
				{
					if (cardObject != null)
					{
						MegaLuckyGameCard gameCard = cardObject.GetComponent<MegaLuckyGameCard>();

						cardObject.GetComponent<ScalingButton>().IsAcceptingInput = gameCard == null || gameCard.IsClickable();
						cardObject.GetComponent<BoxCollider>().enabled = true;
					}
				}
				foreach (GameObject cardObject in m_inactivePageCards)
				{
					if (cardObject != null)
					{
						cardObject.GetComponent<ScalingButton>().IsAcceptingInput = false;
						cardObject.GetComponent<BoxCollider>().enabled = false;
					}
				}
			}
			CheckSliderButtonsActive();
		}
	}

	/// <summary>
	/// After a launch the cards are destroyed after one frame with no slide-out; otherwise the base
	/// transition runs and is waited on.
	/// </summary>
	protected override IEnumerator coTransitionCardsOut()
	{
		// Delete all the cards immediately since don't need 
		// to do any animation if clicked on a game
		if (launchCard != null)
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
	/// Called on AssetBundleCacheClean so every card can update its state after the cache is
	/// cleaned.
	/// </summary>
	protected void RefreshGameCards()
	{
		foreach (ScalingButton button in m_cardList)
		{
			MegaLuckyGameCard gameCard = button.gameObject.GetComponent<MegaLuckyGameCard>();

			gameCard.Refresh();
		}
	}

	public override string GetSubviewName()
	{
		return "MegaLucky";
	}

	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return true;
	}

	public override void GoToPageByGameName(string gameName)
	{
		// Matches on GameId across all specific card configs and uses the first match's
		// DisplayOrder key.
		var gamesFound = SpecificCardConfigs.Where(ce => ((ce.Value.ButtonTag is MegaLuckyCardConfig) && ((ce.Value.ButtonTag as MegaLuckyCardConfig).GameId.Equals(gameName)))).ToList();

		if (gamesFound.Count > 0)
		{
			var firstGame = gamesFound.First();
			Int32 cardGIndex = firstGame.Key;
			// The int division happens before FloorToInt, so key 7 gives page 2.
			var cardIndex = Mathf.FloorToInt(cardGIndex / 3);

			// Clearing the flag before the page move makes CardPressed ignore presses during the
			// move.
			m_cardsActive = false;
			GoToPageDelta(cardIndex);

			currentPageIndex = cardIndex;
		}
	}

	public void CardPressed(BaseButton button)
	{
		if (button == null)
		{
			PSLog.LogError("BaseButton of CardPressed is null, exiting earlier!");
			return;
		}

		// Three outcomes: an unlocked, launchable card launches; a locked card shows its unlock
		// level; any other card is asked to download if it needs to.
		if (m_cardsActive)
		{
			MegaLuckyGameCard megaLuckyGameCard = button.gameObject.GetComponent<MegaLuckyGameCard>();
			if (megaLuckyGameCard == null)
			{
				PSLog.LogError("Button gameobject doesn't contain MegaLuckyGameCard component!");
				return;
			}

			if (!megaLuckyGameCard.isLocked && megaLuckyGameCard.IsLaunchable())
			{
				MegaLuckyCardConfig megaLuckyCardConfig = (MegaLuckyCardConfig)button.Tag;
				DeactivateCards();

				launchCard = button.gameObject;

				string gameID = megaLuckyCardConfig.GameId;
				GameManager.GetInstance().GameID = gameID;
				// save off game to jump to
				GameManager.GetInstance().PreviousGameID = gameID;

				EventManager.OnTransitionToMegaLuckyMachine(gameID, ViewTransition.Type.MEGALUCKYMACHINE);
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_spin_forward, 0.5f);

				// Log button choice
				var mapping = new Dictionary<string, string>();
				mapping.Add("st2", gameID);
				mapping.Add("st3", "mlm_lobby");
				UniversalAnalyticsManager.Instance.LogEventWithParameters(
				ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MegaLucky_CardClick),
				mapping);

				if (SlotsConfig.LEANPLUM_ENABLED)
				{
					LeanplumManager.Instance.Track(
						LeanplumEventId.MegaLucky_CardClick,
						new Dictionary<string,object>(){{"game", gameID}});
				}
			}
			else if (megaLuckyGameCard.isLocked)
			{
				MegaLuckyCardConfig megaLuckyCardConfig = (MegaLuckyCardConfig)button.Tag;

				megaLuckyGameCard.DisplayUnlockMessage(megaLuckyCardConfig.UnlockLevel);

				// Saved so the next slide closes this tooltip through CloseOpenToolTips.
				_hideTooltipHandlers.Add(megaLuckyGameCard.CloseTooltip);
			}
			else
			{
				megaLuckyGameCard.DownloadIfRequired();
			}
		}
	}

	/// <summary>
	/// Runs every saved handler, then empties the list so none runs twice.
	/// </summary>
	private void CloseOpenToolTips()
	{
		for (int i = 0; i < _hideTooltipHandlers.Count; i++)
		{
			_hideTooltipHandlers[i]();
		}

		_hideTooltipHandlers.Clear();
	}

	public override IEnumerator PlayClosingAnimation()
	{
		yield return null;
		if (launchCard != null)
		{
			// The flip is started but not waited on, so this enumerator ends right after starting
			// it.
			this.StartCoroutine(coFlipCard(launchCard));
		}
		else
		{
			yield return StartCoroutine(Base_CardSliderView_PlayClosingAnimation());
		}
	}
}
