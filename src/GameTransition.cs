/*
 * Runs an animated cloud-and-logo transition while a view loads, then clears it away. The screen
 * is shown on load and cleared on exit through the PrepareToLoad and PrepareToExit overrides. With
 * no game name, the clouds slide in from off screen. With a game name, the whole transition scales
 * up, and then a logo and an animated "loading" label appear. On exit, the label fades, the logo
 * pops and fades, and the clouds slide apart. When the right-hand cloud chain completes, it
 * destroys the parent object and raises OnGameTransitionComplete. Network and session events are
 * subscribed in Awake and unsubscribed in OnEnding.
 */
using UnityEngine;
using System.Collections;
using DorveRo.Network;

public class GameTransition : ViewTransition
{
	/// <summary>
	/// Measured with Time.time polling, so it is not passed through MasterAnimationTuner, unlike
	/// the tween durations.
	/// </summary>
	protected const float CLOUD_INTRO_DELAY = 0.27f;
	protected const float CLOUD_INTRO_INTERVAL = 0.5f;
	/// <summary>
	/// Clouds sit at plus or minus scaled screen width times this value; a scaled width of 1000
	/// puts them at x = ±1600.
	/// </summary>
	protected const float CLOUD_POSITION_OFFSET_MULTIPLIER = 1.6f;

	protected const float CLOUD_LAYER1_TWEEN_IN_POSITION_INTERVAL = 1.0f;
	protected const float CLOUD_LAYER2_TWEEN_IN_POSITION_INTERVAL = 1.0f;

	/// <summary>
	/// Layer 2 takes longer than layer 1, so the inner clouds visibly lag the outer ones as they
	/// part.
	/// </summary>
	protected const float CLOUD_LAYER1_TWEEN_OUT_POSITION_INTERVAL = 2.5f;
	protected const float CLOUD_LAYER2_TWEEN_OUT_POSITION_INTERVAL = 4.0f;
	protected const float CLOUD_LAYER2_TWEEN_OUT_SCALE_INTERVAL = 0.5f;

	/// <summary>
	/// Layer 2 grows to this scale before sliding out; z stays at 1.
	/// </summary>
	protected const float CLOUD_LAYER2_TWEEN_OUT_SCALE = 1.25f;

	// Loading text
	protected const float LOADING_TEXT_UPDATE_INTERVAL = 0.5f;
	/// <summary>
	/// Both fade times are passed through MasterAnimationTuner before use.
	/// </summary>
	protected const float LOADING_TEXT_FADE_IN_TIME = 0.25f;
	protected const float LOADING_TEXT_FADE_OUT_TIME = 0.25f;
	protected const int LOADING_TEXT_FADE_INTERVAL = 10;

	// Pop Logo in
	protected const float LOGO_TWEEN_IN_START_SCALE = 0.8f;
	/// <summary>
	/// The logo starts far below the view and bounces up to the target position.
	/// </summary>
	protected const float LOGO_TWEEN_IN_START_X = 0.0f;
	protected const float LOGO_TWEEN_IN_START_Y = -1000f;
	protected const float LOGO_TWEEN_IN_START_Z = -13f;

	protected const float LOGO_TWEEN_IN_TARGET_X = 0.0f;
	protected const float LOGO_TWEEN_IN_TARGET_Y = 150f;
	protected const float LOGO_TWEEN_IN_TARGET_Z = -13f;
	
	/// <summary>
	/// Passed as the y component of the bounce offset vector.
	/// </summary>
	protected const float LOGO_TWEEN_IN_BOUNCE_MAGNITUDE = 30;
	protected const float LOGO_TWEEN_IN_BOUNCE_POSITION_INTERVAL = 1.0f;
	protected const float LOGO_TWEEN_IN_BOUNCE_SHAKE_INTERVAL = 0.25f;
	
	// Logo popping/fading out
	protected const float LOGO_TWEEN_OUT_POP_INTERVAL = 2.5f;
	protected const float LOGO_TWEEN_OUT_POP_SCALE = 1.0f;
	protected const float LOGO_TWEEN_OUT_FADE_INTERVAL = 2.0f;
	/// <summary>
	/// Passed as the step count to each sprite's Fade coroutine.
	/// </summary>
	protected const float LOGO_TWEEN_OUT_FADE_STEPS = 50;
	
	/// <summary>
	/// Set through SetGameName; null selects the plain cloud slide and skips the logo and the
	/// loading text.
	/// </summary>
	protected string gameName;
	/// <summary>
	/// Assigned inside the CreateGameLogo callback; stays null if creation throws or gameName is
	/// null.
	/// </summary>
	protected GameObject gameLogo;
	
	protected tk2dTextMesh loadingTextMesh;
	protected string loadingStr;
	/// <summary>
	/// Dot-space pairs; the loading animation shows 0 to 3 of them.
	/// </summary>
	protected string ellipsisStr = " . . .";
	
	public GameObject loadingText;
	public GameObject cloudContainer;
	public GameObject leftCloudLayer1;
	public GameObject leftCloudLayer2;
	public GameObject rightCloudLayer1;
	public GameObject rightCloudLayer2;
	
	/// <summary>
	/// Hides the whole transition at scale zero and makes the loading text transparent until the
	/// show coroutines reveal them.
	/// </summary>
	protected virtual void Awake()
	{
		EventManager.NetworkPaused += OnNetworkPaused;
		// Both network restore and request completion route to the same handler, which re-shows
		// the loading text.
		Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRestored += OnNetworkRequestComplete;
		Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRequestComplete += OnNetworkRequestComplete;
		EventManager.SessionRestart += OnSessionRestart;

		// Initialize the loading text
		transform.localScale = Vector3.zero;
		// Fetched once here and reused by every frame of the dot animation.
		loadingStr = Language.Get("VIEW_LOADER_LOADING");
		
		loadingTextMesh = loadingText.GetComponent<tk2dTextMesh>();
		// Keeps the mesh's RGB and sets alpha to 0, so the text is invisible until
		// coUpdateLoadingText fades it in.
		loadingTextMesh.color = new Color(loadingTextMesh.color.r, loadingTextMesh.color.g, loadingTextMesh.color.b, 0);
		loadingTextMesh.SetText(loadingStr + ellipsisStr);
	}

	private void OnSessionRestart()
	{
		// Ends the transition immediately when the session restarts, passing true.
		EndTransition(true);
	}

	private void OnNetworkRequestComplete() 
	{
		if(loadingTextMesh != null)
			loadingTextMesh.gameObject.SetActive(true);
	}

	private void OnNetworkPaused()
	{
		if(loadingTextMesh != null)
			loadingTextMesh.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fades the text in once, then loops forever cycling the dots. It is started by name, so
	/// PrepareToExit can stop it with StopCoroutine(string).
	/// </summary>
	protected virtual IEnumerator coUpdateLoadingText()
	{
		yield return new WaitForSeconds(LOADING_TEXT_UPDATE_INTERVAL);
		loadingTextMesh.AlphaTo(0);
		yield return StartCoroutine(loadingTextMesh.AlphaTweenToTimeIndependent(1, ConfigManager.Config.MasterAnimationTuner(LOADING_TEXT_FADE_IN_TIME)));
		
		int waitFrames = 0;
		while (true)
		{
			yield return new WaitForSeconds(LOADING_TEXT_UPDATE_INTERVAL);
			// The modulus is 6/2+1 = 4, so waitFrames 0,1,2,3 take 0,2,4,6 characters: "", " .", "
			// . .", " . . ." and then the cycle repeats.
			loadingTextMesh.SetText(loadingStr + ellipsisStr.Substring(0, ((waitFrames % ((ellipsisStr.Length / 2) + 1)) * 2)));
			waitFrames++;
		}
	}
	
	/// <summary>
	/// Forces alpha to 1 first, so the fade-out always starts from fully opaque.
	/// </summary>
	protected virtual IEnumerator coFadeLoadingText()
	{
		loadingTextMesh.AlphaTo(1);
		
		yield return StartCoroutine(loadingTextMesh.AlphaTweenToTimeIndependent(0, ConfigManager.Config.MasterAnimationTuner(LOADING_TEXT_FADE_OUT_TIME)));
	}
	   
	/// <summary>
	/// The delay and the trailing waits use scaled Time.time, while the tweens are time-scale
	/// independent.
	/// </summary>
	IEnumerator coShowClouds()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_clouds_in, 0.5f);
		
		float waitTime = Time.time;
		while (Time.time - waitTime < CLOUD_INTRO_DELAY)
		{
			yield return null;
		}
		 
		// Without a game name, the clouds themselves animate in; with one, the whole transition
		// scales up from zero.
		if (gameName == null)
		{
			// Set clouds offscreen before zooming out
			Vector2 scaledResolution = CameraUtils.GetScaledResolution();
			
			// Keeps each cloud's y and z and only pushes x off screen, left clouds negative and
			// right clouds positive.
			leftCloudLayer1.transform.localPosition = new Vector3(-scaledResolution.x * CLOUD_POSITION_OFFSET_MULTIPLIER, leftCloudLayer1.transform.localPosition.y, leftCloudLayer1.transform.localPosition.z);
			leftCloudLayer2.transform.localPosition = new Vector3(-scaledResolution.x * CLOUD_POSITION_OFFSET_MULTIPLIER, leftCloudLayer2.transform.localPosition.y, leftCloudLayer2.transform.localPosition.z);
			rightCloudLayer1.transform.localPosition = new Vector3(scaledResolution.x * CLOUD_POSITION_OFFSET_MULTIPLIER, rightCloudLayer1.transform.localPosition.y, rightCloudLayer1.transform.localPosition.z);
			rightCloudLayer2.transform.localPosition = new Vector3(scaledResolution.x * CLOUD_POSITION_OFFSET_MULTIPLIER, rightCloudLayer2.transform.localPosition.y, rightCloudLayer2.transform.localPosition.z);
		
			// Restores the scale zeroed in Awake before the slide starts, so the offscreen clouds
			// become visible.
			transform.localScale = Vector3.one;
			
			leftCloudLayer1.transform.localPositionToTimeIndependent(ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER1_TWEEN_IN_POSITION_INTERVAL), new Vector3(0, leftCloudLayer1.transform.localPosition.y, leftCloudLayer1.transform.localPosition.z), false).easeType=GoEaseType.SineOut;
			leftCloudLayer2.transform.localPositionToTimeIndependent(ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER2_TWEEN_IN_POSITION_INTERVAL), new Vector3(0, leftCloudLayer2.transform.localPosition.y, leftCloudLayer2.transform.localPosition.z), false).easeType=GoEaseType.SineOut;
			rightCloudLayer1.transform.localPositionToTimeIndependent(ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER1_TWEEN_IN_POSITION_INTERVAL), new Vector3(0, rightCloudLayer1.transform.localPosition.y, rightCloudLayer1.transform.localPosition.z), false).easeType=GoEaseType.SineOut;
			rightCloudLayer2.transform.localPositionToTimeIndependent(ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER2_TWEEN_IN_POSITION_INTERVAL), new Vector3(0, rightCloudLayer2.transform.localPosition.y, rightCloudLayer2.transform.localPosition.z), false).easeType=GoEaseType.SineOut;
			
			waitTime = Time.time;
			while (Time.time - waitTime < 1.0f)
			{
				yield return null;
			}
		}
		else
		{
			// Grows the transition from the zero scale set in Awake over the tuned
			// CLOUD_INTRO_INTERVAL.
			GoTween tween = transform.scaleToTimeIndependent(ConfigManager.Config.MasterAnimationTuner(CLOUD_INTRO_INTERVAL), Vector3.one, false);
			tween.easeType=GoEaseType.SineIn;
			
			waitTime = Time.time;
			while (Time.time - waitTime < 1.0f)
			{
				yield return null;
			}
		
			// If the tuned scale tween is still running after the one-second wait, this also waits
			// for it to finish.
			yield return StartCoroutine(tween.waitForCompletion());
		}
		
	}

	/// <summary>
	/// Starts every exit tween and returns after one frame, without waiting for the tweens to
	/// finish; completion is signalled through the chain handler instead.
	/// </summary>
	IEnumerator coHideClouds()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.ShiningButterfly, 0.3f);
		yield return null;
		float positionOffsetMult = CLOUD_POSITION_OFFSET_MULTIPLIER;
		Vector2 scaledResolution = CameraUtils.GetScaledResolution();
		
		// Layer 1 always comes in first
		leftCloudLayer1.transform.localPositionToTimeIndependent(ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER1_TWEEN_OUT_POSITION_INTERVAL), new Vector3(-scaledResolution.x * positionOffsetMult, leftCloudLayer1.transform.localPosition.y, leftCloudLayer1.transform.localPosition.z), false).easeType=GoEaseType.Linear;
		rightCloudLayer1.transform.localPositionToTimeIndependent(ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER1_TWEEN_OUT_POSITION_INTERVAL), new Vector3(scaledResolution.x * positionOffsetMult, rightCloudLayer1.transform.localPosition.y, rightCloudLayer1.transform.localPosition.z), false).easeType=GoEaseType.Linear;
		
		// Layer 2 uses a chain so that the scale-up finishes before the slide-out begins.
		GoTweenChain chain = new GoTweenChain(new GoTweenCollectionConfig().setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		chain.autoRemoveOnComplete = true;
		GoTween tween = new GoTween(leftCloudLayer2.transform, ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER2_TWEEN_OUT_SCALE_INTERVAL), new GoTweenConfig().scale(new Vector3(CLOUD_LAYER2_TWEEN_OUT_SCALE, CLOUD_LAYER2_TWEEN_OUT_SCALE, 1.0f)));
		tween.easeType=GoEaseType.Linear;
		chain.append(tween);
		
		// NOTE: don't tween scale during position, it snaps back
		tween = new GoTween(leftCloudLayer2.transform, ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER2_TWEEN_OUT_POSITION_INTERVAL), new GoTweenConfig().localPosition(new Vector3(-scaledResolution.x * positionOffsetMult, leftCloudLayer2.transform.localPosition.y, leftCloudLayer2.transform.localPosition.z)));
		tween.easeType=GoEaseType.SineOut;
		chain.append(tween);
		
		chain.play();
		
		// The chain variable is reused, so after this line it refers only to the right-hand chain.
		chain = new GoTweenChain(new GoTweenCollectionConfig().setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		chain.autoRemoveOnComplete = true;
		tween = new GoTween(rightCloudLayer2.transform, ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER2_TWEEN_OUT_SCALE_INTERVAL), new GoTweenConfig().scale(new Vector3(CLOUD_LAYER2_TWEEN_OUT_SCALE, CLOUD_LAYER2_TWEEN_OUT_SCALE, 1.0f)));
		tween.easeType=GoEaseType.Linear;
		chain.append(tween);
		
		// NOTE: don't tween scale during position, it snaps back
		tween = new GoTween(rightCloudLayer2.transform, ConfigManager.Config.MasterAnimationTuner(CLOUD_LAYER2_TWEEN_OUT_POSITION_INTERVAL), new GoTweenConfig().localPosition(new Vector3(scaledResolution.x * positionOffsetMult, rightCloudLayer2.transform.localPosition.y, rightCloudLayer2.transform.localPosition.z)));
		tween.easeType=GoEaseType.SineOut;
		chain.append(tween);
		chain.play();
		
		
		// Destroy loader GO
		GameObject loaderGO = transform.parent.gameObject;
		// Attached only to the right-hand chain; the left chain has identical durations, so both
		// finish together.
		chain.setOnCompleteHandler((x) => 
		{
			Destroy(loaderGO);

			// Signal that we're done
			EventManager.OnGameTransitionComplete();
		});
	}
	
	/// <summary>
	/// Pops the logo to unit scale while fading its sprites in parallel; the logo is destroyed when
	/// the first sprite's fade ends.
	/// </summary>
	IEnumerator coHideLogo()
	{
		yield return null;
		
		GoTweenFlow flow = new GoTweenFlow(new GoTweenCollectionConfig().setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		flow.autoRemoveOnComplete = true;
		
		// Flow starts at time 0 and runs alongside the sprite fades.
		GoTween tween = new GoTween(gameLogo.transform, ConfigManager.Config.MasterAnimationTuner(LOGO_TWEEN_OUT_POP_INTERVAL), new GoTweenConfig().scale(new Vector3(1.0f, 1.0f, 1.0f)));
		tween.easeType=GoEaseType.Linear;
		flow.insert(0, tween);
		
		flow.play();
		
		// Fade out each sprite in the logo using a coroutine instead of GOKIT.
		// GOKIT's fade doesn't work well when the gameobject is disabled.
		SpriteRenderer[] sprites = gameLogo.GetComponentsInChildren<SpriteRenderer>();
		System.Action fadeCallback = 
			() => 
			{
				DestroyGameLogo();
			};
		foreach (SpriteRenderer sprite in sprites)
		{
			// If the logo has no SpriteRenderer children, no fade runs and DestroyGameLogo is
			// never called.
			StartCoroutine(sprite.Fade(0, ConfigManager.Config.MasterAnimationTuner(LOGO_TWEEN_OUT_FADE_INTERVAL), LOGO_TWEEN_OUT_FADE_STEPS, fadeCallback));
			
			// Only the first one gets the callback; will be called at the end of the fade
			fadeCallback = null;
		}
	}

	/// <summary>
	/// Loads the prefab by the base game name, instantiates it and passes it straight to the
	/// callback.
	/// </summary>
	protected virtual void CreateGameLogo(System.Action<GameObject> callback)
	{
		callback(Instantiate(Resources.Load("Prefabs/Transitions/Game/Logo_" + ConfigManager.Config.GetBaseGameName(gameName)) as GameObject));
	}

	/// <summary>
	/// Empty here; called once, at the end of the first sprite fade in coHideLogo.
	/// </summary>
	protected virtual void DestroyGameLogo()
	{
	}

	/// <summary>
	/// Waits for the clouds to be fully shown before creating the logo, so the logo bounces in over
	/// a finished backdrop.
	/// </summary>
	protected override IEnumerator PrepareToLoad()
	{
		yield return StartCoroutine(coShowClouds());

		if (gameName != null) 
		{
			// Catches exceptions thrown synchronously by CreateGameLogo or its callback, and logs
			// them instead of propagating; the clouds stay shown with no logo.
			try
			{
				CreateGameLogo((GameObject gameLogo) => 
				{
					this.gameLogo = gameLogo;
					// Parenting to the transition lets the logo inherit the transition's scale and
					// be torn down with it.
					this.gameLogo.transform.parent = transform;
					
					this.gameLogo.transform.localPosition = new Vector3(LOGO_TWEEN_IN_START_X, LOGO_TWEEN_IN_START_Y, LOGO_TWEEN_IN_START_Z);
					this.gameLogo.transform.localScale = new Vector3(GetLogoTweenInStartScale(), GetLogoTweenInStartScale(), 1.0f);
					
					// Started by name to pair with the StopCoroutine call in PrepareToExit.
					StartCoroutine("coUpdateLoadingText");
					
					GoTweenEffects.BounceTransformRealTime(this.gameLogo.transform, GetLogoTweenTargetPos(), 
						new Vector3(0, LOGO_TWEEN_IN_BOUNCE_MAGNITUDE, 0), 
						ConfigManager.Config.MasterAnimationTuner(LOGO_TWEEN_IN_BOUNCE_POSITION_INTERVAL), 
						ConfigManager.Config.MasterAnimationTuner(LOGO_TWEEN_IN_BOUNCE_SHAKE_INTERVAL), GoEaseType.QuadIn, GoEaseType.QuadOut, GoEaseType.QuadIn);
					
				});
			}
			catch (System.Exception e)
			{
				// Includes gameName in the message to identify which logo failed.
				PSLog.LogError(this, "Error loading gameName[" + gameName + "]: " + e);
			}
		}
	}

	protected override IEnumerator PrepareToExit()
	{
		// Waits one frame before tearing down.
		yield return null;

		// Safe to call even if the coroutine was never started, as when gameName is null.
		StopCoroutine("coUpdateLoadingText");
		if (gameName != null)
		{
			StartCoroutine(coFadeLoadingText());
		}

		if (gameLogo != null)
		{
			StartCoroutine(coHideLogo());
		}
		
		// Returns almost at once, because coHideClouds only starts its tweens.
		yield return StartCoroutine(coHideClouds());

	}

	/// <summary>
	/// Mirrors the four subscriptions made in Awake before the base ending logic runs.
	/// </summary>
	protected override void OnEnding()
	{
		EventManager.NetworkPaused -= OnNetworkPaused;
		Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRestored -= OnNetworkRequestComplete;
		Singleton<INetworkManager, NetworkManager>.Instance.OnNetworkRequestComplete -= OnNetworkRequestComplete;
		EventManager.SessionRestart -= OnSessionRestart;
		base.OnEnding();
	}

	/// <summary>
	/// Virtual so subclasses can change where the logo lands.
	/// </summary>
	virtual protected Vector3 GetLogoTweenTargetPos()
	{
		return new Vector3(LOGO_TWEEN_IN_TARGET_X, LOGO_TWEEN_IN_TARGET_Y, LOGO_TWEEN_IN_TARGET_Z);
	}

	virtual protected float GetLogoTweenInStartScale()
	{
		return LOGO_TWEEN_IN_START_SCALE;
	}

	/// <summary>
	/// Must be called before PrepareToLoad runs, since both the show path and the logo creation
	/// read gameName.
	/// </summary>
	public void SetGameName(string gameName)
	{
		this.gameName = gameName;
	}
}
