/*
 * Places a list of GameObjects at one of a list of location GameObjects, either at once or with a
 * tween, and both lists must be assigned through the properties before use. Set copies a chosen
 * location's position straight onto each asset. Do can first snap each asset to a start location,
 * then tweens it to the target over a parsed time with a named easing and plays it. The coroutine
 * then waits out that time, so a caller that yields on Do resumes after the tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal abstract class AMoveAssetStrategy: AViewStrategy
	{
		public abstract List<GameObject> MoveAssets
		{
			get; 
			set;
		}

		public abstract List<GameObject> MoveToLocations
		{
			get; 
			set;
		}
		
		public abstract IEnumerator Set(string[] stringParams);
		public abstract IEnumerator Do(string[] stringParams);
		
		protected AMoveAssetStrategy()
		{
		}
	}
	
	internal class MoveAssetStrategy : AMoveAssetStrategy
	{
		protected List<GameObject> moveAssets;
		protected List<GameObject> moveToLocations;
		
		public MoveAssetStrategy()
		{
		}
		
		public override List<GameObject> MoveAssets
		{
			get
			{
				return moveAssets;
			}
			
			set
			{
				moveAssets = value;
			}
		}
		
		public override List<GameObject> MoveToLocations
		{
			get
			{
				return moveToLocations;
			}
			
			set
			{
				moveToLocations = value;
			}
		}

		public override IEnumerator Set( string[] stringParams )
		{
			// The index defaults to 1 when no parameter is given, and assets stay where they are
			// when the list has no entry at that index, e.g. index 3 with three locations.
			int MoveToIndex = 1;
			if(stringParams.Length > 0)
			{
				MoveToIndex = Int32.Parse(stringParams[0]);
			}
			
			foreach(var moveAsset in MoveAssets)
			{
				if(moveToLocations.Count > MoveToIndex)
				{
					moveAsset.transform.position = moveToLocations[MoveToIndex].transform.position;
				}
			}
			
			yield return null;
		}

		public override IEnumerator Do( string[] stringParams )
		{
			float TweenTime = 0.0f;
			int MoveToIndex = 1;
			int MoveFromIndex = -1;
			// Do reads its parameters in the order time, target index, start index, easing name;
			// e.g. ["0.5","2","0"] snaps each asset to location 0 and tweens it to location 2 over
			// 0.5 seconds with BackOut.
			string easingType 	= "BackOut";
			
			if(stringParams.Length > 0)
			{
				TweenTime = float.Parse(stringParams[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if(stringParams.Length > 1)
			{
				MoveToIndex = Int32.Parse(stringParams[1]);
			}
			
			if(stringParams.Length > 2)
			{
				MoveFromIndex = Int32.Parse(stringParams[2]);
			}
			
			if(stringParams.Length > 3)
			{
				easingType = stringParams[3];
			}
			
			foreach(var moveAsset in MoveAssets)
			{
				if(MoveFromIndex >= 0 && moveToLocations.Count > MoveFromIndex )
				{
					moveAsset.transform.position = moveToLocations[MoveFromIndex].transform.position;
				}

				GoTween goAnim = moveAsset.transform.positionTo(TweenTime, moveToLocations[MoveToIndex].transform.position);
				
				try
				{
					// An easing name that is not in GoEaseType is logged, and the tween keeps
					// whatever easing it already had.
					goAnim.easeType = (GoEaseType)Enum.Parse(typeof(GoEaseType),easingType);
				}
				catch(ArgumentException)
				{
					PSLog.Log("ScaleAssetStrategy - EaseType: ["+easingType+"] Not Defined in GoEaseType");
				}

				goAnim.play();          
			}
			yield return new WaitForSeconds(TweenTime);
		}
	}
}
