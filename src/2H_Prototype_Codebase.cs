using System;using System.Collections;using System.Collections.Generic;using UnityEngine;

public class OnTapPlayAnim : MonoBehaviour
{
	
	#region Inspector

	/// <summary>
	/// Checked for null in PlayAnim alongside tappedStateName, but only tappedStateName is ever
	/// played.
	/// </summary>
	public string 			defaultStateName;	
	public string 			tappedStateName;
	public bool 			PlaySoundEffect;
	public string 			soundEffectBundleName;
	public string 			nameOfSoundEffectToPlay;

	public float 			crossfadeTimeIntoTappedState	= 0.5f;
	public float			soundVolume 					= 0.5f;
	public float			timeBetweenAllowableTaps		= 1.0f;

	#endregion
	
	
	#region Private Variables
	
	private Animator 		objAnimator;
	private bool			mouseOver;
	private bool			unTapped						= true;
	
	#endregion
	
   
	private void Start()
	{	
		objAnimator = transform.GetComponent<Animator>();
	}
	
	private void Update()
	{
		// Fires on release, not press, and only while the pointer is over this object's collider.
		// The unTapped flag keeps further taps out until TapToggle's wait ends.
		if (mouseOver && unTapped && Input.GetMouseButtonUp(0))
		{
			StartCoroutine(PlayAnim());
			StartCoroutine(TapToggle());
		}
	}
		
	private IEnumerator PlayAnim()
	{
		if (PlaySoundEffect)
		{
			SoundManager.GetInstance().PlaySoundEffect(soundEffectBundleName, "Audio/" + nameOfSoundEffectToPlay, soundVolume);
		}
		
		if (tappedStateName != null && defaultStateName != null)
		{
			objAnimator.CrossFade(tappedStateName, crossfadeTimeIntoTappedState);
			yield return null;
		}
		else
		{
			Debug.Log("WARNING: MISSING THE DEFAULT ANIMATION STATE NAME AND/OR ACTIVATED ANIMATION STATE NAME");
		}
	}
	
	/// <summary>
	/// Cooldown gate shared by every tap. WaitForSeconds uses scaled time, so a time scale of 0
	/// keeps taps blocked.
	/// </summary>
	protected IEnumerator TapToggle()
	{
		unTapped = false;
		yield return new WaitForSeconds(timeBetweenAllowableTaps);
		unTapped = true;
	}
	
	#region Raycast Detect Mouse Events

	private void OnMouseEnter()
	{
		mouseOver = true;
	}
	
	private void OnMouseExit()
	{
		mouseOver = false;
	}

	#endregion
}
/* END CLASS */

public class SymbolHighlightModule : MonoBehaviour
{
	#region Inspector
	
	[Space(10)]
	public ObjectLayer					layer;

	[Space(10), Tooltip("Offsets the local position of this object")]
	public Vector3 						positionOffset;

	/// <summary>
	/// Also sets the spacing of the edges: each side sits half this value from the centre.
	/// </summary>
	[Tooltip("Sets the height(y-axis scale)")]									public float	height						= 256.0f;
	[Tooltip("Sets the width(x-axis scale)")]									public float	width						= 256.0f;

	/// <summary>
	/// Runs as a quarter-duration fade in, a fixed 1 second hold and a quarter-duration fade out.
	/// With 2.0 that is 0.5 + 1 + 0.5 = 2 seconds.
	/// </summary>
	[Tooltip("Sets the highlight duration")]									public float	highlightDuration 			= 2.0f;
	
	/// <summary>
	/// Counted from OnEnable with scaled time. When it expires, the whole highlight instance is
	/// destroyed, whatever stage its animations have reached.
	/// </summary>
	public float destructionTimer																				= 3.0f;
	
	#endregion

	#region Private Variables
	
	[Space(10)]
	private bool 						selectionOutcome;

	private GameObject 					effect;

	private GameObject					top;
	private GameObject					bot;
	private GameObject					left;
	private GameObject					right;
	private GameObject					topLeft;
	private GameObject					topRight;
	private GameObject					botRight;
	private GameObject					botLeft;
	private GameObject					square;

	private Vector3						objPosHolder;
	private Vector3						objScaleHolder;
	private Color						objColorHolder;

	private float						heightPos; 
	private float						widthPos;
	private float 						heightScale;
	private float 						widthScale;

	/// <summary>
	/// Order is fixed by init and relied on by index. 0..7 are the edge pairs (even = Line001, odd
	/// = Line002 glare) for Top, Bot, Left and Right. 8..11 are TopLeft, TopRight, BotRight and
	/// BotLeft. 12 is Square.
	/// </summary>
	private List<GameObject>			rends						= new List<GameObject>();

	#endregion

	#region Functions
	
	public enum ObjectLayer
    {
        Default 					= 0,
        Transparent 				= 1,
        Main 						= 8,
        Subview 					= 9,
        Menu 						= 10,
        Menu_Tables 				= 11,
        Slider 						= 12,
        Dialog 						= 13,
        Dialog_Mask 				= 14,
        Effects 					= 15,
        TopUI 						= 16,
        Reels_BG 					= 17,
        World3d 					= 20,
        Strip 						= 18,
        UIDialog 					= 21,
        Progressive 				= 25
    }
	#endregion
	
	private void OnEnable()
	{
		// Both coroutines start together, so the destruction timer also counts the time spent
		// loading the bundle.
		StartCoroutine(init());
		StartCoroutine(startDestructionTimer());
	}
	
	/// <summary>
	/// Destroying here means re-enabling builds a fresh instance through init rather than reusing
	/// the old one.
	/// </summary>
	private void OnDisable()
	{
		if (effect != null)
		{
			UnityEngine.Object.Destroy(effect);
		}
	}
	
	/// <summary>
	/// The effect is destroyed but this component stays. If the timer fires before init has
	/// instantiated the effect, there is nothing to destroy and the instance created later is kept.
	/// </summary>
	private IEnumerator startDestructionTimer()
	{
		float t = 0.0f;
		while(true) // If timer ends, destroy prefab
		{
			t += Time.deltaTime;
			if (t >= destructionTimer)
			{
				if (effect != null)
				{
					UnityEngine.Object.Destroy(effect);
				}
				break;
			}
			yield return null;
		}
	}
	
	// Initialise prefab
	private IEnumerator init()
	{
		// Cleared so a re-enable does not append a second set and shift the fixed indices used
		// below.
		rends.Clear();
		
		// Symbol highlight prefab
		Coroutine<GameObject> SymbolHighlightInstance = AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/effects/symbolHighlight/SymbolHighlight", false, false, false, true);
		// The prefab is loaded asynchronously. Everything after this line runs on a later frame.
		yield return SymbolHighlightInstance.coroutine;
		
		effect = UnityEngine.Object.Instantiate(SymbolHighlightInstance.Value) as GameObject;
		// Kept inactive while it is positioned, scaled and layered, so it never shows a frame of
		// the unconfigured prefab.
		effect.SetActive(false);
		// Setting parent keeps the world transform. The local scale and position that follow are
		// what place it relative to this symbol.
		effect.transform.parent = this.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = new Vector3(positionOffset.x, positionOffset.y, 0.0f);

		// Applied to the whole hierarchy first. Square is moved back to Default afterwards, so
		// this call must stay before that one.
		CameraUtils.SetLayerRecursively(effect, (int)layer);
		
		// Cache all components of prefab to scale height, width, and tint alpha value
		top = effect.transform.Find("Top").gameObject;
		rends.Add(top.transform.Find("Line001").gameObject);
		rends.Add(top.transform.Find("Line002").gameObject);
		
		bot = effect.transform.Find("Bot").gameObject;
		rends.Add(bot.transform.Find("Line001").gameObject);
		rends.Add(bot.transform.Find("Line002").gameObject);
		
		left = effect.transform.Find("Left").gameObject;
		rends.Add(left.transform.Find("Line001").gameObject);
		rends.Add(left.transform.Find("Line002").gameObject);
		
		right = effect.transform.Find("Right").gameObject;
		rends.Add(right.transform.Find("Line001").gameObject);
		rends.Add(right.transform.Find("Line002").gameObject);
		
		topLeft = effect.transform.Find("TopLeft").gameObject;
		rends.Add(topLeft.transform.Find("Corner001").gameObject);
		
		topRight = effect.transform.Find("TopRight").gameObject;
		rends.Add(topRight.transform.Find("Corner001").gameObject);
		
		botRight = effect.transform.Find("BotRight").gameObject;
		rends.Add(botRight.transform.Find("Corner001").gameObject);
		
		botLeft = effect.transform.Find("BotLeft").gameObject;
		rends.Add(botLeft.transform.Find("Corner001").gameObject);
		
		// Set "Square" object to Default layer
		square = effect.transform.Find("Square").gameObject;
		CameraUtils.SetLayerRecursively(square, (int)ObjectLayer.Default);
		
		//Always override "Square"'s color alpha to 0
		rends.Add(square);
		
		// Set height and width parameters
		heightPos 	= height / 2;
		widthPos 	= width / 2;
		// The edge sprites are stretched by size / 128. A 256 x 256 frame gives heightScale =
		// widthScale = 2 and edges at +/-128.
		heightScale = height / 128;
		widthScale 	= width / 128;
		
		// Set local position and scale of spritesheet
		top.transform.localPosition 	= new Vector3(0.0f, heightPos, positionOffset.z);
		top.transform.localScale 		= new Vector3(widthScale, 1.0f, 1.0f);

		bot.transform.localPosition 	= new Vector3(0.0f, -heightPos, positionOffset.z);
		bot.transform.localScale 		= new Vector3(widthScale, 1.0f, 1.0f);

		left.transform.localPosition 	= new Vector3(-widthPos, 0.0f, positionOffset.z);
		left.transform.localScale 		= new Vector3(heightScale, 1.0f, 1.0f);

		right.transform.localPosition 	= new Vector3(widthPos, 0.0f, positionOffset.z);
		right.transform.localScale 		= new Vector3(heightScale, 1.0f, 1.0f);

		topLeft.transform.localPosition 	= new Vector3(-widthPos, heightPos, positionOffset.z);
		topRight.transform.localPosition 	= new Vector3(widthPos, heightPos, positionOffset.z);
		botRight.transform.localPosition 	= new Vector3(widthPos, -heightPos, positionOffset.z);
		botLeft.transform.localPosition 	= new Vector3(-widthPos, -heightPos, positionOffset.z);

		// The 17-unit margin makes the Square slightly larger than the frame. For 256 it is 273 x
		// 273.
		square.transform.localScale 		= new Vector3(width + 17.0f, height + 17.0f, 1.0f);
		
		// Run onStart animation of SymbolHighlight
		// Animate "Top"
		objPosHolder 	= rends[0].transform.localPosition;
		objScaleHolder 	= rends[0].transform.localScale;
		objColorHolder 	= rends[0].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		// Base parts (type 0) hold mid state: they fade in from alpha 0 to the prefab's own tint
		// alpha, hold, then fade back to 0.
		StartCoroutine(highlightAnim(rends[0], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "Bot"
		objPosHolder 	= rends[2].transform.localPosition;
		objScaleHolder 	= rends[2].transform.localScale;;
		objColorHolder 	= rends[2].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[2], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "Left"
		objPosHolder 	= rends[4].transform.localPosition;
		objScaleHolder 	= rends[4].transform.localScale;
		objColorHolder 	= rends[4].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[4], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "Right"
		objPosHolder 	= rends[6].transform.localPosition;
		objScaleHolder 	= rends[6].transform.localScale;
		objColorHolder 	= rends[6].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[6], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "TopLeft"
		objPosHolder 	= rends[8].transform.localPosition;
		objScaleHolder 	= rends[8].transform.localScale;
		objColorHolder 	= rends[8].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[8], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "TopRight"
		objPosHolder 	= rends[9].transform.localPosition;
		objScaleHolder 	= rends[9].transform.localScale;
		objColorHolder 	= rends[9].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[9], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "BotRight"
		objPosHolder 	= rends[10].transform.localPosition;
		objScaleHolder 	= rends[10].transform.localScale;
		objColorHolder 	= rends[10].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[10], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "BotLeft"
		objPosHolder 	= rends[11].transform.localPosition;
		objScaleHolder 	= rends[11].transform.localScale;
		objColorHolder 	= rends[11].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[11], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "Square"
		objPosHolder 	= rends[12].transform.localPosition;
		objScaleHolder 	= rends[12].transform.localScale;
		objColorHolder 	= rends[12].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[12], objPosHolder, objScaleHolder, objColorHolder, 0, highlightDuration, 0, true, false));
		
		// Animate "Top" Glare
		objPosHolder 	= rends[1].transform.localPosition;
		objScaleHolder 	= rends[1].transform.localScale;
		objColorHolder 	= rends[1].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		// Glares run a 0.65 s sweep without the hold after an initial delay (0.4 s for top/bottom,
		// none for left/right). Then they run once more after 0.25 s.
		StartCoroutine(highlightAnim(rends[1], objPosHolder, objScaleHolder, objColorHolder, 1, 0.65f, 0.4f, false, true, 0.25f));
		
		// Animate "Bot" Glare
		objPosHolder 	= rends[3].transform.localPosition;
		objScaleHolder 	= rends[3].transform.localScale;
		objColorHolder 	= rends[3].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[3], objPosHolder, objScaleHolder, objColorHolder, 2, 0.65f, 0.4f, false, true, 0.25f));
		
		// Animate "Left" Glare
		objPosHolder 	= rends[5].transform.localPosition;
		objScaleHolder 	= rends[5].transform.localScale;
		objColorHolder 	= rends[5].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[5], objPosHolder, objScaleHolder, objColorHolder, 3, 0.65f, 0.0f, false, true, 0.25f));
		
		// Animate "Right" Glare
		objPosHolder 	= rends[7].transform.localPosition;
		objScaleHolder 	= rends[7].transform.localScale;
		objColorHolder 	= rends[7].transform.GetComponent< Renderer >().material.GetColor("_TintColor");
		StartCoroutine(highlightAnim(rends[7], objPosHolder, objScaleHolder, objColorHolder, 4, 0.65f, 0.0f, false, true, 0.25f));
		
		// Activated only after every coroutine has written its starting state, so the first
		// visible frame is already at alpha 0.
		effect.SetActive(true);
	}
	
	/// <summary>
	/// Highlight Animations for showing winline outcomes on Reel Stops.
	/// </summary>
	/// <returns>The anim.</returns>
	/// <param name="obj">Object.</param>
	/// <param name="pos">Position.</param>
	/// <param name="scale">Scale.</param>
	/// <param name="col">Col.</param>
	/// <param name="sideNum">Side number.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="holdMidState">If set to <c>true</c> hold mid state.</param>
	/// <param name="repeat">If set to <c>true</c> repeat.</param>
	public IEnumerator highlightAnim(GameObject obj, Vector3 pos, Vector3 scale, Color col, int sideNum, float duration, float initialDelay, bool holdMidState = false, bool repeat = false, float secondaryDelay = 0.0f)
	{
		Vector3 objPos 				= pos;
		Vector3 objCachedPos 		= pos;
		float objMidPosX			= objCachedPos.x;
		float objMidPosY			= objCachedPos.y;
		
		Vector3 objScale 			= scale;
		Vector3 objCachedScale 		= scale;
		float objMidScaleX 			= objCachedScale.x;
		
		Material mat 				= obj.GetComponent< Renderer >().material;
		Color objColor 				= col;
		Color cachedColor			= col;
		float alphaValueMid 		= cachedColor.a;
		
		float timeElapse 			= 0.0f;
		
		// if "on" spawn; "middle" automatically hardcode so that initial is default state of obj
		float alphaValueStart 		= alphaValueMid;
		// if "repeat" set it to necessary loop value; so that ending is default state of obj
		float alphaValueEnd 		= alphaValueMid;
		
		float objStartPosX 			= objMidPosX;
		float objEndPosX 			= objMidPosX;
		float objStartPosY 			= objMidPosY;
		float objEndPosY 			= objMidPosY;
		float objStartScaleX		= objMidScaleX;
		float objEndScaleX			= objMidScaleX;
		
		// Set animation parameters of each object of "sideNum" as a descriptor below:
		// 0:	lines, corners and square
		// 1:	top glare
		// 2:	bottom glare
		// 3:	left glare
		// 4:	right glare
		switch(sideNum)
		{
			// "Top", "Bot", "Left", "Right", corners and "Square"
			case 0:
				// Only alpha changes for type 0. Position and scale stay at their prefab values
				// throughout.
				alphaValueStart = 0.0f;
				alphaValueEnd 	= 0.0f;
				break;
				
 			// "Top"(Horizontal line) glare anim type
			case 1:
				alphaValueStart = 0.0f;
				alphaValueEnd 	= 0.0f;
				// Glares are children of an edge already scaled by widthScale, so corner positions
				// are divided by it to land on the corners. For width 256: -128 / 2 = -64 to 128 /
				// 2 = 64.
				objStartPosX	= topLeft.transform.localPosition.x / widthScale;
				objEndPosX 		= topRight.transform.localPosition.x / widthScale;
				objStartPosY	= 0.0f;
				objEndPosY		= 0.0f;
				// Start and end width is 48. The glare widens to its prefab scale only at mid
				// sweep.
				objEndScaleX	= 48.0f;
				objStartScaleX	= 48.0f;
				break;
				
			// "Bot"(Horizontal line) glare anim type
			case 2:
				alphaValueStart = 0.0f;
				alphaValueEnd 	= 0.0f;
				objStartPosX	= botLeft.transform.localPosition.x / widthScale;
				objEndPosX 		= botRight.transform.localPosition.x / widthScale;
				objStartPosY	= 0.0f;
				objEndPosY		= 0.0f;
				objEndScaleX	= 48.0f;
				objStartScaleX	= 48.0f;
				break;
				
			// "Left"(Vertical line) glare anim type
			case 3:
				alphaValueStart = 0.0f;
				alphaValueEnd 	= 0.0f;
				// The corners' y offsets give the range swept along the glare's local x. For
				// height 256: -128 / 2 = -64 to 64.
				objStartPosX	= botLeft.transform.localPosition.y / heightScale;
				objEndPosX 		= topLeft.transform.localPosition.y / heightScale;
				objStartPosY	= 0.0f;
				objEndPosY		= 0.0f;
				objEndScaleX	= 48.0f;
				objStartScaleX	= 48.0f;
				break;
				
			// "Right"(Vertical line) glare anim type
			case 4:
				alphaValueStart = 0.0f;
				alphaValueEnd 	= 0.0f;
				objStartPosX	= botRight.transform.localPosition.y / heightScale;
				objEndPosX 		= topRight.transform.localPosition.y / heightScale;
				objStartPosY	= 0.0f;
				objEndPosY		= 0.0f;
				objEndScaleX	= 48.0f;
				objStartScaleX	= 48.0f;
				break;
		}
		
		// set default starting states; the cached alpha value is the mid tint alpha value that we lerp towards during [effect] startup
		objPos.x 					= objStartPosX;
		objPos.y 					= objStartPosY;
		obj.transform.localPosition = objPos;
		
		objScale.x 					= objStartScaleX;
		obj.transform.localScale 	= objScale;
		
		objColor.a 					= alphaValueStart;
		mat.SetColor("_TintColor", objColor);
			
		// Set tint alpha value between start of each obj[i] from 'Min'->'Mid'(6frame of animation at 24fps) and end of obj[i] from 'Mid'->'Max'(rest of animation) 
		// to match what the actual Spin Stop Highlight animations are, which are pretty non-linear
		float durationHalf 			= duration / 2.0f;
		float durationQuarter 		= duration	/ 4.0f;
		
		// Apply initial delay shift before running main body of animations
		float timer 				= 0.0f;
		while (true)
		{
			// Scaled time. The delay and every stage below stall while the time scale is 0.
			timer += Time.deltaTime;	// Tick time
			if (timer >= initialDelay)	// Once timer equates to or surpasses initialDelay value, break out of while true loop
			{
				break;
			}
			yield return null;
		}
		
		if (holdMidState)
		{
			// Lerp x, y, and scale values towards mid state values
			while (timeElapse < durationQuarter)
			{
				// The fraction stays below 1 inside the loop. The final state is written after the
				// loops.
				float posX 					= Mathf.Lerp(objStartPosX, objMidPosX, timeElapse / durationQuarter);
				float posY 					= Mathf.Lerp(objStartPosY, objMidPosY, timeElapse / durationQuarter);
				
				float scaleX 				= Mathf.Lerp(objStartScaleX, objMidScaleX, timeElapse / durationQuarter);
				
				objPos.x 					= posX;
				objPos.y 					= posY;
				obj.transform.localPosition = objPos;
				
				objScale.x 					= scaleX;
				obj.transform.localScale 	= objScale;
				
				// Lerp tint value towards Mid alpha value
				float alphaTint 			= Mathf.Lerp(alphaValueStart, alphaValueMid, timeElapse / durationQuarter);

				objColor.a = alphaTint;
				mat.SetColor("_TintColor", objColor);

				timeElapse 					+= Time.deltaTime;
				yield return null;
			}
			
			// Apply intermittent delay shift and tick time before running main body of animations
			float timeIncrement = 0.0f;
			while (true)
			{
				timeIncrement += Time.deltaTime;	// Tick time
				// The hold is always 1 second regardless of duration.
				if (timeIncrement >= 1.0f)	// 1 second is a constant to imply a static state of obj in mid state
				{
					break;
				}
				yield return null;
			}
			
			// Lerp x, y, and scale values towards end state values
			timeElapse = 0.0f;
			while (timeElapse < durationQuarter)
			{
				float posX 					= Mathf.Lerp(objMidPosX, objEndPosX, timeElapse / durationQuarter);
				float posY 					= Mathf.Lerp(objMidPosY, objEndPosY, timeElapse / durationQuarter);
				
				float scaleX 				= Mathf.Lerp(objMidScaleX, objEndScaleX, timeElapse / durationQuarter);
				
				objPos.x 					= posX;
				objPos.y 					= posY;
				obj.transform.localPosition = objPos;
				
				objScale.x 					= scaleX;
				obj.transform.localScale 	= objScale;
				
				// Lerp tint value towards End alpha value
				float alphaTint 			= Mathf.Lerp(alphaValueMid, alphaValueEnd, timeElapse / durationQuarter);

				objColor.a = alphaTint;
				mat.SetColor("_TintColor", objColor);

				timeElapse 					+= Time.deltaTime;
				yield return null;
			}
		}
		else
		{
			// Lerp x, y, and scale values towards mid state values
			while (timeElapse < durationHalf)
			{
				float posX 					= Mathf.Lerp(objStartPosX, objMidPosX, timeElapse / durationHalf);
				float posY 					= Mathf.Lerp(objStartPosY, objMidPosY, timeElapse / durationHalf);
				
				float scaleX 				= Mathf.Lerp(objStartScaleX, objMidScaleX, timeElapse / durationHalf);
				
				objPos.x 					= posX;
				objPos.y 					= posY;
				obj.transform.localPosition = objPos;
				
				objScale.x 					= scaleX;
				obj.transform.localScale 	= objScale;
				
				// Lerp tint value towards Mid alpha value
				float alphaTint 			= Mathf.Lerp(alphaValueStart, alphaValueMid, timeElapse / durationHalf);

				objColor.a = alphaTint;
				mat.SetColor("_TintColor", objColor);

				timeElapse 					+= Time.deltaTime;
				yield return null;
			}
			
			// Lerp x, y, and scale values towards end state values
			timeElapse = 0.0f;
			while (timeElapse < durationHalf)
			{
				float posX 					= Mathf.Lerp(objMidPosX, objEndPosX, timeElapse / durationHalf);
				float posY 					= Mathf.Lerp(objMidPosY, objEndPosY, timeElapse / durationHalf);
				
				float scaleX 				= Mathf.Lerp(objMidScaleX, objEndScaleX, timeElapse / durationHalf);
				
				objPos.x 					= posX;
				objPos.y 					= posY;
				obj.transform.localPosition = objPos;
				
				objScale.x 					= scaleX;
				obj.transform.localScale 	= objScale;
				
				// Lerp tint value towards End alpha value
				float alphaTint 			= Mathf.Lerp(alphaValueMid, alphaValueEnd, timeElapse / durationHalf);

				objColor.a = alphaTint;
				mat.SetColor("_TintColor", objColor);

				timeElapse 					+= Time.deltaTime;
				yield return null;
			}
		}
		
		// ensure final end values are 100%, making animation static upon finishing
		objPos.x 						= objEndPosX;
		objPos.y 						= objEndPosY;
		obj.transform.localPosition 	= objPos;
		
		objScale.x 						= objEndScaleX;
		obj.transform.localScale 		= objScale;
		
		objColor.a 						= alphaValueEnd;
		mat.SetColor("_TintColor", objColor);
		
		// if we want to loop animations, recurse
		if(repeat)
		{
			// The follow-up call uses the defaults for holdMidState and repeat. It therefore runs
			// one extra 0.65 s sweep after secondaryDelay and does not start another.
			StartCoroutine(highlightAnim(obj, pos, scale, col, sideNum, 0.65f, secondaryDelay)); // 0.65 is the length of default prefab's animations allocation
		}
	}
		
}
/* END CLASS */

public class OnTapAndDragPlayEffectAtMouseLocation : MonoBehaviour
{
	#region Inspector
	
	public GameObject 					effectToPlay;
	
	#endregion
	
	#region Private Variables
	
	private bool 						mouseOver;
	private TrailRenderer 				tr;
	private float 						trailLengthHolder;
	private Vector3						origiLocation;

	#endregion

	#region Unity Functions 

	private void Start()
	{
		// Captured once, and used as the place the effect returns to after every release or exit.
		origiLocation = effectToPlay.transform.position;
		effectToPlay.SetActive(false);
	}
	
	private void Update()
	{
		// if user mouse down
		if (mouseOver)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// if event has trail renderer component, zero life timer to new line is drawn from mouse down
				tr = effectToPlay.GetComponent<TrailRenderer>();
				if(tr != null)
				{
					// hold cached value of trail life, zero it so it doesn't render this particular frame to obviate the ensuing snapping that occurs problem
					if (tr.time > 0.0f)
					{
						trailLengthHolder 	= tr.time;
					}
					// Zeroing the trail time for the press frame drops old trail points. This
					// stops a line being drawn from the previous release position to the new press
					// point.
					tr.time 			= 0.0f;
				}
				
				// start tap event at the according position on screen for tap
				effectToPlay.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				effectToPlay.SetActive(true);
			}
            // if user mouse down constatly
			if(Input.GetMouseButton(0))
			{
				// if user holding mouse down, update event and line tracing to mouse position and continuously extend length of trail renderer control line from mouse origin
				effectToPlay.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				effectToPlay.SetActive(true);
				if(tr != null)
				{
					// extend length of trail life from origin of current mouse down
					tr.time = trailLengthHolder;
				}
			}
			
            // if user mouse up
			if(Input.GetMouseButtonUp(0))
			{
				if(tr != null)
				{
					tr.time = 0.0f;
				}
				// if mouse up, stop tap event from following mouse and destroy by deactivating
				effectToPlay.SetActive(false);
				// Deactivated before it is moved back, so the jump to origiLocation draws no trail
				// segment.
				effectToPlay.transform.position = origiLocation;
			}
		}
	}

	#endregion
	
	#region Mouse Events
    
	private void OnMouseEnter()
	{
		mouseOver = true;
	}
	
	private void OnMouseExit()
	{
		// Leaving the collider ends the drag just like a release, even if the button is still
		// held.
		if(tr != null)
		{
			tr.time = 0.0f;
		}
		// if mouse is off scope, prevent tap event from rendering
		effectToPlay.SetActive(false);
		mouseOver = false;
		effectToPlay.transform.position = origiLocation;
	}

	#endregion
}
/* END CLASS */

public class OnTapPlayEffect : MonoBehaviour
{
	#region Inspector
	
	public GameObject 			particleEffectToPlay;
	public Vector3				positionOffset;
	public float				particleEffectSpawnDelay;

	public bool 				PlaySoundEffect;
	public string 				soundEffectBundleName;
	public string 				nameOfSoundEffectToPlay;

	public float				soundVolume 					= 0.5f;
	public float				timeBetweenAllowableTaps		= 1.0f;

	#endregion

	#region Private Variables
	
	private float 				timeIncrement;
	private bool 				mouseOver;
	private bool				unTapped						= true;

	#endregion
	
    
	private void Start()
	{	
		
	}
	
	private void Update()
	{		
		// if user mouse up
		if (mouseOver && unTapped && Input.GetMouseButtonUp(0))
		{

			GameObject cachedEffect = UnityEngine.Object.Instantiate(particleEffectToPlay);
			cachedEffect.SetActive(false);
			cachedEffect.transform.parent = this.transform;
			// Overridden by the next line. The final placement is positionOffset relative to this
			// object.
			cachedEffect.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
			cachedEffect.transform.localPosition = positionOffset;

			// Spawned inactive and left hidden until PlayEffects reaches the spawn delay.
			StartCoroutine(PlayEffects(cachedEffect));

			StartCoroutine(TapToggle());		// ensure a thoughtful amount of time elapses between taps to prevent spamming
		}
	}
	
	protected IEnumerator TapToggle()
	{
		unTapped = false;
		yield return new WaitForSeconds(timeBetweenAllowableTaps);
		unTapped = true;
	}
	
	protected IEnumerator PlayEffects(GameObject objToSpawn)
	{
		// timeIncrement is a shared field, so overlapping spawns reset each other's count. Keep
		// timeBetweenAllowableTaps at or above particleEffectSpawnDelay to avoid that.
		timeIncrement = 0.0f;
		while(true)
		{
			// Timed with TimeManager's delta, not Unity's, unlike the tap cooldown.
			timeIncrement += TimeManager.GetInstance().DeltaTime;	// Tick time
			// The check runs before the first yield. With a delay of 0, the effect appears and the
			// sound plays on the same frame as the tap.
			if (timeIncrement >= particleEffectSpawnDelay)	// Once timer equates to or surpasses initialDelay value, break out of while true anim loop
			{
				timeIncrement -= particleEffectSpawnDelay;
				
				if (objToSpawn != null)
				{
					objToSpawn.SetActive(true);
				}
				if (PlaySoundEffect)
				{
					SoundManager.GetInstance().PlaySoundEffect(soundEffectBundleName, "Audio/" + nameOfSoundEffectToPlay, soundVolume);
				}
				break;
			}
			yield return null;
		}
	}

	#region Raycast Detect Mouse Events
	
	private void OnMouseEnter()
	{
		mouseOver = true;
	}
	
	private void OnMouseExit()
	{
		mouseOver = false;
	}

	#endregion
}
/* END CLASS */

public class OnTapPlayEffectAtMouseLocation : MonoBehaviour
{
	#region Inspector

	public GameObject 			particleEffectToPlay;
	public float				particleEffectSpawnDelay;

	public bool 				PlaySoundEffect;
	public string 				soundEffectBundleName;
	public string 				nameOfSoundEffectToPlay;
	
	public float				soundVolume 					= 0.5f;
	public float				timeBetweenAllowableTaps		= 1.0f;

	#endregion

	#region Private Variables
	
	private float 				timeIncrement;
	private bool 				mouseOver;
	private bool				unTapped						= true;
	
	#endregion
    
	
	private void Start()
	{
	}
	
	private void Update()
	{		
		// if user mouse up
		if (mouseOver && unTapped && Input.GetMouseButtonUp(0))
		{
			
			GameObject cachedEffect 					= UnityEngine.Object.Instantiate(particleEffectToPlay);
			cachedEffect.SetActive(false);

			// spawn at the position of the mouse realtime
			Vector3 mouseLocation						= Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// No parent yet, so this local position is a world position.
			cachedEffect.transform.localPosition		= mouseLocation;

			// Reparenting keeps the world position, so the localPosition read back below is the
			// tap point in this object's space.
			cachedEffect.transform.parent 				= this.transform;
			
			mouseLocation 								= cachedEffect.transform.localPosition;
			// Flattened to z = 0 on this object's local plane, so the effect is not placed at the
			// camera's depth.
			mouseLocation.z 							= 0.0f;
			cachedEffect.transform.localPosition 		= mouseLocation;

			StartCoroutine(PlayEffects(cachedEffect));

			StartCoroutine(TapToggle());		// ensure a thoughtful amount of time elapses between taps to prevent spamming
		}
	}
	
	protected IEnumerator TapToggle()
	{
		unTapped = false;
		yield return new WaitForSeconds(timeBetweenAllowableTaps);
		unTapped = true;
	}
	
	protected IEnumerator PlayEffects(GameObject objToSpawn)
	{
		timeIncrement = 0.0f;
		while(true)
		{
			timeIncrement += TimeManager.GetInstance().DeltaTime;	// Tick time
			if (timeIncrement >= particleEffectSpawnDelay)	// Once timer equates to or surpasses initialDelay value, break out of while true anim loop
			{
				timeIncrement -= particleEffectSpawnDelay;
				
				if (objToSpawn != null)
				{
					objToSpawn.SetActive(true);
				}
				if (PlaySoundEffect)
				{
					SoundManager.GetInstance().PlaySoundEffect(soundEffectBundleName, "Audio/" + nameOfSoundEffectToPlay, soundVolume);
				}
				break;
			}
			yield return null;
		}
	}

	#region Raycast Detect Mouse Events
	
	private void OnMouseEnter()
	{
		mouseOver = true;
	}
	
	private void OnMouseExit()
	{
		mouseOver = false;
	}

	#endregion
}
/* END CLASS */

public class OnTapToggleAnim : MonoBehaviour
{
	#region Inspector

	public string 				defaultStateName;	
	public string 				toggledStateName;
	public bool 				PlaySoundEffect;
	public string 				soundEffectBundleName;
	public string 				nameOfSoundEffectToPlay;
	
	public float 				crossfadeTimeIntoTappedState 	= 0.5f;
	public float 				crossfadeTimeIntoDefaultState 	= 0.5f;
	public float				soundVolume 					= 0.5f;
	public float				timeBetweenAllowableTaps		= 1.0f;

	#endregion
	
	
	#region Private Variables
	
	private Animator 			objAnimator;
	private bool				mouseOver;
	private bool				unTapped						= true;
	/// <summary>
	/// Starts true, so the first tap goes into the toggled state and the second tap returns to
	/// default.
	/// </summary>
	private bool 				toggledState					= true;
	
	#endregion
   
	private void Start()
	{	
		objAnimator = transform.GetComponent<Animator>();
		// Forced at start so the animator's state matches toggledState = true.
		objAnimator.Play(defaultStateName);
	}
	
	private void Update()
	{
		if (mouseOver && unTapped && Input.GetMouseButtonUp(0))
		{
			StartCoroutine(PlayAnim());
			StartCoroutine(TapToggle());
		}
	}
		
	protected IEnumerator PlayAnim()
	{
		if (toggledState)
		{
			if (toggledStateName != null)
			{
				objAnimator.CrossFade(toggledStateName, crossfadeTimeIntoTappedState);
			}
			else
			{
				Debug.Log("WARNING: MISSING THE TOGGLED ANIMATION STATE NAME");
			}
			
			if (PlaySoundEffect)
			{
				// Plays as a looping effect. It keeps sounding until the tap back to default.
				SoundManager.GetInstance().PlaySoundEffect(soundEffectBundleName, "Audio/" + nameOfSoundEffectToPlay, soundVolume, 0.0f, true);		// Allow looping sound effects to play; We need to loop the celebration sound effects
			}
		}
		else 
		{
			if (defaultStateName != null)
			{
				objAnimator.CrossFade(defaultStateName, crossfadeTimeIntoDefaultState);
			}
			else
			{
				Debug.Log("WARNING: MISSING THE DEFAULT ANIMATION STATE NAME");

			}
			
			if (PlaySoundEffect)
			{
				// Stops every looping sound effect in SoundManager, not only the one started here.
				SoundManager.GetInstance().StopAllLoopingSoundEffects();
			}
		}
		
		// Flipped even when the state name is missing, so taps keep alternating.
		StateToggle();
		yield return null;
	}
	
	protected IEnumerator TapToggle()
	{
		unTapped = false;
		yield return new WaitForSeconds(timeBetweenAllowableTaps);
		unTapped = true;
	}

	private void StateToggle()
	{
		toggledState = !toggledState;
	}

	#region Raycast Detect Mouse Events

	private void OnMouseEnter()
	{
		mouseOver = true;
	}
	
	private void OnMouseExit()
	{
		mouseOver = false;
	}

	#endregion
}
/* END CLASS */
