using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/*
 * 	Example:
 * 
 * 	PositionBoundaryOne should be on a lower horizontal position, PositionBoundaryTwo on a higher horizontal position
 * 	If randomStartingPosition is true, object will start between the two given positions, but not ping-pong between
 * 	If pingpongPositions is true, object will start at PositionBoundaryOne and ping-pong between PositionBoundaryOne and PositionBoundaryTwo
 * 
*/

public class ShiftingMotion : MonoBehaviour 
{
	public  Vector3 positionBoundaryOne 		= new Vector3(-100,0,0);
	public  Vector3 positionBoundaryTwo 		= new Vector3(100,0,0);
	public  float   minMovementDuration         = 1;			
	public  float   maxMovementDuration         = 3;
	public  bool    randomStartingPosition      = false;
	public  bool    pingpongPositions           = false;
	public  enum    MovementEase{Linear, Exponential, EaseIn, EaseOut, EaseInOut, EaseInOutSmoother};
	public  MovementEase ease                  = MovementEase.EaseInOutSmoother;
	
	private GameObject  obj;
	private GameObject  objHolder;
	private Vector3     originalPosition;
	private Func<float, float>  easeFunc;	
	
	private bool adjusting = true;
	private bool pingpongFlipper = true;
		

	/// 	OnEnable, sets our starting position if applicable
	///		Uses the interpolation function assigned in inspector
	void OnEnable()
	{
		obj = gameObject;

		// The position is captured on every enable. OnDisable restores it, so the object returns
		// to where it was before the motion started.
		originalPosition = obj.transform.localPosition;

		switch(ease)
		{
		case MovementEase.Linear:
			easeFunc = EaseLinear;
			break;	
		case MovementEase.Exponential:
			easeFunc = EaseExponential;
			break;	
		case MovementEase.EaseIn:
			easeFunc = EaseIn;
			break;	
		case MovementEase.EaseOut:
			easeFunc = EaseOut;
			break;	
		case MovementEase.EaseInOut:
			easeFunc = EaseInOut;
			break;	
		case MovementEase.EaseInOutSmoother:
			easeFunc = EaseInOutSmoother;
			break;		
		}		
		
		if(randomStartingPosition == true && pingpongPositions == false)
		{
			float randStartingPosX = UnityEngine.Random.Range(positionBoundaryOne.x, positionBoundaryTwo.x);
			float randStartingPosY = UnityEngine.Random.Range(positionBoundaryOne.y, positionBoundaryTwo.y);
			float randStartingPosZ = UnityEngine.Random.Range(positionBoundaryOne.z, positionBoundaryTwo.z);
			Vector3 randStartingPos = new Vector3(randStartingPosX, randStartingPosY, randStartingPosZ);
			obj.transform.localPosition = randStartingPos;
		}
		else if(pingpongPositions == true && randomStartingPosition == false)
		{
			obj.transform.localPosition = positionBoundaryOne;
		}
		else
		{
			obj.transform.localPosition = originalPosition;
		}
		
		if(GameObject.Find("ObjectHolder") != null)
		{
			objHolder = GameObject.Find("ObjectHolder");
		}
		else
		{
			objHolder = new GameObject();
			objHolder.name = "ObjectHolder";
			objHolder.transform.localPosition = Vector3.zero;
		}
		
		adjusting = false;
	}
	

	/// 	OnDisable, re-establish our original starting position
	void OnDisable()
	{
		StopAllCoroutines();
		adjusting = true;
		pingpongFlipper = true;
		obj.transform.localPosition = originalPosition;
	}
	
	
	/// 	Update, checks if coroutine is finished
	void Update()
	{
		if(adjusting == false)
		{
			StartCoroutine(Move());
			adjusting = true;
		}
	}
	
	
	/// 	Our repeating ping-pong movement between two given positions.
	///		Establishes a random end boundary and interpolates towards it.
	///		May be used as a movement shifting effect for things on the GUI.
	///		Applicable for motions, particles, trails, even objects like Yeti...etc.
	IEnumerator Move()
	{	
		float duration = UnityEngine.Random.Range(minMovementDuration, maxMovementDuration);
		float randEndPositionOffsetX = UnityEngine.Random.Range(positionBoundaryOne.x, positionBoundaryTwo.x);
		float randEndPositionOffsetY = UnityEngine.Random.Range(positionBoundaryOne.y, positionBoundaryTwo.y);
		float randEndPositionOffsetZ = UnityEngine.Random.Range(positionBoundaryOne.z, positionBoundaryTwo.z);
		
		// In ping-pong mode the target alternates between boundary two and boundary one, starting
		// with two. Otherwise each axis is drawn from its own range.
		if(pingpongPositions == true)
		{
			if(pingpongFlipper == true)
			{
				randEndPositionOffsetX = positionBoundaryTwo.x;
				randEndPositionOffsetY = positionBoundaryTwo.y;
				randEndPositionOffsetZ = positionBoundaryTwo.z;
				pingpongFlipper = !pingpongFlipper;
			}
			else
			{
				randEndPositionOffsetX = positionBoundaryOne.x;
				randEndPositionOffsetY = positionBoundaryOne.y;
				randEndPositionOffsetZ = positionBoundaryOne.z;
				pingpongFlipper = !pingpongFlipper;
			}
		}
		
		Vector3 startPosition = obj.transform.localPosition;
		Vector3 endPosition = new Vector3 (randEndPositionOffsetX, 
																	randEndPositionOffsetY, 
																	randEndPositionOffsetZ);
		float elapsedTime = 0f;
		while(elapsedTime < duration)
		{
			// The loop ends before t reaches 1, so endPosition is approached but not set exactly,
			// and the next move starts from the last sampled position.
			float t = elapsedTime / duration;
			t = easeFunc(t);
			obj.transform.localPosition = Vector3.Lerp(startPosition, endPosition, t);
			elapsedTime += TimeManager.GetInstance().DeltaTime;		
			yield return null;
		}		
		adjusting = false;
		yield return null;
	}

	/// 	EASING FUNCTIONS	/// 
	/////////////////////////	
	private float EaseLinear(float t)
	{
		return t;
	}
	
	private float EaseExponential(float t)
	{
		return t * t;
	}
	
	private float EaseIn(float t)
	{
		return 1 - Mathf.Cos(t * Mathf.PI * 0.5f);
	}
	
	private float EaseOut(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 0.5f);
	}
	
	private float EaseInOut(float t)
	{
		return t * t * (3f - 2f * t);
	}
	private float EaseInOutSmoother(float t)
	{
		return t * t * t * ( t * ( 6f * t - 15f ) + 10f );
	}
}
