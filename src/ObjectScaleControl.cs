using UnityEngine;
using System.Collections;

/// <summary>
/// Scales objectToMove through five timed steps, each step starting from the scale the previous one
/// left.
/// </summary>
public class ObjectScaleControl : MonoBehaviour {
	
	public GameObject objectToMove;
	public float startDelay;
	public Vector3 targetScale1;
	public float scalingDuration1 = 1;
	public Vector3 targetScale2;
	public float scalingDuration2 = 1;
	public Vector3 targetScale3;
	public float scalingDuration3 = 1;
	public Vector3 targetScale4;
	public float scalingDuration4 = 1;
	public Vector3 targetScale5;
	public float scalingDuration5 = 1;
	public bool resetScaleOnDisable = true;
	public float timeBetweenScaling1;
	public float timeBetweenScaling2;
	public float timeBetweenScaling3;
	public float timeBetweenScaling4;
	public bool loop;
	public float timeBetweenLoops;
	public bool ignorePause;
	
	private Vector3 startScale1;
	private Vector3 startScale2;
	private Vector3 startScale3;
	private Vector3 startScale4;
	private Vector3 startScale5;
	private float accumilatedTime;
	private float deltaTime;
	private float timeRatio;
	private float timeIncrement;
	private bool disabled = true;
	private GameObject obj;
	
	/// <summary>
	/// Only the first enable after a disable starts the sequence, so enabling twice in a row does
	/// not double it.
	/// </summary>
	void OnEnable()
	{
		obj = objectToMove.gameObject;
		if(obj != null)
			startScale1 = obj.transform.localScale;
		else
			startScale1 = new Vector3(1,1,1);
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
		if(resetScaleOnDisable)
			obj.transform.localScale = startScale1;
	}
	
	/// <summary>
	/// The start delay counts TimeManager's delta, and time past the delay carries over in
	/// timeIncrement.
	/// </summary>
	IEnumerator spawnTimer()
	{
		
		while(true)
		{
			timeIncrement += TimeManager.GetInstance().DeltaTime;
			if (timeIncrement >= startDelay)
			{
				timeIncrement -= startDelay; //this approach retains any extra time from the last frame calculation
				break;
			}
			
			yield return null;
		}
		
		// With loop on, each pass restarts from the scale that step five reached; startScale1
		// keeps the scale that a disable restores.
		Vector3 passStartScale = startScale1;
		do
		{
			yield return StartCoroutine(scaleObj(scalingDuration1, obj, passStartScale, targetScale1));
			startScale2 = obj.transform.localScale;
			// These pauses follow real time when ignorePause is set, otherwise scaled game time.
			yield return waitFor(timeBetweenScaling1);
			yield return StartCoroutine(scaleObj(scalingDuration2, obj, startScale2, targetScale2));
			startScale3 = obj.transform.localScale;
			yield return waitFor(timeBetweenScaling2);
			yield return StartCoroutine(scaleObj(scalingDuration3, obj, startScale3, targetScale3));
			startScale4 = obj.transform.localScale;
			yield return waitFor(timeBetweenScaling3);
			yield return StartCoroutine(scaleObj(scalingDuration4, obj, startScale4, targetScale4));
			startScale5 = obj.transform.localScale;
			yield return waitFor(timeBetweenScaling4);
			yield return StartCoroutine(scaleObj(scalingDuration5, obj, startScale5, targetScale5));
			passStartScale = obj.transform.localScale;
			yield return waitFor(timeBetweenLoops);
		}
		while(loop);
	}

	private object waitFor(float seconds)
	{
		return ignorePause ? (object)TimeManager.GetInstance().WaitForSecondsRealTime(seconds) : new WaitForSeconds(seconds);
	}

	/// <summary>
	/// The frame delta is read on every frame and added; e.g. duration 1 and delta 0.5 give
	/// ratios 0, 0.5 and 1, and the step ends exactly on its target.
	/// </summary>
	private IEnumerator scaleObj(float scalingDuration, GameObject obj, Vector3 startScale, Vector3 targetScale)
	{
		timeIncrement = 0;
		accumilatedTime = 0;
		
		
		do
		{
			timeRatio = scalingDuration > 0 ? accumilatedTime/scalingDuration : 1;
			obj.transform.localScale = Vector3.Lerp(startScale, targetScale, timeRatio);
			if(ignorePause)
				deltaTime = TimeManager.GetInstance().DeltaTime;
			else
				deltaTime = Time.deltaTime;
			accumilatedTime += deltaTime;
			yield return null;
		}
		while(accumilatedTime <= scalingDuration);
		obj.transform.localScale = targetScale;
	}
	
}
