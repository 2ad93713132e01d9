/*
 * Abstract contract for animation controllers: coroutine Init, Play, PlayGroup and Stop, plus
 * target objects, event-name settings and the cue point names an implementation listens for.
 */
using System;
using GameEngine2;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

	
namespace GameEngine2.Strategies
{
public abstract class AAnimationControllerStrategy : AViewStrategy
{
	
	public abstract IEnumerator Init();
	
	public abstract IEnumerator  Play(String[] name);
	
	public abstract IEnumerator  PlayGroup(String[] name);
			
	public abstract IEnumerator  Stop();
			
	public virtual GameObject AnimationObject { get; set; }

	public virtual List<GameObject> AnimationObjectList { get; set; }

	public virtual String AnimationCompleteEventName { get; set; }

	public virtual String CuePointEventName { get; set; }

	public virtual List<string> CuePointTriggerNames { get; set; }

	/// <summary>
	/// Receives each event string an implementation matches against CuePointTriggerNames.
	/// </summary>
	public abstract void HandleCuePointStrategies(string value);
}
}
