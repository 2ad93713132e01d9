using UnityEngine;

/// <summary>
/// A preview version of the level-up dialog that shows what nextLevel will unlock. Unlike
/// SlotsLevelUpDialog, it logs no analytics and its cards do not react to presses.
/// </summary>
public class SlotsLevelUpEducationDialog : LevelUpEducationDialog
{
	protected const float GAME_CARD_SCALE_SPEED = 1.5f;
	
	protected UnityEngine.Vector3 GAME_CARD_SCALE = new UnityEngine.Vector3(0.75f, 0.75f, 1f);

	private GameObject gameUnlockAwardObject;
	private GameObject gameUnlockText;
	private GameObject gameCardObject;
	private ProgressCard gameCard;

	private GameObject slmUnlockAwardObject;
	private GameObject slmUnlockText;

	private GameObject autoSpinUnlockAwardObject;
	private tk2dTextMesh autoSpinNumberText;

	private GameObject lineBetUnlockAwardObject;
	private tk2dTextMesh lineBetAmountText;

	protected override void Awake()
	{		
		base.Awake();
		
		// Child game object references. Game unlock...
		gameUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/GameUnlockAward");
		gameUnlockText = GameObjectUtils.GetChildGameObjectByName(gameUnlockAwardObject, "GameText");
		gameCardObject = GameObjectUtils.GetChildGameObjectByName(gameUnlockAwardObject, "GameCard");
		gameCard = gameCardObject.GetComponent<ProgressCard>();
		// Every award starts hidden. DisplayUnlockedItem or HideAllUnlockables later decides which
		// ones are visible.
		gameUnlockAwardObject.SetActive(false);

		// Child game object references. SLM unlock...
		slmUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/SLMUnlockAward");
		slmUnlockText = GameObjectUtils.GetChildGameObjectByName(slmUnlockAwardObject, "SLMText");
		slmUnlockAwardObject.SetActive(false);

		// Child game object references. AutoSpin unlock...
		autoSpinUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/AutoSpinUnlockAward");
		autoSpinNumberText = GameObjectUtils.GetChildGameObjectByName(autoSpinUnlockAwardObject, "FakeAutoSpinButton/Text").GetComponent<tk2dTextMesh>();
		autoSpinUnlockAwardObject.SetActive(false);

		// Child game object references. Line Bet unlock...
		lineBetUnlockAwardObject = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerContentArea/ChangeableAward/LineBetUnlockAward");
		lineBetAmountText = GameObjectUtils.GetChildGameObjectByName(lineBetUnlockAwardObject, "BetBox/BetAmount/Text").GetComponent<tk2dTextMesh>();
		lineBetUnlockAwardObject.SetActive(false);

		// Listen for the deletion of cached AB
		EventManager.AssetBundleCacheClean += RefreshGameCard;
	}

	protected override void OnDestroy()
	{
		// Stop listening for the deletion of cached AB
		EventManager.AssetBundleCacheClean -= RefreshGameCard;

		base.OnDestroy();
	}

	// Display - Game Unlock
	private void DisplayGameUnlock()
	{
		string gameId = GameManager.GetInstance().GetGameUnlockedAtLevel(nextLevel);
		gameUnlockAwardObject.transform.localScale = Vector3.zero;
		gameUnlockAwardObject.SetActive(true);
		GameCardData gameCardData = GameManager.GetInstance().GetGameCard(gameId);
		// Some games may have no card data. In that case gameCard is set to null, and
		// RefreshGameCard checks for that before touching it.
		if (gameCardData != null)
		{
			gameCard = gameCardObject.GetComponent<ProgressCard>();
			gameCard.Init(gameCardData);
			gameCard.DownloadIfRequired();
		}
		else
		{
			gameCard = null;
		}

		GoTween tween = gameUnlockAwardObject.transform.scaleTo(GAME_CARD_SCALE_SPEED, GAME_CARD_SCALE);
		tween.easeType = GoEaseType.BounceOut;
		tween.pause();
		EffectsManager.GetInstance().ForceTweenPlay(tween);

		// Adjust text wrapping
		xpToLevelText.wordWrapWidth = 750;
		xpToLevelText.Commit();
	}

	// Display - MLM Unlock
	private void DisplayMLMUnlock()
	{
		slmUnlockAwardObject.transform.localScale = Vector3.zero;
		slmUnlockAwardObject.SetActive(true);

		// Unlike the level-up dialog, the bonus machine card here scales to the same 0.75 size as
		// the game card.
		GoTween tween = slmUnlockAwardObject.transform.scaleTo(GAME_CARD_SCALE_SPEED, GAME_CARD_SCALE);
		tween.easeType = GoEaseType.BounceOut;
		tween.pause();
		EffectsManager.GetInstance().ForceTweenPlay(tween);
	}

	/// Handler for when a cached AB is deleted.  Only the Game card uses ABs in this view.
	private void RefreshGameCard()
	{
		// The check is needed because DisplayGameUnlock clears gameCard when a game has no card
		// data.
		if (this.gameCard != null)
		{
			this.gameCard.Refresh();
		}
	}

	// Display - AutoSpin Unlock
	private void DisplayAutoSpinUnlock()
	{
		// Hide new game text
		if (gameUnlockText != null && gameUnlockText.activeSelf)
		{
			gameUnlockText.SetActive(false);
		}
		// Hide SLM text
		if (slmUnlockText != null && slmUnlockText.activeSelf)
		{
			slmUnlockText.SetActive(false);
		}
		int autoSpinAmmount = GameManager.GetInstance().GetAutoSpinUnlockedAtLevel(nextLevel);
		autoSpinUnlockAwardObject.SetActive(true);
		tk2dTextMeshUtils.SetText(autoSpinNumberText, autoSpinAmmount.ToString());
	}

	// Display - LineBet Unlock
	private void DisplayLineBetUnlock()
	{
		// Hide new game text
		if (gameUnlockText != null && gameUnlockText.activeSelf)
		{
			gameUnlockText.SetActive(false);
		}
		// Hide SLM text
		if (slmUnlockText != null && slmUnlockText.activeSelf)
		{
			slmUnlockText.SetActive(false);
		}
		long lineBetAmmount = GameManager.GetInstance().GetLineBetUnlockedAtLevel(nextLevel);
		lineBetUnlockAwardObject.SetActive(true);
		tk2dTextMeshUtils.SetText(lineBetAmountText, lineBetAmmount.ToString());
	}

	// Base Override - Display the rewward information specific to this unlock
	protected override void DisplayUnlockedItem()
	{
		base.DisplayUnlockedItem();

		// Only one card is shown: a game unlock wins over the bonus machine.
		if (GameManager.GetInstance().IsGameUnlockedAtLevel(nextLevel)) {
			DisplayGameUnlock();
		} else if(GameManager.GetInstance().IsMLMUnlockedAtLevel(nextLevel)) {
			DisplayMLMUnlock();
		}

		// Only one of these is shown: a line bet unlock wins over an auto-spin unlock.
		if (GameManager.GetInstance().IsLineBetUnlockedAtLevel(nextLevel))
		{
			DisplayLineBetUnlock();
		}
		else if(GameManager.GetInstance().IsAutoSpinUnlockedAtLevel(nextLevel))
		{
			DisplayAutoSpinUnlock();
		}
	}

	// Base Override - Hide all unlockables, regardless of actual unlock states
	protected override void HideAllUnlockables()
	{
		// Every award object is turned off whatever the unlock state of nextLevel.
		base.HideAllUnlockables();
		slmUnlockAwardObject.SetActive(false);
		gameUnlockAwardObject.SetActive(false);
		autoSpinUnlockAwardObject.SetActive(false);
		lineBetUnlockAwardObject.SetActive(false);
	}
}
