/*
 * Base for strategies that drive one UI GameObject, with optional message bars and select and
 * error sound names, and an Init coroutine that subclasses implement to wire the element up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public abstract class AUIElementStrategy : AViewStrategy
	{
		public abstract UnityEngine.GameObject UIElement { get; set; }
		public virtual List<AMessageBarStrategy> MessageBarStrategies {get;set;}
		public virtual string ButtonSelectSoundName {get;set;}
		public virtual string ButtonSelectionErrorSoundName {get;set;}
		
		public abstract IEnumerator Init();
		
	}
}
