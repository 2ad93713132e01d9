using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/*
 * 	Example:
 * 
 * 	colorBoundaryOne should have a lower color range value, colorBoundaryTwo a higher color range value
 * 	If randomStartingColor is true, object will start between the two given colors, but not ping-pong between
 * 	If pingpongColors is true, object will start at colorBoundaryOne and ping-pong between colorBoundaryOne and colorBoundaryTwo
 * 
*/

[RequireComponent(typeof(MeshRenderer))]
public class ShiftingColor : MonoBehaviour
{
	public  Color   colorBoundaryOne   = new Color(0.5f, 0.5f, 0.5f, 0f);
	public  Color   colorBoundaryTwo    = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public  float   minColorChangingDuration         = 1;
	public  float   maxColorChangingDuration         = 3;
	public  bool    randomStartingColor     = false;
	public  bool    pingpongColors          = false;
	public  enum    ColorEase{Linear, Exponential, EaseIn, EaseOut, EaseInOut, EaseInOutSmoother};
	public  ColorEase ease                  = ColorEase.EaseInOutSmoother;
	
	private GameObject  obj;
	private Material    mat;
	private GameObject  objHolder;
	private Color       originalColor;
	private Func<float, float>  easeFunc;
	
	private bool adjusting = true;
	private bool pingpongFlipper = true;

	/// 	OnEnable, sets our starting color if applicable
	///		Uses the interpolation function assigned in inspector
	void OnEnable()
	{
		obj = gameObject;
		// Accessing .material creates a per-object material instance, so the tint does not leak to
		// other objects that share the material.
		mat = obj.gameObject.GetComponent<MeshRenderer>().material;
		originalColor = mat.GetColor("_TintColor");
		switch(ease)
		{
		case ColorEase.Linear:
			easeFunc = EaseLinear;
			break;	
		case ColorEase.Exponential:
			easeFunc = EaseExponential;
			break;	
		case ColorEase.EaseIn:
			easeFunc = EaseIn;
			break;	
		case ColorEase.EaseOut:
			easeFunc = EaseOut;
			break;	
		case ColorEase.EaseInOut:
			easeFunc = EaseInOut;
			break;	
		case ColorEase.EaseInOutSmoother:
			easeFunc = EaseInOutSmoother;
			break;		
		}
		
		if(randomStartingColor == true && pingpongColors == false)
		{
			float randColorR = UnityEngine.Random.Range(colorBoundaryOne.r, colorBoundaryTwo.r);
			float randColorG = UnityEngine.Random.Range(colorBoundaryOne.g, colorBoundaryTwo.g);
			float randColorB = UnityEngine.Random.Range(colorBoundaryOne.b, colorBoundaryTwo.b);
			float randColorA = UnityEngine.Random.Range(colorBoundaryOne.a, colorBoundaryTwo.a);
			Color randColor = new Color(randColorR, randColorG, randColorB, randColorA);
			mat.SetColor("_TintColor", randColor);
		}
		else if(pingpongColors == true && randomStartingColor == false)
		{
			mat.SetColor("_TintColor",colorBoundaryOne);
		}
		else
		{
			float randColorR = colorBoundaryOne.r;
			float randColorB = colorBoundaryOne.b;
			float randColorG = colorBoundaryOne.g;
			Color randColor = new Color(randColorR, randColorG, randColorB, 0f);
			mat.SetColor("_TintColor", randColor);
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

		// Clearing this lets the next Update start the first ChangeColor. Update then sets it
		// again so only one coroutine runs at a time.
		adjusting = false;
	}
	

	/// 	OnDisable, re-establish our original color
	void OnDisable()
	{
		adjusting = true;
		pingpongFlipper = true;
		// Stopping the coroutines and restoring the color and the flipper here means the
		// next enable starts fresh.
		StopAllCoroutines();
		mat.SetColor("_TintColor",originalColor);
	}

	
	void Update()
	{
		if(adjusting == false)
		{
			StartCoroutine(ChangeColor());
			adjusting = true;
		}
	}	

	
	/// 	Our color shifting between two given colors.
	///		Establishes a random end boundary and interpolates towards it.
	///		May be used as a motion shifting effect for things on the GUI.
	///		It's nice when you need a little color shift but aren't sure what color you need to reduce to in your material.
	///		Applicable for meshrenderers, trails, particles, etc.
	IEnumerator ChangeColor()
	{
		Color currentColor = mat.GetColor("_TintColor");
		// Each leg gets a random duration, e.g. between 1 and 3 seconds with the defaults. A
		// duration of 0 or less skips the loop and jumps to the next leg without ever reaching
		// endColor.
		float duration = UnityEngine.Random.Range(minColorChangingDuration, maxColorChangingDuration);
		
		float toR = UnityEngine.Random.Range(colorBoundaryOne.r, colorBoundaryTwo.r);
		float toG = UnityEngine.Random.Range(colorBoundaryOne.g, colorBoundaryTwo.g);
		float toB = UnityEngine.Random.Range(colorBoundaryOne.b, colorBoundaryTwo.b);
		float toA = UnityEngine.Random.Range(colorBoundaryOne.a, colorBoundaryTwo.a);
		
		// In ping-pong mode the random target is overwritten, and the target alternates between
		// boundary two and boundary one, starting with two.
		if(pingpongColors == true)
		{
			if(pingpongFlipper == true)
			{
				toR = colorBoundaryTwo.r;
				toG = colorBoundaryTwo.g;
				toB = colorBoundaryTwo.b;
				toA = colorBoundaryTwo.a;
				pingpongFlipper = !pingpongFlipper;
			}
			else
			{
				toR = colorBoundaryOne.r;
				toG = colorBoundaryOne.g;
				toB = colorBoundaryOne.b;
				toA = colorBoundaryOne.a;
				pingpongFlipper = !pingpongFlipper;
			}
		}
		
		float elapsedTime = 0f;
		Color startColor = new Color(currentColor.r,currentColor.g,currentColor.b,currentColor.a);
		Color endColor = new Color(toR,toG,toB,toA);
		while(elapsedTime < duration)
		{
			float t = elapsedTime / duration;
			t = easeFunc(t);
			// The final frame stops short of t = 1, so the exact endColor is never set. The next
			// leg starts from wherever this one stopped.
			Color finalColor = ColorExtension.LerpHue(startColor, endColor, t);
			mat.SetColor("_TintColor", finalColor);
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
