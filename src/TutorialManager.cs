/*
 * Base class for tutorial controllers: it tracks per-step progress, darkens the screen around a
 * target object until the player taps, and times idle nudges. Step states are read from
 * PlayerPrefs once and then served from an in-memory cache, while writes go to both. Update turns
 * a short press-and-release into the OnTap delegate. That delegate always restarts the nudge timer
 * and, while a shroud is up, also dismisses it. Subview loads and game transitions set
 * actionTaken, which cancels a pending nudge or skips the shroud fade-out, and subclasses pick the
 * tutorial to run in CheckTutorialStates after each subview loads. Initialize must run before step
 * states are read, since it creates the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.Segmentation;

public abstract class TutorialManager : Manager
{    
	/// <summary>
	/// Seconds of idle time coWaitThenNudge waits before calling its callback; every tap restarts
	/// the count.
	/// </summary>
	protected const float WAIT_BEFORE_NUDGE_TIME_OUT = 3.5f;
	/// <summary>
	/// Largest screen distance, in pixels, between press and release that still counts as a tap: a
	/// 150-pixel drag taps, a 250-pixel drag does not.
	/// </summary>
	protected const float MOVE_THRESHOLD = 200;

	protected static TutorialManager instance;
	
	/// <summary>
	/// Maps a step's ToString text to its state integer, filled lazily from PlayerPrefs.
	/// </summary>
	protected Dictionary<string, int> tutorialStepStateCache;

	protected bool tutorialInProgress;
		
	protected bool shroudActive;
	protected GameObject tutorialShroudPrefab;
	protected GameObject tutorialShroudInstance;
	protected GameObject effectInstance;
	/// <summary>
	/// Set when the player navigates away; coWaitThenNudge consumes it and coClearShroud checks it.
	/// </summary>
	protected bool actionTaken;
	protected float timeElapsed = 0f;
	protected Vector3 touchDownPosition;
	
	protected TutorialManager() {}

	protected override void Initialize()
	{
		tutorialStepStateCache = new Dictionary<string, int>();
		
		// The shroud prefab arrives through a callback, so coActivateShrouding depends on it
		// having loaded first.
		AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/tutorial/TutorialShroud", (prefab) =>
		{
			tutorialShroudPrefab = prefab;
		}, false, false, false, true);
		
		OnTap += ResetNudgeWaitPeriod;

		EventManager.SubViewLoaded += this.OnSubViewLoaded;
		EventManager.SubViewLoad += this.OnSubViewLoad;
		EventManager.TransitionToGame += this.OnTransitionToGame;
	}

	protected void SetTutorialStepState(object step, object state)
	{
		// The cast unboxes, so state must be a boxed int or an int-based enum; any other type
		// throws InvalidCastException.
		tutorialStepStateCache[step.ToString()] = (int)state;
		
		// Stored under the same key as the cache, so GetTutorialStepState finds it in later
		// sessions.
		PlayerPrefs.SetInt(step.ToString(), (int)state);
		PlayerPrefs.Save();
	}
	
	protected bool CanShroud
	{
		get
		{
			// Shrouding is allowed only when both starting level values are at most 1.
			if (PlayerProgressManagerBase.GetInstance().startingLevel > 1)
			{
				return false;
			}

			if (PlayerProgressManagerBase.GetInstance().startfbLevel > 1)
			{
				return false;
			}
		
			return true;
		}
	}

	protected System.Collections.IEnumerator coWaitThenNudge(WaitComplete waitCompleteCallback = null)
	{
		// Waits one frame before the countdown begins.
		yield return null;
		
		ResetNudgeWaitPeriod();
		
		while (timeElapsed < WAIT_BEFORE_NUDGE_TIME_OUT)
		{
			if (actionTaken)
			{
				// The flag is cleared here so the next wait starts clean.
				actionTaken = false;
				yield break;
			}

			timeElapsed += Time.deltaTime;
			yield return null;
		}
		
		if (actionTaken)
		{
			yield break;
		}
		
		// The callback runs only if the full wait passed with no navigation; taps merely restart
		// the count.
		if (waitCompleteCallback != null)
		{
			waitCompleteCallback();
		}
	}

	protected void ResetNudgeWaitPeriod()
	{
		timeElapsed = 0.0f;
	}

	protected Tooltip GetTutorialHelpTextWindow(string text)
	{	
		// Each call loads the Tooltip prefab from Resources and makes a new instance at z = -10,
		// which the caller then owns.
		GameObject templateGameObject = (GameObject)Resources.Load("Prefabs/Widgets/Tooltip");
		GameObject newWindowButton = Instantiate(templateGameObject, new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
		Tooltip tw = newWindowButton.GetComponent<Tooltip>();

		return tw;
	}
	
	protected delegate void Tap();
	protected Tap OnTap;

	protected delegate void WaitComplete();

	protected class ShroudData
	{
		public GameObject target;
		public float scale;
		public GameObject effectPrefab;
		public Vector3 effectPosition;
		public Vector3 effectRotation;
		public int effectLayer;
		public float effectScale;
	}

	protected abstract void CheckTutorialStates(SubViewController subView);

	/// <summary>
	/// Kept in a field so ClearShroudCompleteCallback can cancel it while the shroud is still
	/// showing.
	/// </summary>
	protected System.Action shroudingCompleteCallback;

	protected System.Collections.IEnumerator coActivateShrouding(ShroudData shroudData, System.Action callback = null, bool onTopOfDialogs = false)
	{
		shroudingCompleteCallback = callback;
		
		// With a dialog open and onTopOfDialogs false, no shroud appears and the callback runs at
		// once.
		if (!onTopOfDialogs && DialogManager.GetInstance().IsDialogVisible())
		{
			if (shroudingCompleteCallback != null)
			{
				shroudingCompleteCallback();
			}
		
			yield break;
		}
		
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_tutorial_star_flourish, 0.5f);
		
		shroudActive = true;
		
		// Parented to the target's parent and offset 25 units along negative z from the target.
		tutorialShroudInstance = GameObjectUtils.AddAndPosition(tutorialShroudPrefab, shroudData.target.transform.parent.gameObject);
		tutorialShroudInstance.transform.localScale = new Vector3(shroudData.scale, shroudData.scale, shroudData.scale);
		tutorialShroudInstance.transform.position = new Vector3(shroudData.target.transform.position.x,
			shroudData.target.transform.position.y,
			shroudData.target.transform.position.z - 25);
		
		Util.SetLayerRecursively(tutorialShroudInstance, 16);
		
		if (shroudData.effectPrefab != null)
		{
			effectInstance = GameObjectUtils.AddAndPosition(shroudData.effectPrefab, shroudData.target);
			effectInstance.transform.localPosition = shroudData.effectPosition;
			effectInstance.transform.eulerAngles = shroudData.effectRotation;
			// The effect takes its parent's layer, so it renders with the target rather than on
			// the shroud's layer 16.
			CameraUtils.SetLayerRecursively(effectInstance, effectInstance.transform.parent.gameObject.layer);
		}

		// The next tap ends the wait; DeactivateShroud unsubscribes itself, so one tap dismisses
		// only once.
		OnTap += DeactivateShroud;
		
		// Starts fully transparent, then fades to alpha 0.4 over 0.4 seconds before waiting for
		// the tap.
		AlphaShroud(0f);

		yield return StartCoroutine(AlphaShroudTween(0.4f, 0.4f));
		while (shroudActive)
		{
			yield return null;
		}

		// Fades out and destroys the shroud, then runs the callback once and clears it.
		yield return StartCoroutine(coClearShroud());
		
		if (shroudingCompleteCallback != null)
		{
			shroudingCompleteCallback();
			shroudingCompleteCallback = null;
		}
	}

	protected void DeactivateShroud()
	{
		shroudActive = false;
		OnTap -= DeactivateShroud;
	}

	protected void ClearShroudCompleteCallback()
	{
		shroudingCompleteCallback = null;
	}

	protected System.Collections.IEnumerator coClearShroud()
	{
		// After navigation the fade-out and Destroy are skipped.
		if (actionTaken)
		{
			yield break;
		}

		yield return StartCoroutine(AlphaShroudTween(0f, 0.4f));

		Destroy(tutorialShroudInstance);

		if (effectInstance != null)
		{
			Destroy(effectInstance);
			effectInstance = null;
		}
	}

	protected void AlphaShroud(float newAlpha)
	{
		if(tutorialShroudInstance == null)
		{
			return;
		}

		// The shroud prefab must have child objects named "background" and "circle" carrying
		// tk2dBaseSprite components.
		tk2dSpriteUtils.AlphaTo(tutorialShroudInstance.transform.Find("background").GetComponent<tk2dBaseSprite>(), newAlpha);
		tk2dSpriteUtils.AlphaTo(tutorialShroudInstance.transform.Find("circle").GetComponent<tk2dBaseSprite>(), newAlpha);
	}

	protected System.Collections.IEnumerator AlphaShroudTween(float newAlpha, float duration)
	{
		if(tutorialShroudInstance == null)
		{
			yield break;
		}

		// Both tweens run in parallel; waiting duration plus 0.02 seconds lets them both finish.
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(tutorialShroudInstance.transform.Find("background").GetComponent<tk2dBaseSprite>(), newAlpha, duration));
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(tutorialShroudInstance.transform.Find("circle").GetComponent<tk2dBaseSprite>(), newAlpha, duration));
		yield return new WaitForSeconds(duration + 0.02f);
	}
	
	protected void OnSubViewLoad()
	{
		actionTaken = true;
	}
	
	protected void OnSubViewLoaded(SubViewController subView)
	{
		// Clears the navigation flag before the subclass decides what to start for the new
		// subview.
		actionTaken = false;			
		CheckTutorialStates(subView);
	}

	protected void OnTransitionToGame(string gameName, object gameState, ViewTransition.Type transitionType, bool shouldPopCurrentView)
	{
		actionTaken = true;
	}

	public virtual void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			touchDownPosition = Input.mousePosition;
		}
		
		// OnTap fires only when the primary button is released within MOVE_THRESHOLD of where it
		// was pressed.
		if (Input.GetMouseButtonUp(0) && Vector3.Distance(touchDownPosition, Input.mousePosition) < MOVE_THRESHOLD && OnTap != null)
		{
			OnTap();
		}
	}

	public virtual void Reset()
	{
		// Only in-memory state is cleared; PlayerPrefs values remain and are reloaded on the next
		// lookup.
		if (tutorialStepStateCache != null)
		{
			tutorialStepStateCache.Clear();
		}

		tutorialInProgress = false;
		actionTaken = false;

		ResetNudgeWaitPeriod();
	}

	public bool IsTutorialInProgress()
	{
		return tutorialInProgress;
	}
	
	public void SetTutorialInProgress(bool inProgress)
	{
		bool wasInProgress = tutorialInProgress;
		tutorialInProgress = inProgress;

		// The completion event fires only on a true-to-false change; repeated false calls do
		// nothing.
		if (wasInProgress && !inProgress)
		{
			EventManager.OnTutorialComplete();
		}
	}

	public int GetTutorialStepState(object step)
	{
		string steStr = step.ToString();
		
		int state;
		
		if (tutorialStepStateCache.ContainsKey(steStr))
		{
			state = tutorialStepStateCache[steStr];
		}
		else
		{
			// A step never saved reads as 0, and that 0 is cached too.
			state = PlayerPrefs.GetInt(steStr);
			tutorialStepStateCache[steStr] = state;
		}

		return state;
	}
	
	/// <summary>
	/// Sends the step to universal analytics as "st2" with the install date as "v", and to Leanplum
	/// when it is enabled.
	/// </summary>
	public void LogAnalyticsTutorialStep(object step)
	{
		UniversalAnalyticsManager analyticsManager = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
		var tutorialEvent = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Tutorial_Step);
		Dictionary<string,string> paramDict = new Dictionary<string, string>();
		paramDict.Add("st2", step.ToString());
		paramDict.Add("v", AnalyticsConfig.GetInstallDate());
		analyticsManager.LogEventWithParameters(tutorialEvent, paramDict, null);

		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			LeanplumManager leanplumManager = DorveRo.Segmentation.Singleton<LeanplumManager>.Instance;
			var eventId = DorveRo.Segmentation.LeanplumEventId.Tutorial_Step;
			Dictionary <string, object> eventParams= new Dictionary <string, object>() { 
				{"step", step.ToString() },
				{"timeSinceInstall",  AnalyticsConfig.GetInstallDate()}
			};
			leanplumManager.Track(eventId, eventParams);
		}
	}
}
