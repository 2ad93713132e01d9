using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Drifts this object's rotation toward a new target on every cycle, either a random Euler angle
/// between the two boundaries or alternately each boundary in turn when ping-ponging.
/// </summary>
public class ShiftingRotation : MonoBehaviour
{
	#region Enums
	public enum RotationEase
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
	/// <summary>
	/// The boundaries are Euler angles and are used per axis as the two ends of Random.Range, so
	/// their order on an axis does not matter for random targets.
	/// </summary>
	public Vector3 rotationBoundaryOne = new Vector3(0f, 0f, -360f);
	public Vector3 rotationBoundaryTwo = new Vector3(0f, 0f, 360f);
	public float minRotationDuration = 1f;
	public float maxRotationDuration = 3f;
	public bool randomStartingRotation = false;
	public bool pingpongRotations = false;
	public RotationEase ease = RotationEase.Linear;
	#endregion
	#region Private Variables
	private GameObject obj = null;
	private GameObject offsetRotationObj = null;
	private GameObject objHolder = null;
	private Quaternion originalRotation;
	/// <summary>
	/// Starts true so Update launches nothing until OnEnable has built the offset object; set false
	/// only when a cycle may begin.
	/// </summary>
	private bool adjusting = true;
	/// <summary>
	/// True means the next ping-pong leg heads to rotationBoundaryTwo; OnDisable resets it so every
	/// enable starts at boundary one and goes to boundary two.
	/// </summary>
	private bool pingpongFlipper = true;
	private Func<float,float> easeFunc;
	#endregion
	#region Methods
	void OnEnable ()
	{
		// originalRotation is captured on every enable, after OnDisable has restored it, so it
		// stays the inspector rotation across enable cycles.
		obj = this.gameObject;
		originalRotation = obj.transform.localRotation;
		// setup ease used
		switch(ease)
		{
		case RotationEase.Linear:
			easeFunc = this.EaseLinear;
			break;
		case RotationEase.Exponential:
			easeFunc = this.EaseExponential;
			break;
		case RotationEase.EaseIn:
			easeFunc = this.EaseIn;
			break;
		case RotationEase.EaseOut:
			easeFunc = this.EaseOut;
			break;
		case RotationEase.EaseInOut:
			easeFunc = this.EaseInOut;
			break;
		case RotationEase.EaseInOutSmoother:
			easeFunc = this.EaseInOutSmoother;
			break;
		}

		// set random rotation on object if specified
		if(randomStartingRotation && !pingpongRotations)
		{
			// Only when the random start is on and ping-pong is off; with both flags set, the else
			// branch restores the original rotation instead.
			float randStartXRotation = UnityEngine.Random.Range(rotationBoundaryOne.x, rotationBoundaryTwo.x);
			float randStartYRotation = UnityEngine.Random.Range(rotationBoundaryOne.y, rotationBoundaryTwo.y);
			float randStartZRotation = UnityEngine.Random.Range(rotationBoundaryOne.z, rotationBoundaryTwo.z);
			Quaternion startRotation = Quaternion.Euler(randStartXRotation, randStartYRotation, randStartZRotation);
			obj.transform.localRotation = startRotation;
		}
		// if we are doing a pingpong rotation we want to start at one end of the boundary
		else if(pingpongRotations && !randomStartingRotation) 
		{
			obj.transform.localRotation = Quaternion.Euler(rotationBoundaryOne.x, rotationBoundaryOne.y, rotationBoundaryOne.z);
		}
		// otherwise just set the orgininal rotation as normal
		else
		{
			obj.transform.localRotation = originalRotation;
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

		// create an object that we'll use to offset for rotations
		offsetRotationObj = new GameObject();
		offsetRotationObj.name = "OffsetRotationObj";
		offsetRotationObj.transform.localPosition = Vector3.zero;
		offsetRotationObj.transform.parent = objHolder.transform;

		// Clearing this last lets the next Update start the first Rotate cycle.
		adjusting = false;
	}

	void OnDisable ()
	{
		StopAllCoroutines();
		adjusting = true;
		pingpongFlipper = true;
		// destroy temp offset object when we disable
		DestroyObject(offsetRotationObj);
		// reset object back to the original rotation
		obj.transform.localRotation = originalRotation;
	}
	
	void Update ()
	{
		// if we aren't adjusting the rotation of the object
		if(!adjusting)
		{
			StartCoroutine(Rotate());
			// Set after StartCoroutine so only one Rotate runs at a time; Rotate itself clears it
			// when finished.
			adjusting = true;
		}
	}
		
	IEnumerator Rotate()
	{
		// a rand duration over which to rotate the object
		float duration = UnityEngine.Random.Range(minRotationDuration, maxRotationDuration);

		// random end rotation that we'll be rotating to
		float randStartRotationOffsetX = UnityEngine.Random.Range(rotationBoundaryOne.x, rotationBoundaryTwo.x);
		float randStartRotationOffsetY = UnityEngine.Random.Range(rotationBoundaryOne.y, rotationBoundaryTwo.y);
		float randStartRotationOffsetZ = UnityEngine.Random.Range(rotationBoundaryOne.z, rotationBoundaryTwo.z);

		// if we want to go from on end of the boundary to the other and back again
		if(pingpongRotations)
		{
			// Ping-pong discards the random values drawn above and uses a boundary, alternating
			// each cycle.
			if(pingpongFlipper)
			{
				randStartRotationOffsetX = rotationBoundaryTwo.x;
				randStartRotationOffsetY = rotationBoundaryTwo.y;
				randStartRotationOffsetZ = rotationBoundaryTwo.z;
				pingpongFlipper = !pingpongFlipper;
			}
			else
			{
				randStartRotationOffsetX = rotationBoundaryOne.x;
				randStartRotationOffsetY = rotationBoundaryOne.y;
				randStartRotationOffsetZ = rotationBoundaryOne.z;
				pingpongFlipper = !pingpongFlipper;
			}
		}
			
		//Set the offset rotation to our offset object
		Quaternion startRotation = Quaternion.Euler(randStartRotationOffsetX, randStartRotationOffsetY, randStartRotationOffsetZ);
		offsetRotationObj.transform.localRotation = startRotation;

		// elapsed time served in calculation
		float elapsedTime = 0f;

		// adjust the rotation to equal the rotation of our offset object
		Quaternion rotationFinal = offsetRotationObj.transform.rotation;
		// original beginning rotation of the object to be rotated
		Quaternion beginRotation = obj.transform.rotation;

		// while we are still rotating
		while(elapsedTime < duration)
		{
			// get percentage of time elapsed
			float t = elapsedTime/duration;

			// adjust time elapsed based on whatever easeFunc is deemed necessary
			t = easeFunc(t);

			// rotate towards the final rotation
			obj.transform.rotation = Quaternion.Lerp(beginRotation, rotationFinal, t);

			// increment elapsed time
			elapsedTime += TimeManager.GetInstance().DeltaTime;
			yield return null;
		}

		// NOTE: The rotation we set to the object is NOT EXACTLY the same as the randStartRotation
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
	#endregion
}
