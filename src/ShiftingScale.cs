using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Drifts this object's local scale toward a new target each cycle, either random per axis between
/// the two boundaries or alternately each boundary when ping-ponging.
/// </summary>
public class ShiftingScale : MonoBehaviour
{
	#region Enums
	public enum ScaleEase
	{
		Linear,
		Exponential,
		EaseIn,
		EaseOut,
		EaseInOut,
		EaseInOutSmoother
	}
	#endregion
	#region Public Variables
	public Vector3 scaleBoundaryOne = new Vector3(1,1,1);
	/// <summary>
	/// Defaults keep z at 1 on both boundaries, so z never changes unless these are edited.
	/// </summary>
	public Vector3 scaleBoundaryTwo = new Vector3(5,5,1);
	public float minScalingDuration = 1.0F;
	public float maxScalingDuration = 3.0F;
	public bool randomStartingScale = false;
	public bool pingpongScales = false;
	public ScaleEase ease = ScaleEase.Linear;
	#endregion
	#region Private Variables
	private GameObject obj = null;
	private GameObject offsetScaleObj = null;
	private GameObject objHolder = null;
	private Vector3 originalScale;
	/// <summary>
	/// Starts true so Update waits for OnEnable to finish setup before the first Scale cycle.
	/// </summary>
	private bool adjusting = true;
	/// <summary>
	/// True means the next ping-pong leg heads to scaleBoundaryTwo; reset on disable so each enable
	/// starts from boundary one.
	/// </summary>
	private bool pingpongFlipper = true;
	private Func<float,float> easeFunc;
	#endregion

	void OnEnable()
	{
		// grab our attached object
		obj = this.gameObject;
		// Captured each enable after OnDisable has restored it, so the inspector scale is kept
		// across cycles.
		originalScale = obj.transform.localScale;
		// setup easeFunc
		switch(ease)
		{
		case ScaleEase.Linear:
			easeFunc = this.EaseLinear;
			break;
		case ScaleEase.Exponential:
			easeFunc = this.EaseExponential;
			break;
		case ScaleEase.EaseIn:
			easeFunc = this.EaseIn;
			break;
		case ScaleEase.EaseOut:
			easeFunc = this.EaseOut;
			break;
		case ScaleEase.EaseInOut:
			easeFunc = this.EaseInOut;
			break;
		case ScaleEase.EaseInOutSmoother:
			easeFunc = this.EaseInOutSmoother;
			break;
		}

		// set random scale on object if specified
		if(randomStartingScale && !pingpongScales)
		{
			float randStartXScale = UnityEngine.Random.Range(scaleBoundaryOne.x, scaleBoundaryTwo.x);
			float randStartYScale = UnityEngine.Random.Range(scaleBoundaryOne.y, scaleBoundaryTwo.y);
			float randStartZScale = UnityEngine.Random.Range(scaleBoundaryOne.z, scaleBoundaryTwo.z);
			Vector3 startScale = new Vector3(randStartXScale, randStartYScale, randStartZScale);
			obj.transform.localScale = startScale;
		}
		// if we are doing a pingpong scale we want to start at one end of the boundary
		else if(pingpongScales && !randomStartingScale) 
		{
			obj.transform.localScale = scaleBoundaryOne;
		}
		// otherwise just set the orgininal scale as normal
		else
		{
			obj.transform.localScale = originalScale;
		}

		// temporary container for our object we want to offset
		if(GameObject.Find ("ObjectHolder"))
		{
			objHolder = GameObject.Find ("ObjectHolder");
		}
		else
		{
			objHolder = new GameObject();
			objHolder.name = "ObjectHolder";
			objHolder.transform.localPosition = Vector3.zero;
		}
		
		// create an object that we'll use to offset for scales
		offsetScaleObj = new GameObject();
		offsetScaleObj.name = "OffsetScaleObj";
		offsetScaleObj.transform.parent = objHolder.transform;
		offsetScaleObj.transform.localPosition = Vector3.zero;

		// always want to start scaling from the original scale of the object if we aren't pinging pong the scales
		offsetScaleObj.transform.localScale = Vector3.one;
		adjusting = false;
	}

	void OnDisable()
	{
		StopAllCoroutines();
		adjusting = true;
		pingpongFlipper = true;
		// destroy our offset object when we disable
		DestroyObject(offsetScaleObj);
		// reset the object to the original scale
		obj.transform.localScale = originalScale;
	}

	void Update () 
	{
		// if we aren't adjusting the scale of the object
		if(!adjusting)
		{
			StartCoroutine(Scale());
			// Guards against a second concurrent Scale; the coroutine clears it when done.
			adjusting = true;
		}
	}
	
	IEnumerator Scale()
	{
		// a rand duration over which to scale the object
		float duration = UnityEngine.Random.Range(minScalingDuration, maxScalingDuration);

		// random end scale that we'll be scaling to
		float randStartScaleOffsetX = UnityEngine.Random.Range(scaleBoundaryOne.x, scaleBoundaryTwo.x);
		float randStartScaleOffsetY = UnityEngine.Random.Range(scaleBoundaryOne.y, scaleBoundaryTwo.y);
		float randStartScaleOffsetZ = UnityEngine.Random.Range(scaleBoundaryOne.z, scaleBoundaryTwo.z);

		// if we want to go from on end of the boundary to the other and back again
		if(pingpongScales)
		{
			if(pingpongFlipper)
			{
				randStartScaleOffsetX = scaleBoundaryTwo.x;
				randStartScaleOffsetY = scaleBoundaryTwo.y;
				randStartScaleOffsetZ = scaleBoundaryTwo.z;
				pingpongFlipper = !pingpongFlipper;
			}
			else
			{
				randStartScaleOffsetX = scaleBoundaryOne.x;
				randStartScaleOffsetY = scaleBoundaryOne.y;
				randStartScaleOffsetZ = scaleBoundaryOne.z;
				pingpongFlipper = !pingpongFlipper;
			}
		}
		
		//Set the offset scale to our offset object
		Vector3 startScale = new Vector3(randStartScaleOffsetX, randStartScaleOffsetY, randStartScaleOffsetZ);
		offsetScaleObj.transform.localScale = startScale;
		
		// elapsed time served in calculation
		float elapsedTime = 0.0F;
		
		// adjust the scale to equal the scale of our offset object
		Vector3 scaleFinal = offsetScaleObj.transform.localScale;
		// original beginning scale of the object to be scaled
		Vector3 beginScale = obj.transform.localScale;

		// A zero duration skips the loop and leaves the scale unchanged.
		while(elapsedTime < duration)
		{
			// get percentage of time elapsed
			float t = elapsedTime/duration;
			
			// adjust time elapsed based on whatever easeFunc is deemed necessary
			t = easeFunc(t);

			// scale object
			obj.transform.localScale = Vector3.Lerp(beginScale, scaleFinal, t);

			// increment elapsed time
			elapsedTime += TimeManager.GetInstance().DeltaTime;
			yield return null;
		}
		
		// NOTE: The scale we set to the object is NOT EXACTLY the same as the randStartScale
		// rather it was the last position we were at when the while loop was still true
		// So, in other words, we're seeing a shifting of our random position values to now equal
		// our current objects random position value
		
		// done adjusting
		adjusting = false;
		yield return null;
	}

	#region Ease Functions
	float EaseLinear(float t)
	{
		return t;
	}
	
	float EaseExponential(float t)
	{
		// Quadratic, so at t = 0.5 this returns 0.25.
		return t*t;
	}
	
	float EaseIn(float t)
	{
		// equation for slow in / ease in
		return 1.0f - Mathf.Cos(t*Mathf.PI*0.5f); 
	}
	
	float EaseOut(float t)
	{
		// equation for slow out / ease out
		return Mathf.Sin(t*Mathf.PI*0.5f); 
	}
	
	float EaseInOut(float t)
	{
		// standard quadratic easing in/out function
		return t*t*(3.0f-2.0f*t);
	}
	
	float EaseInOutSmoother(float t)
	{
		// smoother
		return t*t*t*(t*(6f*t-15f)+10f);
	}
	#endregion
}
