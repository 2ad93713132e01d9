/*
 * Shows and hides one overlay asset per locked reel by toggling single entries of an
 * AGameObjectListStrategy, and plays a sound for each asset shown. Init deactivates every asset.
 * Run records the model, then for each overlay reel maps the reel to a list index, activates that
 * entry and dispatches the sound at the same index; Resolve repeats Run. Hide deactivates the
 * entries for the model Run last recorded, so it does nothing before the first Run.
 */
using System.Collections.Generic;
using System.Collections;
using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class ReelOverlayAssetToggleSubStrategy : AReelOverlaySubStrategy 
	{
		protected List<string> soundEventNameList;
		/// <summary>
		/// Only "ReelMultiplier" changes how reels map to asset indexes; the default and any other
		/// value use the reel index directly.
		/// </summary>
		protected string assetEvaluationType = "ReelOverlay";

		public ReelOverlayAssetToggleSubStrategy ()
		{
		}
		
		public override IEnumerator Init (ReelColumnLockModelStrategy model)
		{
			yield return StartCoroutine(ToggleGameObjectAssetState (OverlayAssets, false));
		}
		
		/// <summary>
		/// Builds {"true" or "false", index, index} so SetActive acts on exactly one entry. The
		/// lowercase conversion matters because SetActive treats only the exact text "true" as
		/// active.
		/// </summary>
		protected IEnumerator ToggleGameObjectListAssetAtIndex (AGameObjectListStrategy gameObjectList, int index, bool active)
		{
			if (gameObjectList == null)
			{
				yield break;
			}
			
			string[] arg = new string[3];
			arg [0] = active.ToString().ToLower();
			arg [1] = arg [2] = index.ToString ();
			yield return StartCoroutine (gameObjectList.SetActive (arg));
		}
		
		/// <summary>
		/// Unlike the indexed toggle, this sets every object in the list directly, bypassing
		/// SetActive's range handling.
		/// </summary>
		protected IEnumerator ToggleGameObjectAssetState (AGameObjectListStrategy gameObjectList, bool active)
		{
			if (gameObjectList == null)
			{
				yield break;
			}
			
			foreach (UnityEngine.GameObject obj in gameObjectList.GameObjects)
			{
				obj.SetActive (active);
			}

			yield return null;
		}

		/// <summary>
		/// With ReelMultiplier, the model's GetOverlayReelIndexMultiplier(reelIndex, 0) picks the
		/// entry; otherwise reel 3 uses entry 3.
		/// </summary>
		protected int GetGameObjectIndex(ReelColumnLockModelStrategy model, int reelIndex)
		{
			int index = reelIndex;
			if (AssetEvaluationType.CompareTo("ReelMultiplier") == 0)
			{
				index = model.GetOverlayReelIndexMultiplier(reelIndex, 0);
			}
			return index;
		}

		/// <summary>
		/// Sound names use the same index as the asset. An index past the end of the list, or no
		/// list at all, plays no sound.
		/// </summary>
		protected void TriggerSoundNameWithIndex(int index)
		{
			if (SoundEventNameList == null || SoundEventNameList.Count <= index)
			{
				return;
			}
			
			SoundEventData eventData = new SoundEventData();
			eventData.SoundName = SoundEventNameList[index];
			eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;

			GE2GameManager.GetInstance ().Events.DispatchEvent (CoreEvents.SOUND_EVENT,eventData);
		}

		#region Variable Getters/Setters
		public string AssetEvaluationType
		{ 
			get 
			{ 
				return assetEvaluationType; 
			} 
			set 
			{ 
				assetEvaluationType = value; 
			} 
		}

		public List<string> SoundEventNameList
		{ 
			get 
			{ 
				return soundEventNameList; 
			} 
			set 
			{ 
				soundEventNameList = value; 
			} 
		}
		#endregion

		#region     GameObject Getters/Setters

		public AGameObjectListStrategy OverlayAssets
		{ 
			get; 
			set; 			
		}
		#endregion

		public override IEnumerator Run (ReelColumnLockModelStrategy model)
		{
			if (model == null)
			{
				yield break;
			}
			PreviousReelLockModel = model;
			List<int> reelIndiciesWithOverlay = model.GetOverlayReels ();
			foreach(int index in reelIndiciesWithOverlay)
			{
				int gameObjectIndex = GetGameObjectIndex(model,index);
				yield return StartCoroutine(ToggleGameObjectListAssetAtIndex (OverlayAssets, gameObjectIndex, true));
				TriggerSoundNameWithIndex(gameObjectIndex);
			}
		}
		public override IEnumerator Resolve (ReelColumnLockModelStrategy model)
		{
			yield return StartCoroutine (Run (model));
		}

		public override IEnumerator Hide ()
		{	
			if (PreviousReelLockModel == null)
			{
				yield break;
			}

			List<int> reelIndiciesWithOverlay = PreviousReelLockModel.GetOverlayReels ();
			foreach (int index in reelIndiciesWithOverlay)
			{
				int gameObjectIndex = GetGameObjectIndex(PreviousReelLockModel,index);
				yield return StartCoroutine (ToggleGameObjectListAssetAtIndex (OverlayAssets, gameObjectIndex, false));
			}
		}
	}
}
