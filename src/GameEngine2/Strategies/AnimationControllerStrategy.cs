/*
 * Drives one Animator found on AnimationObject or its children, or plays a clip across
 * AnimationObjectList. Play subscribes to the AnimationEvents string event, starts the clip, then
 * waits until HandleStringEventListener sees the completion event; that listener also routes
 * listed cue point names to HandleCuePointStrategies. Init must run first, since Play and Stop use
 * the animator it finds.
 */
using System;
using System.Collections;
using GameEngine2;
using UnityEngine;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
public class AnimationControllerStrategy : AAnimationControllerStrategy
{
	protected Animator animator;
	protected AnimationEvents animationEvents;
	protected List<String> cuePointTriggerNames;
	
	/// <summary>
	/// Last clip name played; Play and PlayGroup keep it when given an empty array, and completion
	/// matching uses it.
	/// </summary>
	protected String animationName = String.Empty;
	protected bool animationComplete = true;
	
	protected String cuePointEventName="_CuePoint";
	/// <summary>
	/// The expected completion event is the clip name plus this suffix, e.g. "Spin" gives
	/// "Spin_AnimationCompleted".
	/// </summary>
	protected String animationCompleteEventName="_AnimationCompleted";

	/// <summary>
	/// Looks on the object first and then its children; returns early when the single object is
	/// missing, and logs an error only when the list is missing as well.
	/// </summary>
	public override IEnumerator Init ()
	{
		if(AnimationObject==null && AnimationObjectList==null)
		{
			PSLog.LogError("[Init]Animation Object has no reference.");
			yield break;
		}
		
		if(AnimationObject==null)
		{
			yield break;
		}
		
		animator = AnimationObject.GetComponent<Animator>();
		if(animator==null)
		{
			animator = AnimationObject.GetComponentInChildren<Animator>();
		}

		animationEvents = AnimationObject.GetComponent<AnimationEvents>();
		if(animationEvents==null)
		{
			animationEvents = AnimationObject.GetComponentInChildren<AnimationEvents>();
		}
	}
		
	/// <summary>
	/// WaitForAnimationComplete waits until the animation complete event has fired.
	/// </summary>
	protected IEnumerator WaitForAnimationComplete()
	{
		// Without AnimationEvents no completion event can arrive, so the wait ends at once.
		if (animationEvents == null)
		{
			yield break;
		}
		animationComplete = false;
		while (!animationComplete)
		{
			// Polls once per frame until HandleStringEventListener sets the flag.
			yield return null;
		}
	}
	
	protected void HandleStringEventListener (String value)
	{
		if (String.Compare(value, animationName + AnimationCompleteEventName)==0)
		{
			animationComplete = true;
			if (animationEvents != null)
			{
				// Each Play subscribes once, so this removes that subscription on completion; cue
				// points arriving afterwards are no longer routed.
				animationEvents.StringEventListener -= HandleStringEventListener;
			}
		}
		
		if ((CuePointTriggerNames != null) && CuePointTriggerNames.Contains(value))
		{
			HandleCuePointStrategies(value);
		}
	}
	public override String CuePointEventName
	{
		get{return cuePointEventName;}
		set {cuePointEventName = value;}
	}

	public override String AnimationCompleteEventName
	{
		get{return animationCompleteEventName;}
		set {animationCompleteEventName = value;}
	}
	
	public override List<string> CuePointTriggerNames
	{
		get{return cuePointTriggerNames;}
		set {cuePointTriggerNames = value;}
	}
		
	public override IEnumerator Play(String[] param)
	{
		if (animator == null)
		{
			PSLog.LogError("[Play] Animator has no reference.");
			yield break;
		}
		
		if (name == null)
		{
			PSLog.LogError("[Play] No Animation name to play specified.");
			yield break;
		}
		
		if (animationEvents != null)
		{
			// Subscribed before the clip starts so events raised by it are not missed.
			animationEvents.StringEventListener += HandleStringEventListener;
		}

		if (param.Length>0)
		{
			animationName = param[0];
		}

		// Turns back on an animator that Stop disabled.
		animator.enabled = true;
		animator.Play(animationName, 0);
		
		yield return StartCoroutine(WaitForAnimationComplete());
	}

	public override IEnumerator PlayGroup (string[] param)
	{
		if (AnimationObjectList == null)
		{
			PSLog.LogError("[Play] AnimationObjectList has no reference.");
			yield break;
		}
		
		if (name == null)
		{
			PSLog.LogError("[Play] No Animation name to play specified.");
			yield break;
		}
		
		if (param.Length>0)
		{
			animationName = param[0];
		}

		// param[1] is the first index and param[2] the exclusive end; e.g. {"Win","2","5"} plays
		// Win on entries 2, 3 and 4. Missing bounds cover the whole list.
		int startRange = 0;
		if (param.Length>1)
		{
			startRange = int.Parse(param[1]);
		}
		
		int endRange = AnimationObjectList.Count;
		if (param.Length>2)
		{
			endRange = int.Parse(param[2]);
		}

		
		
		for(int iter = startRange; iter < endRange; iter++)
		{
			GameObject obj = AnimationObjectList[iter];
			Animator objectAnimator = obj.GetComponent<Animator>();
			// Objects without their own Animator are skipped; children are not searched here.
			if (objectAnimator != null)
			{
				objectAnimator.Play(animationName, 0);
			}
		}
		// Does not wait for completion; the group clips keep running after this single frame.
		yield return null;
		
	}
	
				
	public override IEnumerator Stop()
	{
		if (animator == null)
		{
			PSLog.LogError("[Stop] Animator has no reference.");
			yield break;
		}
		
		animator.enabled = false;
		yield return null;
	}

	/// <summary>
	/// No-op here; subclasses such as AnimateObjectOnCuePointStrategy override it.
	/// </summary>
	public override void HandleCuePointStrategies (string value)
	{
		//do nothing
	}
}
}
