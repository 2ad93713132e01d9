/*
 * Coroutines that ease a GameObject's local position or scale toward a target over a given time,
 * then call an optional callback; the caller must run them, e.g. with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class Tweener
{
	public delegate void OnComplete();

	public IEnumerator MoveTo(GameObject moveSubject, Vector3 targetLocation, float time = 1, OnComplete completeCallback = null)
	{
		float timeAccumulated = 0;
		// With time zero or less the position is set at once, the loop is skipped and the callback runs at once.
		if(time <= 0)
		{
			moveSubject.transform.localPosition = targetLocation;
		}
		while(timeAccumulated < time)
		{
			// Each frame lerps from the current, already moved position, so the motion slows near
			// the end and can stop short of the target.
			moveSubject.transform.localPosition = Vector3.Lerp(moveSubject.transform.localPosition, targetLocation, timeAccumulated / time);
			timeAccumulated += Time.deltaTime;

			yield return null;
		}

		if(completeCallback != null)
		{
			completeCallback();
		}
	}

	public IEnumerator ScaleTo(GameObject scaleSubject, Vector3 targetScale, float time = 1, OnComplete completeCallback = null)
	{
		float timeAccumulated = 0;
		if(time <= 0)
		{
			scaleSubject.transform.localScale = targetScale;
		}
		while(timeAccumulated < time)
		{
			scaleSubject.transform.localScale = Vector3.Lerp(scaleSubject.transform.localScale, targetScale, timeAccumulated / time);
			timeAccumulated += Time.deltaTime;

			// ScaleTo resumes after each physics step rather than each frame.
			yield return new WaitForFixedUpdate();
		}
		
		if(completeCallback != null)
		{
			completeCallback();
		}
	}
}
