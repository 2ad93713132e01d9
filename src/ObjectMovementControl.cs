/*
 * Moves a GameObject's local position through five timed linear legs after a start delay,
 * optionally repeating. OnEnable records the start position and launches spawnTimer. That
 * coroutine runs moveObj for each leg, starting each one from wherever the previous leg left the
 * object, with waitFor pauses in between. OnDisable stops the coroutines, clears the timing fields
 * and can restore startLocation1.
 */
using UnityEngine;
using System.Collections;

public class ObjectMovementControl : MonoBehaviour {
	
	public GameObject objectToMove;
	public float startDelay;
	public Vector3 targetLocation1;
	public float movementDuration1 = 1;
	public Vector3 targetLocation2;
	public float movementDuration2 = 1;
	public Vector3 targetLocation3;
	public float movementDuration3 = 1;
	public Vector3 targetLocation4;
	public float movementDuration4 = 1;
	public Vector3 targetLocation5;
	public float movementDuration5 = 1;
	public bool resetLocationOnDisable = true;
	public float timeBetweenMovement1;
	public float timeBetweenMovement2;
	public float timeBetweenMovement3;
	public float timeBetweenMovement4;
	public bool loop;
	public float timeBetweenLoops;
	public bool ignorePause;
	
	private Vector3 startLocation1;
	private Vector3 startLocation2;
	private Vector3 startLocation3;
	private Vector3 startLocation4;
	private Vector3 startLocation5;
	private float accumilatedTime;
	private float deltaTime;
	private float timeRatio;
	private float timeIncrement;
	private bool disabled = true;
	private GameObject obj;
	
	void OnEnable()
	{
		obj = objectToMove.gameObject;
		if(obj != null)
			startLocation1 = obj.transform.localPosition;
		else
			startLocation1 = new Vector3(0,0,0);
		// disabled starts true and OnDisable sets it again, so each enable launches exactly one
		// spawnTimer.
		if(disabled)
			StartCoroutine(spawnTimer());
		disabled = false;
	}

	void OnDisable()
	{
		StopAllCoroutines();
		disabled = true;
		accumilatedTime = 0;
		deltaTime = 0;
		timeRatio = 0;
		timeIncrement = 0;
		if(resetLocationOnDisable)
			obj.transform.localPosition = startLocation1;
	}

	IEnumerator spawnTimer()
	{
		
		while(true)
		{
			// The start delay is always measured with TimeManager's DeltaTime, whatever
			// ignorePause says.
			timeIncrement += TimeManager.GetInstance().DeltaTime;
			if (timeIncrement >= startDelay)
			{
				timeIncrement -= startDelay; //this approach retains any extra time from the last frame calculation
				break;
			}
			
			yield return null;
		}
		
		do
		{
			yield return StartCoroutine(moveObj(movementDuration1, obj, startLocation1, targetLocation1));
			startLocation2 = obj.transform.localPosition;
			// These pauses follow real time when ignorePause is set, otherwise scaled game time.
			yield return waitFor(timeBetweenMovement1);
			yield return StartCoroutine(moveObj(movementDuration2, obj, startLocation2, targetLocation2));
			startLocation3 = obj.transform.localPosition;
			yield return waitFor(timeBetweenMovement2);
			yield return StartCoroutine(moveObj(movementDuration3, obj, startLocation3, targetLocation3));
			startLocation4 = obj.transform.localPosition;
			yield return waitFor(timeBetweenMovement3);
			yield return StartCoroutine(moveObj(movementDuration4, obj, startLocation4, targetLocation4));
			startLocation5 = obj.transform.localPosition;
			yield return waitFor(timeBetweenMovement4);
			yield return StartCoroutine(moveObj(movementDuration5, obj, startLocation5, targetLocation5));
			// Overwriting startLocation1 here makes the next pass start where leg five ended. A
			// later disable then restores this position rather than the one captured on enable.
			startLocation1 = obj.transform.localPosition;
			yield return waitFor(timeBetweenLoops);
		}
		while(loop);
	}

	/// <summary>
	/// Typed as object so that a single expression can yield either TimeManager's real-time wait or
	/// a WaitForSeconds.
	/// </summary>
	private object waitFor(float seconds)
	{
		return ignorePause ? (object)TimeManager.GetInstance().WaitForSecondsRealTime(seconds) : new WaitForSeconds(seconds);
	}

	/// <summary>
	/// The frame delta is read on every frame of this step, and the step ends exactly on its
	/// target.
	/// </summary>
	private IEnumerator moveObj(float movementDuration, GameObject obj, Vector3 startLoc, Vector3 targetLoc)
	{
		timeIncrement = 0;
		accumilatedTime = 0;
		
		
		do
		{
			// Vector3.Lerp clamps the ratio to 0..1. With duration 1 and a steady delta of 0.25,
			// the ratios are 0, 0.25, 0.5, 0.75 and 1. The loop still runs at 1.0 because the test
			// is <=, and it exits once the total reaches 1.25.
			timeRatio = accumilatedTime/movementDuration;
			obj.transform.localPosition = Vector3.Lerp(startLoc, targetLoc, timeRatio);
			if(ignorePause)
				deltaTime = TimeManager.GetInstance().DeltaTime;
			else
				deltaTime = Time.deltaTime;
			accumilatedTime += deltaTime;
			yield return null;
		}
		while(accumilatedTime <= movementDuration);
		// This snap is needed when the deltas do not land on the duration. With a delta of 0.3,
		// the last ratio drawn is 0.9 before the total reaches 1.2 and the loop exits.
		obj.transform.localPosition = targetLoc;
	}
	
}
