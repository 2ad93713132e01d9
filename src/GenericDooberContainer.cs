using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Container script that is used to handle simple doober flight movements
// To use this script the Doober Object that is passed in must be a child of the object this class is a part of.
public class GenericDooberContainer : MonoBehaviour
{
	public GameObject	DooberCatMullRomPath;
	public GoEaseType	PathEasing;
	[Range(0.01f, 10.0f)]
	public float		DelayStart;
	public GameObject	EndPathTarget;
	[Range(0.01f, 10.0f)]
	public float		FlightTime = 1.0f;
	
	//Starts the process of rewarding user with a doober
	public virtual void StartDoober(System.Action DooberFinished = null, System.Action DooberStarted = null)
	{
		StartCoroutine(coDooberReward(DooberFinished, DooberStarted));
	}
	
	//Completes the doober reward process
	protected virtual IEnumerator coDooberReward(System.Action DooberFinished = null, System.Action DooberStarted = null)
	{	
		GameObject instantiantedPath = (GameObject)Instantiate(DooberCatMullRomPath);
		//Since we are instanting this object we shouldn't show it by default, this allows it to be calculated but we don't make it visible.
		instantiantedPath.SetActive(false);
		
		//This will reposition the path if needed, it allows
		//us to use paths that are generic and fit a variety of doobers
		instantiantedPath.transform.parent = EndPathTarget.transform;
		instantiantedPath.transform.localPosition = Vector3.zero;
		
		SplineCurveCatmullRom path = instantiantedPath.GetComponent<SplineCurveCatmullRom>();
		// Destroyed one second after the flight should end, leaving margin for the tween.
		Destroy(instantiantedPath,FlightTime + DelayStart + 1.0f);

		yield return new WaitForSeconds(DelayStart);
		
		if(DooberStarted != null)
		{
			DooberStarted();
		}
		
		// The first control point becomes the doober itself, so the path starts wherever it
		// currently is.
		path.controlPoints[0] = gameObject;
		GoTween DooberTween = Go.to
		(
			gameObject.transform,
			FlightTime,
			new GoTweenConfig().positionPath(new GoSpline(path.GetSplinePointList()), false, GoLookAtType.None)
		);
		
		DooberTween.easeType = PathEasing;
		yield return StartCoroutine(DooberTween.waitForCompletion());
		
		if(DooberFinished != null)
		{
			DooberFinished();
		}
	}
}
