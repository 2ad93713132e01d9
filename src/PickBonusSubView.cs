/*
 * Abstract pick-bonus screen: PrepareView builds a background and a fixed 5 by 3 grid of card-back
 * instances under a new play-field object, giving each card its grid index and OnCardSelected as
 * callback. Each pick restarts a six-second idle timer that shows a keep-picking hint unless
 * isGameOver reports the end, and logs an analytics pick event. While shown it locks the view,
 * suppresses popups, reports every main HUD item as hidden and swallows the back button;
 * WaitAndLoadNextView waits two seconds, clears effects and transitions to the game named by
 * GameName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;

public abstract class PickBonusSubView : SubViewController
{
	public const int	xCards = 5;
	public const int	yCards = 3;
	public const int	spacing = 10;
	protected int       headerYOffset = 58;

	protected GameObject	background;
	protected GameObject 	playField;

	protected int			spinAmount;
	protected int 			leftXOffset;

	public GameObject		GameBackgroundPrefab;
	public GameObject		CardBackPrefab;

	protected GameObject[] 		cards;

	protected bool hintingIsRunning;
	protected float lastPickTime;

	public abstract string GameName();

	public override IEnumerator PrepareView()
	{
		BuildPlayfield();

		yield return StartCoroutine(Base_ViewController_PrepareView());
	}
	
	public override void OnViewWillAppear()
	{
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
	}
	
	
	protected virtual void BuildPlayfield()
	{
		background = InstantiateAndAnchorPrefab(GameBackgroundPrefab, NinePointAnchor.Location.MiddleCenter);
	
		playField = InstantiateAndAnchorPrefab(new GameObject("PickBonusMPF"), NinePointAnchor.Location.MiddleCenter);
		
		LayoutCards();
	}
	
	
	protected virtual void LayoutCards()
	{
		cards = new GameObject[xCards * yCards];
	
		// If we can change the cardBacks to DLC's, change this code.
		PickBonusCard card = CardBackPrefab.GetComponent<PickBonusCard>();
		
		float cardWidth = card.cardWidth;
		float cardHeight = card.cardHeight;

		// With the default 307 by 363 cards and spacing 10, the grid is 307*5+40 = 1575 wide and
		// 363*3+20 = 1109 tall.
		float totalGridWidth = cardWidth * xCards + spacing * (xCards - 1);
		float totalGridHeight = cardHeight * yCards + spacing * (yCards - 1);
	
		// The first centre sits half a card in from the left edge: -787.5+153.5 = -634, then
		// shifted by leftXOffset.
		float startX = -(totalGridWidth / 2f) + cardWidth / 2f + leftXOffset;
		// With the defaults the top row lands at 554.5-153.5-58 = 343.
		float startY = (totalGridHeight / 2f) - cardWidth / 2f - headerYOffset;
		float zOffset = -1f;

		for (int i = 0; i < xCards * yCards; i++)
		{
			GameObject cardObject = GameObjectUtils.AddAndPosition(CardBackPrefab, playField);
			cardObject.transform.localPosition = new Vector3(startX, startY, zOffset);
			cardObject.transform.localScale = Vector3.one;

			// Each card steps one column right; after every fifth card (i = 4, 9, 14) X returns to
			// the left column, Y drops one row and z decreases by 1, so each row has its own
			// depth.
			startX += cardWidth + spacing;
	
			if ((i+1) % xCards == 0)
			{
				startX = -(totalGridWidth / 2f) + cardWidth / 2f + leftXOffset;
				startY -= cardHeight + spacing;
				zOffset -= 1f;
			}
			
			cards[i] = cardObject;
			
			PickBonusCard newCard = cardObject.GetComponent<PickBonusCard>();
			
			// The card's CardIndex equals its slot in cards, so a selected object can be matched
			// back to its grid position.
			newCard.Initialize(this, OnCardSelected, i);
		}
	}
	
	protected virtual void dooberManyChips(Transform where, int howMany)
	{
		// Doober some Chips.
		StartCoroutine(ResourceFlyOffManager.GetInstance().ResourceFlyoffMultiples(where, ResourceFlyOffManager.ResourceFlyOffType.Chip, howMany));
	}
	
	protected void SetCardsInteractive(bool interactive)
	{
		foreach (GameObject go in cards)
		{
			PickBonusCard card = go.GetComponent<PickBonusCard>();
			
			card.SetInteractive(interactive);
		}
	}

	protected virtual void OnCardSelected(GameObject cardObject)
	{
		showHint();
		SendBIPickEvent();
	}

	protected void showHint()
	{
		EffectsManager.GetInstance().ClearWheelEffects();
		// Each pick moves lastPickTime forward; an already running coShowHint keeps waiting on it,
		// so only one hint coroutine runs and the hint appears six seconds after the latest pick.
		lastPickTime = Time.time;
		if(!hintingIsRunning && !isGameOver())
		{
			StartCoroutine(coShowHint());
		}
	}

	protected virtual IEnumerator coShowHint()
	{
		hintingIsRunning = true;
		while(Time.time - lastPickTime < 6f)
			yield return null;

		// Checked again because the game may have ended during the wait.
		if(!isGameOver())
		{
			EffectsManager.GetInstance().DisplayHintText("KEEP PICKING!", false, 1500, 0);
		}
		hintingIsRunning = false;
	}

	protected void ShowFacebookShareDialog(int freeSpinWinTotal, string title)
	{
		//Show FB thing here
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/FreeSpinShareDialog", delegate(Dialog d)
		{
			d.shouldPauseGame = true;
			d.SetMessage(false, freeSpinWinTotal.ToString(), null);
			if (title != null)
			{
				d.SetTitle(false, title);
			}
			else
			{
				d.SetTitle(false, "HUGE WIN:");
			}
		});
	}

	protected virtual bool isGameOver() 
	{
		return false;
	}

	protected IEnumerator Base_PickBonusSubView_WaitAndLoadNextView()
	{
		yield return new WaitForSeconds(2f);
		EffectsManager.GetInstance().ClearAllEffects();
		EventManager.OnTransitionToGame(GameName(), null, ViewTransition.Type.BONUSGAME_OUT, true);			
	}

	protected virtual IEnumerator WaitAndLoadNextView()
	{
		yield return StartCoroutine(Base_PickBonusSubView_WaitAndLoadNextView());
	}

	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		bool result = false;
					
		return result;
	}
	
	public override bool OnAndroidBackButtonPressed()
	{
		// don't allow back button while in this subview
		return true;
	}

	protected void SendBIPickEvent()
	{
		var eventHandler = Singleton<UniversalAnalyticsManager>.Instance;
		var gameEvent = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_PickBonusPick);

		Dictionary<string,string> eventValues = new Dictionary<string, string>();
		eventValues.Add("st2", GameName());
		eventValues.Add("st3", "Pick");

		eventHandler.LogEventWithParameters(gameEvent, eventValues, null);
	}

}
