using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Plays clips on tagged objects named by cue points of the form [tag]_[clip].
	/// </summary>
	public class AnimateObjectOnCuePointStrategy : AnimationControllerStrategy
	{
		protected AGameObjectListStrategy gameObjectsList;
		protected Dictionary<GameObject, Animator> animators;
		
		protected AAnimationCuePointCondition cuePointsCondition;
		
		protected String idleAnimationName = "Idle";

		#region GETSET
		public AGameObjectListStrategy GameObjectsList
		{
			get
			{
				return gameObjectsList;	
			}
			set
			{
				gameObjectsList = value;	
			}
		}
		
		public AAnimationCuePointCondition CuePointsCondition
		{
			get
			{
				return cuePointsCondition;	
			}
			set
			{
				cuePointsCondition = value;	
			}
		}
		
		public String IdleAnimationName
		{
			get
			{
				return idleAnimationName;	
			}
			set
			{
				idleAnimationName = value;	
			}
		}
		#endregion

		public override IEnumerator Init ()
		{
			// Built before base init; each list object must be unique, since Add throws on a
			// duplicate key.
			animators = new Dictionary<GameObject, Animator>();
			
			//setup dictionary
			gameObjectsList.GameObjects.ForEach(delegate(GameObject g) {
				animators.Add(g, g.GetComponent<Animator>());
			});
			
			yield return StartCoroutine(base.Init());
		}

		public void Reset()
		{			
			foreach (KeyValuePair<GameObject, Animator> animator in animators)
			{
				// Objects without an Animator hold a null value here, which this loop
				// skips.
				if (animator.Value != null)
				{
					animator.Value.Play(IdleAnimationName);
				}
			}
		}
		
		/// <summary>
		/// HandleCuePoint will look for key words in the string to determine which animation 
		/// associated and which object(s) to play that animation on. The strings key format
		/// is [objectName]_[animationName].
		/// </summary>
		/// <param name='value'>
		/// String containing the cue point name
		/// </param>
		public override void HandleCuePointStrategies (string value)
		{		
			if (cuePointsCondition != null && !cuePointsCondition.ShouldHandleCuePoint(value))
			{
				return;
			}
			
			//split on underscores to get pairs
			String[] subs = value.Split('_');
			// Only the first two parts are used, e.g. "Reel2_Lock" plays "Lock" on the object
			// tagged "Reel2".
			if (subs.Length < 2)
			{
				PSLog.LogError("Not enought parameters in cue point for object state");
				return;
			}
			
			//find the object name 
			GameObject go = gameObjectsList.GameObjects.Find(delegate(GameObject g)
			{
            // Every object in the list needs a TagComponent for this lookup.
            return g.GetComponent<TagComponent>().Tag == subs[0];
			});
			
			if (go != null && animators[go] != null)
			{
				animators[go].Play(subs[1]);
			}else{
				PSLog.LogError("No object or animator found for string ["+subs[0]+"]");
			}
		}

	}
}
