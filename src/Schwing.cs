/*
 * Plays a repeating light sweep over a texture: on enable it builds a child quad with an
 * "Effects/Schwing" material, then a timer coroutine waits out startDelay, sizes the quad to the
 * main texture and, outside edit mode, starts a sweep coroutine whenever the previous one has
 * finished. The two coroutines use the schwinging flag as a handshake and the running flag as a
 * stop signal, and both drive the shader's _TextureRotation matrix and _Brightness. In edit mode
 * the timer instead reapplies inspector values every frame and no sweep runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Material))]
public class Schwing : MonoBehaviour
{
	public bool              editMode          = true;
	public bool              loop              = true;
	[Space(10)]
	public float             startDelay        = 0;
	public float             schwingDuration   = 1;
	public float             delayBetweenSchwings   = 1;
	[Space(10)]
	public Texture           mainTexture; 
	public Texture           schwingTexture; 
	[Range(0.01f, 1f)] public float schwingTextureScale = 1;
	public float             schwingDirection       = 0;
	
	public enum BrightnessEase
	{
		Linear,
		Exponential,
		EaseIn,
		EaseOut,
		EaseInOut,
		EaseInOutSmoother
	};
	public BrightnessEase    brightnessFadingEase      = BrightnessEase.EaseInOutSmoother;
	public enum              SchwingEase{Linear, Exponential, EaseIn, EaseOut, EaseInOut, EaseInOutSmoother};
	public SchwingEase       schwingSpeedEase          = SchwingEase.EaseInOutSmoother;
	
	private GameObject       schwingObj;
	
	public Color             schwingColor      = Color.gray;
	public float             brightness        = 1.0f;
	
	private float            schwingScaleNew;
	private Vector3[] verts;
	private MeshFilter mf;
	private Material mat;
	private float mainTexWidth = 1;
	private float mainTexHeight = 1;
	
	private Vector3 shaderTranslation;
	private Vector3 shaderRotation;
	private Vector3 shaderScale;
	
	private bool             running           = false;
	private bool             schwinging        = false;
	/// <summary>
	/// OnEnable picks these curves from the two enums once, and the timer's edit-mode branch picks
	/// them again each frame so inspector changes take effect.
	/// </summary>
	private Func <float, float> schwingSpeedEaseFunc;
	private Func<float, float>  brightnessFadingEaseFunc;
	
	void OnEnable()
	{
		switch(schwingSpeedEase)
		{
		case SchwingEase.Linear:
			schwingSpeedEaseFunc = EaseLinear;
			break;
		case SchwingEase.Exponential:
			schwingSpeedEaseFunc = EaseExponential;
			break;
		case SchwingEase.EaseIn:
			schwingSpeedEaseFunc = EaseIn;
			break;
		case SchwingEase.EaseOut:
			schwingSpeedEaseFunc = EaseOut;
			break;
		case SchwingEase.EaseInOut:
			schwingSpeedEaseFunc = EaseInOut;
			break;
		case SchwingEase.EaseInOutSmoother:
			schwingSpeedEaseFunc = EaseInOutSmoother;
			break;
		}
		switch(brightnessFadingEase)
		{
		case BrightnessEase.Linear:
			brightnessFadingEaseFunc = EaseLinear;
			break;
		case BrightnessEase.Exponential:
			brightnessFadingEaseFunc = EaseExponential;
			break;
		case BrightnessEase.EaseIn:
			brightnessFadingEaseFunc = EaseIn;
			break;
		case BrightnessEase.EaseOut:
			brightnessFadingEaseFunc = EaseOut;
			break;
		case BrightnessEase.EaseInOut:
			brightnessFadingEaseFunc = EaseInOut;
			break;
		case BrightnessEase.EaseInOutSmoother:
			brightnessFadingEaseFunc = EaseInOutSmoother;
			break;
		}
		// The sweep texture is drawn at 80 percent of the inspector scale, so schwingTextureScale
		// 0.5 gives a shader scale of 0.4 on x and y.
		schwingScaleNew = schwingTextureScale * 0.8f;
		
		shaderTranslation = new Vector3(1,1,1);
		shaderRotation = Vector3.zero;
		shaderScale = new Vector3(schwingScaleNew,schwingScaleNew,1);
		
		// A fresh quad is built on each enable and destroyed in OnDisable, so its vertices start
		// at the primitive's unit size every time.
		schwingObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
		verts = new Vector3[schwingObj.GetComponent<MeshFilter>().mesh.vertexCount];
		verts = schwingObj.GetComponent<MeshFilter>().mesh.vertices;
		schwingObj.name = "Schwing";
		schwingObj.transform.parent = transform;
		schwingObj.transform.localPosition = new Vector3 (0, 0, -1);
		schwingObj.transform.localRotation = Quaternion.identity;
		schwingObj.transform.localScale = Vector3.one;
		schwingObj.layer = gameObject.layer;
		mf = schwingObj.GetComponent<MeshFilter>();
		schwingObj.GetComponent<Renderer>().material = new Material (Shader.Find ("Effects/Schwing"));
		mat = schwingObj.GetComponent<Renderer>().material;
		// mainTexture must be assigned before enabling, because its pixel size is read here and
		// later multiplied into the quad's vertices.
		mainTexWidth = mainTexture.width;
		mainTexHeight = mainTexture.height;
		mat.SetTexture("_MainTex", mainTexture);
		mat.SetTexture("_SchwingTex", schwingTexture);
		running = true;
		StartCoroutine(schwingTimer());
	}	

	IEnumerator schwingTimer()
	{
		float timeIncrement = 0f;
		while(true)
		{
			timeIncrement += TimeManager.GetInstance().DeltaTime;
			if(timeIncrement >= startDelay)
			{
				timeIncrement -= startDelay;
				break;
			}
			yield return null;
		}
		// Instead of putting the mesh at an offset (so that it appears in the correct position, we just transform the vert positions on the mesh itself)
		if(transform.localScale.x > 0.0f)
		{
			if(transform.localScale.y > 0.0f)
			{
				// Quad vertices span -0.5 to 0.5, so a 256 by 128 texture makes the quad 256 by
				// 128 units; this runs only when the parent's local x and y scale are positive.
				for(int i = 0; i < verts.Length; i++)
				{
					Vector3 t = verts[i];
					t.x *= mainTexWidth;
					t.y *= mainTexHeight;
					verts[i] = t;
				}
			}
		}
		
		schwinging = false;
		mf.mesh.vertices = verts;
		shaderRotation = new Vector3(shaderRotation.x, shaderRotation.y, schwingDirection);
		Quaternion rot = Quaternion.Euler(shaderRotation);
		Matrix4x4 m = Matrix4x4.TRS(shaderTranslation, rot, shaderScale);
		schwingObj.GetComponent<Renderer>().material.SetMatrix ("_TextureRotation", m);
		schwingObj.GetComponent<Renderer>().material.SetColor("_TintColor", schwingColor);
		schwingObj.GetComponent<Renderer>().material.SetFloat("_Brightness", brightness);
		while(running)
		{
			// Edit mode previews inspector values live: easing, texture, scale, direction, color
			// and brightness go to the material each frame, centered at translation 0.5.
			if(editMode)
			{
				switch(schwingSpeedEase)
				{
				case SchwingEase.Linear:
					schwingSpeedEaseFunc = EaseLinear;
					break;
				case SchwingEase.Exponential:
					schwingSpeedEaseFunc = EaseExponential;
					break;
				case SchwingEase.EaseIn:
					schwingSpeedEaseFunc = EaseIn;
					break;
				case SchwingEase.EaseOut:
					schwingSpeedEaseFunc = EaseOut;
					break;
				case SchwingEase.EaseInOut:
					schwingSpeedEaseFunc = EaseInOut;
					break;
				case SchwingEase.EaseInOutSmoother:
					schwingSpeedEaseFunc = EaseInOutSmoother;
					break;
				}
				switch(brightnessFadingEase)
				{
				case BrightnessEase.Linear:
					brightnessFadingEaseFunc = EaseLinear;
					break;
				case BrightnessEase.Exponential:
					brightnessFadingEaseFunc = EaseExponential;
					break;
				case BrightnessEase.EaseIn:
					brightnessFadingEaseFunc = EaseIn;
					break;
				case BrightnessEase.EaseOut:
					brightnessFadingEaseFunc = EaseOut;
					break;
				case BrightnessEase.EaseInOut:
					brightnessFadingEaseFunc = EaseInOut;
					break;
				case BrightnessEase.EaseInOutSmoother:
					brightnessFadingEaseFunc = EaseInOutSmoother;
					break;
				}
				
				schwinging = false;
				mat.SetTexture("_SchwingTex", schwingTexture);
				shaderScale = new Vector3(schwingScaleNew,schwingScaleNew,1);
				shaderRotation = new Vector3(shaderRotation.x, shaderRotation.y, schwingDirection);
				shaderTranslation = new Vector3(0.5f,0.5f,0.5f);
				rot = Quaternion.Euler(shaderRotation);
				m = Matrix4x4.TRS(shaderTranslation, rot, shaderScale);
				schwingObj.GetComponent<Renderer>().material.SetMatrix ("_TextureRotation", m);
				schwingObj.GetComponent<Renderer>().material.SetColor("_TintColor", schwingColor);
				schwingObj.GetComponent<Renderer>().material.SetFloat("_Brightness", brightness);
			}
			// A sweep starts only when none is active, and schwing clears the flag after its
			// trailing delay; with loop off, one sweep starts and the timer ends.
			if(schwinging == false && !editMode)
			{
				if(loop)
				{
					StartCoroutine(schwing());
					schwinging = true;
				}
				else
				{
					StartCoroutine(schwing());
					schwinging = true;
					yield break;
				}
			}
			yield return null;
		}
	}

	IEnumerator schwing()
	{
		schwinging = true;
		float timeElapse = 0f;
		// The sweep slides translation x from 1 to 0 with y and z at 0.5; newSchwingTrans is that
		// end position.
		shaderTranslation = new Vector3(1,0.5f,0.5f);
		Quaternion rot = Quaternion.Euler(shaderRotation);
		Matrix4x4 m = Matrix4x4.TRS(shaderTranslation, rot, shaderScale);
		schwingObj.GetComponent<Renderer>().material.SetMatrix ("_TextureRotation", m);
		
		Vector3 newSchwingTrans = new Vector3(0, shaderTranslation.y, shaderTranslation.z);
		
		while(timeElapse < schwingDuration)
		{
			float halfDuration = schwingDuration / 2;
			
			// Brightness rises from 0 over the first half and falls back over the second; exactly
			// at the midpoint neither branch runs. With duration 1 and 0.75 elapsed, tONE is 0.5
			// and the smoother ease halves brightness.
			if(timeElapse < halfDuration)	//	Phase Brightness fading in....
			{
				float tONE = timeElapse/halfDuration;
				tONE = brightnessFadingEaseFunc(tONE);
				float tBrightness = Mathf.Lerp(0,brightness,tONE);
				mat.SetFloat("_Brightness", tBrightness);
			}
			else if(timeElapse > halfDuration)	// 	Phase Brightness fading out....
			{
				float tONE = (timeElapse/halfDuration)-1;
				tONE = brightnessFadingEaseFunc(tONE);
				float tBrightness = Mathf.Lerp(brightness,0,tONE);
				mat.SetFloat("_Brightness", tBrightness);
			}
			
			// Leaves at once when edit mode turns on or running is cleared; the edit-mode branch
			// of the timer then resets schwinging and the material values.
			if(editMode == true || running == false)
			{
				yield break;
			}
			
			timeElapse += TimeManager.GetInstance().DeltaTime;
			// Position eases over the whole duration: with the smoother ease and 0.75 elapsed,
			// tTWO is about 0.896, so x is about 0.104.
			float tTWO = timeElapse / schwingDuration;
			tTWO = schwingSpeedEaseFunc(tTWO);
			float tTrans = Mathf.Lerp(1,0,tTWO);
			m = Matrix4x4.TRS(new Vector3(tTrans,shaderTranslation.y,shaderTranslation.z), rot, shaderScale);
			schwingObj.GetComponent<Renderer>().material.SetMatrix ("_TextureRotation", m);
			yield return null;
		}
		mat.SetFloat("_Brightness", 0);
		m = Matrix4x4.TRS(newSchwingTrans, rot, shaderScale);
		mat.SetMatrix ("_TextureRotation", m);
		// WaitForSeconds counts Unity's scaled time, not TimeManager; schwinging is cleared only
		// afterward, so the timer waits out this gap.
		yield return new WaitForSeconds(delayBetweenSchwings);
		schwinging = false;
		yield return null;
	}
	
	void OnDisable()
	{
		// Clearing running lets the timer and sweep loops exit at their next check.
		running = false;
		mainTexWidth = 1f;
		mainTexHeight = 1f;
		Destroy(schwingObj);
	}

	/// 	EASING FUNCTIONS	/// 
	/////////////////////////
	private float EaseLinear(float t)
	{
		return t;
	}
	
	/// <summary>
	/// Each easing maps 0 to 0 and 1 to 1; squaring starts slow, so 0.5 gives 0.25.
	/// </summary>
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
		// Smootherstep, with flat first and second derivatives at both ends; 0.25 maps to about
		// 0.104.
		return t * t * t * ( t * ( 6f * t - 15f ) + 10f );
	}
	
	void OnDrawGizmos()
	{
		Vector3 vectorOne = Quaternion.Euler(shaderRotation) * Vector3.forward;
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, vectorOne);
	}
}
