/*
 * Drives the hopper part of the bingo progress dialog: it shows queued hopper balls in fixed
 * spots, plays balls one at a time onto a card, and updates the play button. SetupBingoHopperView
 * must run first, because it stores the hopper and dialog that the other methods read.
 * coRunPlaySequence gets the played balls and a runtime progress object from the controller,
 * shuffles the balls, and for each one hides a hopper spot, marks the ball, picks a timing state
 * and spawns a tube ball. It then starts coBallPlaceFlow without waiting, so several balls can be
 * in flight at once. coBallPlaceFlow animates a hit onto its card spot or a miss off to the side,
 * fires the completion callback for the chosen ball, and destroys the ball. BallsInMotion tracks
 * every live ball so that DestroyBallsInMotion can clear them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models;

public class BingoHopperView : MonoBehaviour
{
	public ScalingButton PlayButton;

	public tk2dSprite PlayButtonSprite;
	public GameObject PlayButtonEffect;
	public tk2dTextMesh PlayButtonText;

	public List<BingoBallView> BallSpots = new List<BingoBallView>();
	public GameObject BallStartPoint;
	public GameObject ExitPoint;
	public Animator HornEffect;


	private BingoBallHopper BallHopper;

	/// <summary>
	/// Example: a threshold of 10 with 7 balls in the hopper produces "NEED\n3".
	/// </summary>
	private string PlayButtonTextFormatString = "NEED\n{0}";

	/// <summary>
	/// Holds the spots currently showing a hopper ball, in fill order. Spots are dequeued from the
	/// front as balls are played.
	/// </summary>
	private Queue<BingoBallView> ActiveBallSpots = new Queue<BingoBallView>();
	/// <summary>
	/// Holds tube balls created by AddTubeBall that have not yet been destroyed by coBallPlaceFlow
	/// or DestroyBallsInMotion.
	/// </summary>
	private List<BingoBallView> BallsInMotion = new List<BingoBallView>();

	/// <summary>
	/// Set through PlayBingo's out parameter and shared by every placement coroutine of the current
	/// sequence.
	/// </summary>
	private BingoCardProgress runtimeProgress;

	private BingoProgressDialog dialog;

	/// <summary>
	/// Selects which horn-to-board time the ball's animations use.
	/// </summary>
	public enum PlayState{
		Normal,
		Anticipation,
		Bingo
	}

	/// <summary>
	/// Peeks every ball in the hopper. When there are more balls than spots, only the last
	/// BallSpots.Count balls are shown. For example, 12 balls and 8 spots give startDelta 4, so
	/// spots 0 to 7 show balls 4 to 11. Spots past bound are left untouched.
	/// </summary>
	public void SetupBingoHopperView(BingoBallHopper hopper, BingoProgressDialog d) {
		dialog = d;
		BallHopper = hopper;
		int[] activeBalls = BallHopper.PeekNextXBalls (BallHopper.GetHopperCount());
		int bound = activeBalls.Length > BallSpots.Count ? BallSpots.Count : activeBalls.Length;
		ActiveBallSpots.Clear ();

		int startDelta = activeBalls.Length > BallSpots.Count ? activeBalls.Length - BallSpots.Count : 0;
		
		for (int i = 0; i < bound; i++) {
			BallSpots [i].gameObject.SetActive (true);
			BallSpots [i].SetupBall (activeBalls [i + startDelta], hopper.Controller.AssetConfig, 1f);
			ActiveBallSpots.Enqueue (BallSpots [i]);
		}
		
		SetButtonState ();
	}
	

	/// <summary>
	/// Destroys the flying balls and hides every spot still queued, leaving both collections empty.
	/// </summary>
	public void DestroyBallsInMotion(){
		foreach (BingoBallView ball in BallsInMotion) {
			DestroyImmediate (ball.gameObject);
		}
		BallsInMotion.Clear ();
		while (ActiveBallSpots.Count > 0) {
			BingoBallView ball = ActiveBallSpots.Dequeue ();
			ball.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// The returned Coroutine ends after the last spawn delay; the per-ball placement coroutines
	/// run separately and can still be animating afterwards.
	/// </summary>
	public Coroutine RunPlaySequence (BingoController ctrl, BingoCardView cardView, Action<List<List<BingoBoardPosition>>> bingoObjectiveComplete) {
		return StartCoroutine (coRunPlaySequence (ctrl, cardView, bingoObjectiveComplete));
	}

	IEnumerator coRunPlaySequence (BingoController ctrl, BingoCardView cardView, Action<List<List<BingoBoardPosition>>> bingoObjectiveComplete) {

		List<int> fullPlayList = ctrl.PlayBingo (out runtimeProgress);
		fullPlayList.Shuffle ();
		string ballList = string.Empty;
		foreach (int playBall in fullPlayList) {
			ballList += playBall.ToString () + ", ";
		}
		Debug.Log ("Play List: " + ballList);
		ctrl.Progress.Card.PrintToLog();
		// Counts the balls left after the current one. The while loop keeps the queue no larger
		// than this count. With 5 balls and 5 spots, the first ball leaves 4 spots; with 12 balls
		// and 8 spots, no spot hides until the counter drops below 8.
		int currentCounter = fullPlayList.Count;
		PlayButtonEffect.SetActive(false);
		bool hasAnticipationHornPlayed = false;
		bool hasBingoFoundHornPlayed = false;
		for (int ballIndex=0; ballIndex<fullPlayList.Count; ballIndex++) {
			currentCounter--;
			while (currentCounter < ActiveBallSpots.Count) {
				BingoBallView ball = ActiveBallSpots.Dequeue ();
				ball.gameObject.SetActive (false);
			}
			runtimeProgress.MarkBallOnCard(fullPlayList[ballIndex]);
			int anticipationSpotCount = runtimeProgress.GetBingoAnticipationSpotCount();
			List<List<BingoBoardPosition>> bingosThisRound = runtimeProgress.GetBingos();
			int bingosFound = bingosThisRound.Count;


			PlayState state = PlayState.Normal;
			
			float animationTime = 0;
			// Reaching BingoObjective selects Bingo timing. The first ball that yields
			// anticipation spots uses base timing and only sets the flag; later balls with
			// anticipation spots use Anticipation timing.
			if (bingosFound >= ctrl.Config.BingoObjective)
			{
				animationTime = ctrl.AssetConfig.AnimationBingoFoundHornToBoardTime;
				state = PlayState.Bingo;
			}
			else if (hasAnticipationHornPlayed && anticipationSpotCount > 0)
			{
				animationTime = ctrl.AssetConfig.AnimationAnticipationHornToBoardTime;
				state = PlayState.Anticipation;
			}
			else
			{
				if (anticipationSpotCount > 0) {
					hasAnticipationHornPlayed = true;
				}
				animationTime = ctrl.AssetConfig.AnimationBaseHornToBoardTime;
				state = PlayState.Normal;
			}
			
			BingoBallView ballObj = AddTubeBall (fullPlayList [ballIndex], animationTime);

			// Sounds are muted once the dialog reports a bingo found.
			if(!dialog.BingoFound)
			{
				SoundManager.GetInstance().PlaySoundEffect(ctrl.AssetConfig.SFX_BallInTube);
			}
			
			// Marks the ball that fires the completion callback: the first ball whose marking
			// reaches BingoObjective, or the final ball when no bingo was found at all. If the
			// last ball ends with some bingos but fewer than the objective, neither branch sets
			// it.
			bool bingoActionBall = false;
			if(bingosFound >= ctrl.Config.BingoObjective)
			{
				if(!hasBingoFoundHornPlayed)
				{
					hasBingoFoundHornPlayed = true;
					bingoActionBall = true;
				}
			}
			else if (ballIndex == (fullPlayList.Count - 1) && bingosFound == 0 && !hasBingoFoundHornPlayed) //this should only happen if there is no bingo to begin with
			{
				bingoActionBall = true;
			}
			// The coroutine is started without yielding. Its code up to the first yield runs right
			// away, so the progress queries it makes see the card exactly as it stands after this
			// ball.
			StartCoroutine (coBallPlaceFlow (currentCounter, state, ctrl, ballObj, cardView, bingoObjectiveComplete, bingoActionBall));
			
			// Example: a base time of 1.0 with a variance of 0.2 waits a random 0.8 to 1.2 seconds
			// before the next ball spawns.
			float time = animationTime + UnityEngine.Random.Range(-ctrl.AssetConfig.AnimationHopperBallSpawnVarianceTime, ctrl.AssetConfig.AnimationHopperBallSpawnVarianceTime);
			yield return TimeManager.GetInstance().WaitForSecondsRealTime (time);
		}
	}
	
	IEnumerator coBallPlaceFlow (int currentCounter, PlayState playState, BingoController ctrl, BingoBallView ballObj, BingoCardView cardView, Action<List<List<BingoBoardPosition>>> bingoObjectiveComplete, bool bingoActionBall = false)
	{
		// Only the action ball needs the bingo list; for the other balls it stays null and the
		// callback is not invoked.
		List<List<BingoBoardPosition>> bingosThisRound = null;
		if (bingoActionBall) {
			bingosThisRound = runtimeProgress.GetBingos();
		}
		List<BingoBoardPosition> currentAnticipationSpots = runtimeProgress.GetBingoAnticipationSpots();
		List<BingoBoardPosition> currentBingoDaubSpots = runtimeProgress.GetBingoAnticipationDaubSpots();
		float xTime = 0;
		// Recomputes the same horn-to-board time that coRunPlaySequence chose for this state.
		switch (playState) {
		case PlayState.Anticipation:
			xTime = ctrl.AssetConfig.AnimationAnticipationHornToBoardTime;
			break;
		case PlayState.Bingo:
			xTime = ctrl.AssetConfig.AnimationBingoFoundHornToBoardTime;
			break;
		case PlayState.Normal:
			xTime = ctrl.AssetConfig.AnimationBaseHornToBoardTime;
			break;
		default:
			xTime = ctrl.AssetConfig.AnimationBaseHornToBoardTime;
			break;
		}

		// Waits each frame until the tube animation finishes before the horn and the flight begin.
		while (!ballObj.IsTubeBallAnimationFinished()) {
			yield return null;
		}

		HornEffect.Play("hornanim", -1, 0f);


		if(!dialog.BingoFound)
		{
			SoundManager.GetInstance().PlaySoundEffect(ctrl.AssetConfig.SFX_Horn[UnityEngine.Random.Range(0, ctrl.AssetConfig.SFX_Horn.Count)]);
		}

		// Shows how many balls remain once this one lands.
		tk2dTextMeshUtils.SetText (PlayButtonText, currentCounter.ToString());
		//check for empty stroke
		if (runtimeProgress.Card.IsNumberOnCard (ballObj.BallNumber)) {
			BingoBoardPosition numberPos = runtimeProgress.Card.FindPositionOfBall (ballObj.BallNumber);
			Vector3 numberLocation = cardView.GetBingoSpotPosition(numberPos);
			// Takes the x halfway between the ball and the spot. A spot at x 4 and a ball at x 0
			// give 4 - 4 * 0.5 = 2. The y is the spot's height plus a random arc offset.
			float xFirstHalf = (numberLocation.x - ((numberLocation.x - ballObj.transform.position.x) * 0.5f));
			Vector3 midPoint = new Vector3 (xFirstHalf, numberLocation.y + UnityEngine.Random.Range (BallHopper.Controller.AssetConfig.BallArcCenterPointLowerRange, BallHopper.Controller.AssetConfig.BallArcCenterPointUpperRange), numberLocation.z);
			// Duration is the two straight-segment lengths divided by speed, then scaled by xTime.
			// A length of 10 at speed 5 gives 2, and with an xTime of 1.5 that becomes 3 seconds.
			float xDistance = Vector3.Distance(ballObj.transform.position, midPoint) + Vector3.Distance (midPoint, numberLocation);
			float time = xDistance / BallHopper.Controller.AssetConfig.AnimationBallFromHopperSpeed;
			time *= xTime;
			AutoRotate rotateComp = ballObj.meshRend.gameObject.AddComponent<AutoRotate> ();
			rotateComp.RotateSpeedX = UnityEngine.Random.Range (-300f, 300f);
			rotateComp.RotateSpeedY = UnityEngine.Random.Range (-300f, 300f);
			rotateComp.RotateSpeedZ = UnityEngine.Random.Range (BallHopper.Controller.AssetConfig.AnimationBallRotationLowerRange, BallHopper.Controller.AssetConfig.AnimationBallRotationUpperRange);
			GoSpline spline = new GoSpline(new List<Vector3>{ballObj.transform.position, midPoint, numberLocation}, false);
			
			var tween = new GoTween(ballObj.transform, time, new GoTweenConfig().positionPath(spline, false));
			tween.SetEaseFunction(TrajectoryEaseOutIn);
			EffectsManager.GetInstance().ForceTweenPlay(tween);
			
			// Scale-up takes 45% of the time, the pause 10% and the scale-down 45%, so the
			// sequence spans the same duration as the path tween.
			GoTween scaleUpBall = ballObj.transform.scaleTo (time * 0.45f, BallHopper.Controller.AssetConfig.AnimationBallToSpotMaxScale);
			scaleUpBall.easeType = GoEaseType.ExpoOut;
			EffectsManager.GetInstance().ForceTweenPlay(scaleUpBall);
			
			yield return StartCoroutine (scaleUpBall.waitForCompletion ());

			yield return TimeManager.GetInstance().WaitForSecondsRealTime(time * 0.1f);
			GoTween scaleDownBall = ballObj.transform.scaleTo (time * 0.45f, BallHopper.Controller.AssetConfig.AnimationBallToSpotMinScale);
			scaleDownBall.easeType = GoEaseType.ExpoIn;
			EffectsManager.GetInstance().ForceTweenPlay(scaleDownBall);
			
			yield return StartCoroutine (scaleDownBall.waitForCompletion ());
			// The ball is hidden before the spot is daubed so both are never shown together.
			ballObj.gameObject.SetActive (false);
			
			cardView.DaubBingoSpot (numberPos);
			cardView.ShowAnticipationSpots (currentAnticipationSpots, currentBingoDaubSpots);
			yield return TimeManager.GetInstance().WaitForSecondsRealTime(1);
		} else {
			//miss!
			Vector3 missXY = new Vector3(ExitPoint.transform.position.x + UnityEngine.Random.Range (BallHopper.Controller.AssetConfig.BallMissXLowerRange, BallHopper.Controller.AssetConfig.BallMissXUpperRange), ExitPoint.transform.position.y + UnityEngine.Random.Range (BallHopper.Controller.AssetConfig.BallMissLowerRange, BallHopper.Controller.AssetConfig.BallMissUpperRange), ExitPoint.transform.position.z);
			AutoRotate rotateComp = ballObj.meshRend.gameObject.AddComponent<AutoRotate> ();
			rotateComp.RotateSpeedY = UnityEngine.Random.Range (-300f, 300f);
			rotateComp.RotateSpeedX = UnityEngine.Random.Range (BallHopper.Controller.AssetConfig.AnimationBallRotationLowerRange, BallHopper.Controller.AssetConfig.AnimationBallRotationUpperRange);
			rotateComp.RotateSpeedZ = UnityEngine.Random.Range (-300f, 300f);
			
			// The move takes half of xTime while the scale-up spans all of it; only the move is
			// waited on before the explode.
			GoTween moveTween = ballObj.transform.positionTo (xTime * 0.5f, missXY);
			moveTween.easeType = GoEaseType.ExpoOut;
			EffectsManager.GetInstance().ForceTweenPlay(moveTween);
			
			GoTween scaleUpBall = ballObj.transform.scaleTo (xTime, BallHopper.Controller.AssetConfig.AnimationBallToSpotMaxScale);
			scaleUpBall.easeType = GoEaseType.ExpoOut;
			EffectsManager.GetInstance().ForceTweenPlay(scaleUpBall);
			
			yield return StartCoroutine (moveTween.waitForCompletion ());
			
			yield return null;


			if(!dialog.BingoFound)
			{
				SoundManager.GetInstance().PlaySoundEffect(ctrl.AssetConfig.SFX_NoDaub);
			}

			yield return ballObj.ExplodeBall ();

			//avoid tearing on the last ball
			yield return TimeManager.GetInstance().WaitForSecondsRealTime(1);
		}
		// Fires only after this ball's animation has finished, passing the bingo list captured at
		// its start.
		if (bingoActionBall) {
			bingoObjectiveComplete(bingosThisRound);
		}
		
		// Removed from tracking before being destroyed, so DestroyBallsInMotion never touches a
		// destroyed ball.
		BallsInMotion.Remove (ballObj);
		DestroyImmediate (ballObj.gameObject);
	}

	private string GetFormattedPlayButtonString () {
		return string.Format (PlayButtonTextFormatString, (BallHopper.GetBallThresholdNeededToPlay () - BallHopper.GetHopperCount ()).ToString ());
	}
	
	/// <summary>
	/// Spawns the ball at ExitPoint's local origin with unit scale and registers it in
	/// BallsInMotion so cleanup can find it.
	/// </summary>
	private BingoBallView AddTubeBall (int Number, float animationTime) {
		BingoBallView ballView = GameObject.Instantiate (BallHopper.Controller.AssetConfig.DialogBingoBall).GetComponent<BingoBallView>();
		ballView.SetupBall (Number, BallHopper.Controller.AssetConfig, animationTime);
		
		ballView.transform.SetParent (ExitPoint.transform);
		ballView.transform.localPosition = Vector3.zero;
		ballView.transform.localScale = Vector3.one;
		BallsInMotion.Add (ballView);
		ballView.gameObject.SetActive (true);
		
		return ballView;
	}
	
	/// <summary>
	/// A releasable hopper shows "PLAY", the effect and a green tint; otherwise the button shows
	/// the NEED count in white.
	/// </summary>
	private void SetButtonState()
	{
		if (BallHopper.CanReleaseHopper ()) {
			tk2dTextMeshUtils.SetText (PlayButtonText, "PLAY");
			PlayButtonEffect.SetActive(true);
			PlayButtonSprite.color = new Color (0.294117659f, 1, 0.501960814f);
		} else {
			string newButtonText = GetFormattedPlayButtonString ();
			tk2dTextMeshUtils.SetText (PlayButtonText, newButtonText);
			PlayButtonEffect.SetActive(false);
			PlayButtonSprite.color = Color.white;
		}
	}
	
	/// <summary>
	/// Uses the (t, b, c, d) easing signature with t normalized by d. The polynomial coefficients
	/// sum to 1.0, so t = 0 returns b and t = d returns b + c.
	/// </summary>
	private float TrajectoryEaseOutIn(float t, float b, float c, float d){
		t /= d;
		float tt = t*t;
		float ttt = tt*t;
		return b + c * (0.65f*ttt*tt + -2.6f*tt*tt + 4.7f*ttt + -3.9f*tt + 2.15f*t);
	}
}
