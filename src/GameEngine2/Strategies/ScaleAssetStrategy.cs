/*
 * Scales a list of GameObjects on X and Y, either at once or through a GoKit tween. Set snaps
 * every asset to one uniform scale taken from the first parameter, defaulting to 1. Do reads the
 * tween time, target scale, optional start scale and ease name, starts one tween per asset, then
 * waits the tween time once. ScaleAssets must be assigned before either coroutine runs, since both
 * iterate it directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal abstract class AScaleAssetStrategy: AViewStrategy
	{
		public abstract List<GameObject> ScaleAssets
		{
			get; 
			set;
		}
		
		public abstract IEnumerator Set(string[] stringParams);
		public abstract IEnumerator Do(string[] stringParams);
		
		protected AScaleAssetStrategy()
		{
		}
	}
	
	internal class ScaleAssetStrategy : AScaleAssetStrategy
	{
		protected List<GameObject> scaleAssets;
		
		public ScaleAssetStrategy()
		{
		}
		
		public override List<GameObject> ScaleAssets
		{
			get
			{
				return scaleAssets;
			}
			
			set
			{
				scaleAssets = value;
			}
		}

		public override IEnumerator Set( string[] stringParams )
		{
			float ScaleTo = 1.0f;
			if(stringParams.Length > 0)
			{
				ScaleTo = float.Parse(stringParams[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			foreach(var gba in ScaleAssets)
			{
				// Z scale stays 1 so only the X and Y axes change.
				gba.transform.localScale = new Vector3(ScaleTo,ScaleTo,1.0f);
			}
			
			yield return null;
		}

		public override IEnumerator Do( string[] stringParams )
		{
			float TweenTime = 0.0f;
			float scaleTo = 1.0f;
			float scaleFrom = -1.0f;
			string easingType = "BackOut";
			
			// Parameters by position are tween time, target scale, start scale and ease name, and
			// missing trailing entries keep their defaults: an empty array gives a zero-second
			// BackOut tween to scale 1.
			if(stringParams.Length > 0)
			{
				TweenTime = float.Parse(stringParams[0], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if(stringParams.Length > 1)
			{
				scaleTo = float.Parse(stringParams[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if(stringParams.Length > 2)
			{
				scaleFrom = float.Parse(stringParams[2], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if(stringParams.Length > 3)
			{
				easingType = stringParams[3];
			}
			
			foreach(var gba in ScaleAssets)
			{
				// A negative from-scale, the default -1, tweens from the current scale.
				if(scaleFrom >= 0.0f)
				{
					gba.transform.localScale = new Vector3(scaleFrom, scaleFrom, 1.0f);
				}

				GoTween goAnim = gba.transform.scaleTo(TweenTime, scaleTo);
				
				try
				{
					goAnim.easeType = (GoEaseType)Enum.Parse(typeof(GoEaseType),easingType);
				}
				catch(ArgumentException)
				{
					// Enum.Parse is case-sensitive here, so a name such as "backout" fails, is
					// logged, and the tween still plays.
					PSLog.Log("ScaleAssetStrategy - EaseType: ["+easingType+"] Not Defined in GoEaseType");
				}
				
				goAnim.play();
			}
			// One wait covers every asset because all tweens start in the same frame and share
			// TweenTime.
			yield return new WaitForSeconds(TweenTime);
		}
	}
}
