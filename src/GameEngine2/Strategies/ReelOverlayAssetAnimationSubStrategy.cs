/*
 * Plays a named animation group for each reel that the column-lock model reports as overlaid, with
 * separate names for show, resolve and hide. Run records the model and plays the show animation,
 * and Init does the same by delegating to Run. Resolve plays the resolve animation for the given
 * model. Hide plays the hide animation against the model Run last recorded, so before any Run it
 * plays nothing.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class ReelOverlayAssetAnimationSubStrategy : AReelOverlaySubStrategy 
	{
		#region Variables

		protected string showAnimationName = string.Empty;
		protected string resolveAnimationName = string.Empty;
		protected string hideAnimationName = string.Empty;

		#endregion

		public ReelOverlayAssetAnimationSubStrategy ()
		{

		}

		#region GameObject Getters/Setters

		public AnimationControllerStrategy AnimationControllerStrategy
		{ 
			get; 
			set; 			
		}

		#endregion

		#region Animation Variable Getters/Setters

		public string ShowAnimationName
		{ 
			get 
			{ 
				return showAnimationName; 
			} 
			set 
			{ 
				showAnimationName = value; 
			} 
		}

		public string ResolveAnimationName
		{ 
			get 
			{ 
				return resolveAnimationName; 
			} 
			set 
			{ 
				resolveAnimationName = value; 
			} 
		}

		public string HideAnimationName
		{ 
			get 
			{ 
				return hideAnimationName; 
			} 
			set 
			{ 
				hideAnimationName = value; 
			} 
		}

		#endregion
		public override IEnumerator Init (ReelColumnLockModelStrategy model)
		{
			yield return StartCoroutine (Run(model));
		}

		/// <summary>
		/// For reel index 2 the group call receives {AnimationName, "2", "3"}. Reels are played one
		/// after another, each awaited before the next. A missing controller or model ends the
		/// coroutine without playing anything.
		/// </summary>
		protected IEnumerator PlayAnimation (string AnimationName, ReelColumnLockModelStrategy model)
		{
			if (AnimationControllerStrategy == null  || model == null)
			{
				yield break;
			}
			
			List<int> lockedReels = model.GetOverlayReels ();
			
			string[] param = new string[3];
			param [0] = AnimationName;
			
			foreach (int index in lockedReels)
			{
				param[1] = index.ToString ();
				param[2] = (index + 1).ToString ();
				yield return StartCoroutine (AnimationControllerStrategy.PlayGroup (param));
			}
		}
		
		public override IEnumerator Run (ReelColumnLockModelStrategy model)
		{
			PreviousReelLockModel = model;

			yield return StartCoroutine (PlayAnimation (ShowAnimationName, model));
		}

		public override IEnumerator Resolve (ReelColumnLockModelStrategy model)
		{
			yield return StartCoroutine (PlayAnimation (ResolveAnimationName, model));
		}
		
		public override IEnumerator Hide ()
		{
			yield return StartCoroutine (PlayAnimation (HideAnimationName, PreviousReelLockModel));
		}
	}
}
