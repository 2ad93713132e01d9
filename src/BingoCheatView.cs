/*
 * Holds the inspector references for a cheat panel: a controller, a close button, two sub-views
 * (game cheats and animation cheats), and increment and toggle widgets for game-state and
 * animation tuning values. ShowCheatView calls UpdateView, whose body is empty, and then activates
 * the panel; HideCheatView deactivates it. ShowAnimationConfig switches between the two sub-views
 * so that only one of them is active at a time.
 */
using UnityEngine;

public class BingoCheatView : MonoBehaviour
{
	/// <summary>
	/// Assigned in the inspector; nothing in this class reads it.
	/// </summary>
	public BingoCheatController controller;
	
	public ScalingButton CloseButton;
	public GameObject AnimationView;
	public GameObject GameCheatView;
	
	public GameObject FakeServerConfig;
	
	//GAME STATE CHEATS
	public BingoCheatIntIncrementButtons	MinBetLevel;
	public BingoCheatFloatIncrementButtons	BallDropPercentage;
	public BingoCheatFloatIncrementButtons	BallDropBetLevelIncrease;
	public BingoCheatDecimalIncrementButtons 	BetContribution;
	public BingoCheatIntIncrementButtons	NumOfBingos;
	public BingoCheatIntIncrementButtons	BallPlacementThreshold;
	public BingoCheatToggleButton			ResetGameButton;
	public BingoCheatToggleButton			ResetConfigButton;
	public BingoCheatSpecialtyIntControlButtons FillHopper;
	public BingoCheatSpecialtyIntControlButtons	FillHopperMinus1;
	public BingoCheatToggleButton			ForceBallNextSpin;
	public BingoCheatToggleButton			PlayersCanLose;
	
	//ANIMATION STATE CHEATS
	public BingoCheatToggleButton			AnimationConfigToggleButton;
	public BingoCheatFloatIncrementButtons	HopperBallSpawnVarianceTime;
	public BingoCheatFloatIncrementButtons	BaseHornToBoardTime;
	public BingoCheatFloatIncrementButtons 	AnticipationHornToBoardTime;
	public BingoCheatFloatIncrementButtons	BingoFoundToBoardTime;
	public BingoCheatFloatIncrementButtons	BallAcrCenterPointLowerRange;
	public BingoCheatFloatIncrementButtons	BallAcrCenterPointUpperRange;
	public BingoCheatFloatIncrementButtons	BallMissLowerRange;
	public BingoCheatFloatIncrementButtons	BallMissUpperRange;
	public BingoCheatFloatIncrementButtons	BallToSpotMaxScale;
	public BingoCheatFloatIncrementButtons	BallToSpotMinScale;
	public BingoCheatFloatIncrementButtons	BallRotationLowerRange;
	public BingoCheatFloatIncrementButtons	BallRotationUpperRange;
	public BingoCheatFloatIncrementButtons	TimeToHoldMoreBallMsg;
	public BingoCheatFloatIncrementButtons	TimeBetweenHoldMoreBallMsg;
	public BingoCheatFloatIncrementButtons	SymbolRiseAmount;
	public BingoCheatFloatIncrementButtons	SymbolScaleUpAmount;
	public BingoCheatFloatIncrementButtons	SymbolFinalScaleAmount;
	public BingoCheatFloatIncrementButtons	Symbol2AccumFlyTime;
	public BingoCheatFloatIncrementButtons	SymbolScaleUpTime;
	public BingoCheatFloatIncrementButtons	FakeSymbolChance;
	
	/// <summary>
	/// The BaseButton parameter fits a button callback signature and is not read. UpdateView runs
	/// before the object is activated, so anything it sets is already in place on the first visible
	/// frame.
	/// </summary>
	public void ShowCheatView(BaseButton btn)
	{
		UpdateView();
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Only deactivates the panel's own GameObject; the sub-view choice made by ShowAnimationConfig
	/// stays as it was for the next ShowCheatView.
	/// </summary>
	public void HideCheatView(BaseButton btn)
	{
		gameObject.SetActive(false);
	}
	
	private void UpdateView()
	{
	}

	/// <summary>
	/// When show is true, AnimationView is activated and GameCheatView is hidden, and false does
	/// the reverse. The argument is returned unchanged.
	/// </summary>
	private bool ShowAnimationConfig(bool show){
		AnimationView.SetActive (show);
		GameCheatView.SetActive (!show);
		return show;
	}
}
