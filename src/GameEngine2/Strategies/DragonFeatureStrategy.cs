/*
 * Runs a dragon wild feature on slot reels when the first reveal outcome in the model carries a
 * "Dragon" or "DragonDelay" aux tag. A play coroutine picks the next dragon container, dims the
 * music and plays an intro. It then shows the dragon with wild markers at the outcome's reel/row
 * cells and lights the matching cells on a shared overlay. For "Dragon", per-reel flags are armed
 * so the REEL_STOPPED handler swaps each stopped reel's cells to STAR symbols; for "DragonDelay",
 * the swap happens at once. The wild helpers act on whichever container is held in the
 * dragonWildsObject and dragonObject fields.
 */
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using GameEngine2;
using GameEngine2.ModelStrategies;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
	internal class DragonFeatureStrategy : AViewStrategy
	{
		/// <summary>
		/// Sub-objects of the container in use; the wild helpers read these fields instead of
		/// taking parameters, Init nulls them after its loop and each play coroutine reassigns
		/// them.
		/// </summary>
		private GameObject dragonWildsObject = null;
		private GameObject dragonObject = null;
		/// <summary>
		/// Advanced before use and wrapped at the container count, so with three containers
		/// successive plays use containers 1, 2, 0, 1 and so on.
		/// </summary>
		private int currentDragonIndex = 0;
		/// <summary>
		/// Only element 0 is ever written, and with 0, so every entry is 0 and Contains is true
		/// exactly when the random index is 0.
		/// </summary>
		private int[] rightEnteringDragons = new int[16];
		/// <summary>
		/// One flag per reel, set true after a spinning-reel dragon play and read by reel index in
		/// Handle_REEL_STOPPED; a reel index of five or more falls outside the array.
		/// </summary>
		private bool[] OverlayWildsOverSpinningReelActive = new bool[5];
		/// <summary>
		/// Volume the music is faded to while a dragon plays; the volume read beforehand is
		/// restored afterwards.
		/// </summary>
		protected float minimumMusicVolume = 0.1f;
		
		public DragonFeatureStrategy() {}

		// Use this for initialization
		public void Init()
		{
			rightEnteringDragons[0] = 0;

			// With no containers Init stops here, before the overlay reset and before REEL_STOPPED
			// is registered, so the reel-stop swap never runs.
			if(DragonContainers.Count == 0)
			{
				PSLog.LogError("[Init] DragonContainers doesn't contain any dragon container objects.");
				return;
			}
			
			// DeactivateAllWildsOnDragon works on the dragonWildsObject field, so each container's
			// wild object is stored there first; DragonContainers and ReelSet must already be set,
			// and each container needs direct children named DragonWilds and Dragon.
			foreach (GameObject dragonContainer in DragonContainers)
			{
				dragonWildsObject = GetDragonContainerSubObject(dragonContainer, "DragonWilds");
				DeactivateAllWildsOnDragon();
				dragonWildsObject.SetActive(false);
				
				dragonObject = GetDragonContainerSubObject(dragonContainer, "Dragon");
				dragonObject.SetActive(false);
			}
			
			if(DragonIntroObject != null)
			{
				DragonIntroObject.SetActive(false);
			}
			DeativateAllWildsOnOverlay();
			
			// Reads the reel count from ReelSet without a null check, so ReelSet must be assigned
			// before Init.
			SetOverlayWildsOverSpinningReelActive(false);
			
			dragonWildsObject = null;
			dragonObject = null;
			
			// Registered last, so stopped-reel events reach Handle_REEL_STOPPED only after the
			// overlay flags have been cleared.
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.REEL_STOPPED, Handle_REEL_STOPPED);
		}

		public AReelSetStrategy ReelSet
		{
			get;
			set;
		}

		public GameObject DragonIntroObject
		{
			get;
			set;
		}

		public List<GameObject> DragonContainers
		{
			get;
			set;
		}

		public float MinimumMusicVolume
		{
			get
			{
				return this.minimumMusicVolume;
			}
			set
			{
				this.minimumMusicVolume = value;
			}
		}

		public GameObject OverlayObject
		{
			get;
			set;
		}

		public IEnumerator PlayDragonAnimOverSpinningReels()
		{
			RevealOutcome revealOutcome = GetRevealOutcome();
			// Only the first reveal outcome is checked, and its first aux entry must be exactly
			// "Dragon".
			if (revealOutcome == null || revealOutcome.Aux.Length == 0 || revealOutcome.Aux[0] != "Dragon")
			{
				yield break;
			}
			this.currentDragonIndex++;
			if (this.currentDragonIndex >= this.DragonContainers.Count)
			{
				this.currentDragonIndex = 0;
			}
			// Int Random.Range excludes its maximum, so the value lies in 0 to currentDragonIndex
			// minus 1, and is 0 when currentDragonIndex is 0 or 1.
			int randomIndex = UnityEngine.Random.Range(0, this.currentDragonIndex);
			// After the wrap above, this holds only when DragonContainers is empty.
			if (this.DragonContainers.Count < this.currentDragonIndex + 1)
			{
				PSLog.LogError("[PlayDragonAnimOverSpinningReels] DragonContainers doesn't contain dragon container" + this.currentDragonIndex);
				yield break;
			}
			this.dragonWildsObject = GetDragonContainerSubObject(this.DragonContainers[this.currentDragonIndex], "DragonWilds");
			this.dragonObject = GetDragonContainerSubObject(this.DragonContainers[this.currentDragonIndex], "Dragon");
			this.dragonObject.SetActive(false);
			this.dragonWildsObject.SetActive(false);
			// One-second lead-in that the stopped-reel variant does not have.
			yield return new WaitForSeconds(1f);
			// Read before fading so it can be restored at the end; 0 is used when the model holds
			// no MusicVolume element.
			float savedMusicVolume = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<float>("MusicVolume", 0f);
			this.FadeMusic(this.MinimumMusicVolume);
			yield return base.StartCoroutine(this.PlayDragonIntroEffect());
			// Example: randomIndex 0 gives DragonRightToLeft, while randomIndex 2 gives
			// DragonLeftToRight.
			string soundName = this.rightEnteringDragons.Contains(randomIndex) ? "DragonRightToLeft" : "DragonLeftToRight";
			SoundEventData eventData = new SoundEventData();
			eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			eventData.SoundName = soundName;
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, eventData);
			this.dragonObject.SetActive(true);
			this.dragonWildsObject.SetActive(true);
			// Clears wilds left on this container from an earlier play before enabling only this
			// outcome's cells.
			this.DeactivateAllWildsOnDragon();
			this.ActivateWildsOnDragon(revealOutcome);
			yield return new WaitForSeconds(2.5f);
			// These overlay cells stay lit after the coroutine ends; SetWildsOnReel hides each one
			// as its reel stops.
			this.ActivateWildsOnOverlay(revealOutcome);
			yield return new WaitForSeconds(2.5f);
			this.DeactivateAllWildsOnDragon();
			this.FadeMusic(savedMusicVolume);
			this.dragonObject.SetActive(false);
			this.dragonWildsObject.SetActive(false);
			// Arms every reel so that Handle_REEL_STOPPED swaps that reel's outcome cells to STAR
			// symbols when it stops.
			this.SetOverlayWildsOverSpinningReelActive(true);
			yield break;
		}

		public IEnumerator PlayDragonAnimOverStoppedReels()
		{
			RevealOutcome revealOutcome = GetRevealOutcome();
			// Same steps as the spinning-reel play but triggered by "DragonDelay", with no lead-in
			// pause, and ending with a direct symbol swap instead of arming reel-stop flags.
			if (revealOutcome == null || revealOutcome.Aux.Length == 0 || revealOutcome.Aux[0] != "DragonDelay")
			{
				yield break;
			}
			this.currentDragonIndex++;
			if (this.currentDragonIndex >= this.DragonContainers.Count)
			{
				this.currentDragonIndex = 0;
			}
			int randomIndex = UnityEngine.Random.Range(0, this.currentDragonIndex);
			if (this.DragonContainers.Count < this.currentDragonIndex + 1)
			{
				PSLog.LogError("[PlayDragonAnimOverSpinningReels] DragonContainers doesn't contain dragon container" + this.currentDragonIndex);
				yield break;
			}
			this.dragonWildsObject = GetDragonContainerSubObject(this.DragonContainers[this.currentDragonIndex], "DragonWilds");
			this.dragonObject = GetDragonContainerSubObject(this.DragonContainers[this.currentDragonIndex], "Dragon");
			this.dragonObject.SetActive(false);
			this.dragonWildsObject.SetActive(false);
			float savedMusicVolume = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<float>("MusicVolume", 0f);
			this.FadeMusic(this.MinimumMusicVolume);
			yield return base.StartCoroutine(this.PlayDragonIntroEffect());
			string soundName = this.rightEnteringDragons.Contains(randomIndex) ? "DragonRightToLeft" : "DragonLeftToRight";
			SoundEventData eventData = new SoundEventData();
			eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			eventData.SoundName = soundName;
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, eventData);
			this.dragonObject.SetActive(true);
			this.dragonWildsObject.SetActive(true);
			this.DeactivateAllWildsOnDragon();
			this.ActivateWildsOnDragon(revealOutcome);
			yield return new WaitForSeconds(2.5f);
			this.ActivateWildsOnOverlay(revealOutcome);
			yield return new WaitForSeconds(2.5f);
			this.DeactivateAllWildsOnDragon();
			this.FadeMusic(savedMusicVolume);
			this.dragonObject.SetActive(false);
			this.dragonWildsObject.SetActive(false);
			// Overlay is cleared here because the reel symbols themselves are replaced below.
			this.DeativateAllWildsOnOverlay();
			if (this.ReelSet == null)
			{
				yield break;
			}
			int reelIndex = 0;
			// Outer index is the reel, inner values are rows: for example [[], [0, 2]] turns reel
			// 1 rows 0 and 2 into STAR, or into STARandBALL where the symbol shown was BALL.
			int[][] reelIndicesForOverlay = revealOutcome.PerReelRowIndicesForOverlay;
			if (revealOutcome.PerReelRowIndicesForOverlay != null)
			{
				reelIndex = 0;
				while (reelIndex < reelIndicesForOverlay.Length)
				{
					ASlotReelStrategy slotReel = this.ReelSet.SlotReelStrategies[reelIndex];
					if (reelIndicesForOverlay[reelIndex].Length != 0)
					{
						int[] rowIndices = reelIndicesForOverlay[reelIndex];
						for (int j = 0; j < rowIndices.Length; j++)
						{
							int rowIndex = rowIndices[j];
							ASlotSymbolStrategy slotSymbol = slotReel.GetSlotSymbol(rowIndex);
							if (slotSymbol.CurrentSymbolName == "BALL")
							{
								slotSymbol.DisplaySymbol("STARandBALL", reelIndex, rowIndex, true);
							}
							else
							{
								slotSymbol.DisplaySymbol("STAR", reelIndex, rowIndex, true);
							}
						}
					}
					reelIndex++;
				}
			}
			yield break;
		}

		public void OnDestroy()
		{
			// Unregisters every handler of this object, REEL_STOPPED included, except while
			// GE2GameManager reports that the application is quitting.
			if (!GE2GameManager.isApplicationQuitting)
			{
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}
		
		/// <summary>
		/// Transform.Find with a plain name searches direct children only; on a miss it logs and
		/// returns null, which callers pass straight to SetActive.
		/// </summary>
		private GameObject GetDragonContainerSubObject(GameObject dragonContainer, string objectName)
		{
			Transform subObjectTransform = null;
			GameObject subObject = null;
			subObjectTransform = dragonContainer.transform.Find(objectName);
			
			if(subObjectTransform != null)
			{
				subObject = subObjectTransform.gameObject;
			}
			else
			{
				PSLog.LogError("[GetDragonContainerSubObject] " + objectName + " doesn't exist.");
			}
			
			return subObject;
		}
		
		private GameObject GetDragonWildsObject(GameObject dragonContainer)
		{
			Transform dragonWildsTransform = null;
			GameObject dragonWilds = null;
			dragonWildsTransform = dragonContainer.transform.Find("DragonWilds");
			
			if(dragonWildsTransform != null)
			{
				dragonWilds = dragonWildsTransform.gameObject;
			}
			else
			{
				PSLog.LogError("[GetDragonWildsObject] dragonWildsTransform doesn't exist.");
			}
			
			if(dragonWilds == null)
			{
				PSLog.LogError("[GetDragonWildsObject] dragonWildsObject doesn't exist.");
			}
			
			return dragonWilds;
		}
		
		/// <summary>
		/// Sets one flag per reel in ReelSet, which must be assigned and hold at most five reels,
		/// the flag array's size.
		/// </summary>
		private void SetOverlayWildsOverSpinningReelActive(bool value)
		{
			int index = 0;
			int reelCount = ReelSet.SlotReelStrategies.Count();
			
			for (index = 0; index < reelCount; index++)
			{
				OverlayWildsOverSpinningReelActive[index] = value;
			}
		}
		
		/// <summary>
		/// Returns the first element of PossibleWildFeature, or null when the model is missing or
		/// the array is null or empty.
		/// </summary>
		private RevealOutcome GetRevealOutcome()
		{
			GameModel gameModel = GE2GameManager.GetInstance().GameModel;
			RevealOutcomesModelStrategy revealOutcomeModel = gameModel.ComponentModel.getModel<RevealOutcomesModelStrategy>(string.Empty, string.Empty, true);
			
			if(revealOutcomeModel != null && revealOutcomeModel.PossibleWildFeature != null)
			{
				RevealOutcome revealOutcome;
				RevealOutcome[] wildOutcomes = revealOutcomeModel.PossibleWildFeature;
				foreach(RevealOutcome wildOutcome in wildOutcomes)
				{
					revealOutcome = wildOutcome;
					return revealOutcome;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Shows the intro object for 1.5 seconds with the DragonIntro sound; without an intro
		/// object it ends at once, so callers go straight on.
		/// </summary>
		private IEnumerator PlayDragonIntroEffect()
		{
			if(DragonIntroObject != null)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName = "DragonIntro";
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, eventData);
				
				DragonIntroObject.SetActive(true);
				yield return new WaitForSeconds(1.5f);
				DragonIntroObject.SetActive(false);
			
				yield break;
			}
		}
		
		/// <summary>
		/// Searches only the children of the first child of dragonWildsObject, which must have at
		/// least one child; a match needs a TagComponent tagged exactly like "c2r1dragon" for reel
		/// 2, row 1.
		/// </summary>
		private GameObject GetDragonWild(int reelIndex, int rowIndex)
		{
			if(dragonWildsObject == null)
			{
				return null;
			}
			
			Transform dragonWildsTransform = null;
			// get first child
			foreach(Transform dragonWild in dragonWildsObject.transform)
			{
				dragonWildsTransform = dragonWild;
				break;
			}
			
			foreach(Transform dragonWild in dragonWildsTransform)
			{
				GameObject dragonWildObject = dragonWild.gameObject;
				
				TagComponent dragonWildTagComponent = (TagComponent)dragonWildObject.GetComponent("TagComponent");
				
				if(dragonWildTagComponent != null)
				{
					string tag = dragonWildTagComponent.Tag;
					string dragonWildTag = "c" + reelIndex + "r" + rowIndex + "dragon";
					
					if(tag == dragonWildTag)
					{
						return dragonWildObject;
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Same search as GetDragonWild but for the suffix "dragonFX", e.g. "c2r1dragonFX"; exact
		/// comparison keeps wild and effect tags apart.
		/// </summary>
		private GameObject GetDragonWildEffect(int reelIndex, int rowIndex)
		{
			if(dragonWildsObject == null)
			{
				return null;
			}
			
			Transform dragonWildsTransform = null;
			// get first child
			foreach(Transform dragonWild in dragonWildsObject.transform)
			{
				dragonWildsTransform = dragonWild;
				break;
			}
			
			foreach(Transform dragonWild in dragonWildsTransform)
			{
				GameObject dragonWildEffectObject = dragonWild.gameObject;
				
				TagComponent dragonWildEffectTagComponent = (TagComponent)dragonWildEffectObject.GetComponent("TagComponent");
				
				if(dragonWildEffectTagComponent != null)
				{
					string tag = dragonWildEffectTagComponent.Tag;
					string dragonWildEffectTag = "c" + reelIndex + "r" + rowIndex + "dragonFX";
					
					if(tag == dragonWildEffectTag)
					{
						return dragonWildEffectObject;
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Turns off the wild and its effect for every reel and every outcome row of the container
		/// held in dragonWildsObject.
		/// </summary>
		private void DeactivateAllWildsOnDragon()
		{
			if(dragonWildsObject == null || ReelSet == null)
			{
				return;
			}
			
			int index = 0;
			int visibleSymbolCount = 0;
			int reelCount = ReelSet.SlotReelStrategies.Count();
			
			for (index = 0; index < reelCount; index++)
			{
				ASlotReelStrategy reel = ReelSet.SlotReelStrategies[index];
				visibleSymbolCount = reel.OutcomeSymbolsCount;
				
				for (int j = 0; j < visibleSymbolCount; j++)
				{
					DragonWildSetActive(index, j, false);
				}
			}
		}
		
		/// <summary>
		/// Wild and effect are looked up separately and a missing one is skipped, so a cell may
		/// have either without the other.
		/// </summary>
		private void DragonWildSetActive(int reelIndex, int rowIndex, bool value)
		{
			GameObject dragonWild = GetDragonWild(reelIndex, rowIndex);
			
			if (dragonWild != null)
			{
				dragonWild.SetActive(value);
			}
			
			GameObject dragonWildEffect =GetDragonWildEffect(reelIndex, rowIndex);
			
			if (dragonWildEffect != null)
			{
				dragonWildEffect.SetActive(value);
			}
		}
		
		/// <summary>
		/// Enables the wild and effect at each listed reel/row, taking the position in
		/// PerReelRowIndicesForOverlay as the reel index.
		/// </summary>
		private void ActivateWildsOnDragon(RevealOutcome revealOutcome)
		{
			if(dragonWildsObject == null || ReelSet == null)
			{
				return;
			}
			
			int index = 0;
			
			int[][] reelIndicesForOverlay = revealOutcome.PerReelRowIndicesForOverlay;
			
			if(revealOutcome.PerReelRowIndicesForOverlay != null)
			{
				for (index = 0; index < reelIndicesForOverlay.Length; index++)
				{
					if(reelIndicesForOverlay[index].Length != 0)
					{
						int[] rowIndices = reelIndicesForOverlay[index];
						
						foreach(int rowIndex in rowIndices)
						{
							DragonWildSetActive(index, rowIndex, true);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Overlay cells are direct children named like "c0r2" for reel 0, row 2; OverlayObject
		/// needs one for every reel and outcome row, as the found Transform is used directly.
		/// </summary>
		private void DeativateAllWildsOnOverlay()
		{
			if(OverlayObject == null || ReelSet == null)
			{
				return;
			}
			
			int index = 0;
			int visibleSymbolCount = 0;
			int reelCount = ReelSet.SlotReelStrategies.Count();
			
			string metaObjectName = string.Empty;
			Transform metaObjectTransform = null;
			GameObject metaObject = null;
			
			for (index = 0; index < reelCount; index++)
			{
				ASlotReelStrategy reel = ReelSet.SlotReelStrategies[index];
				visibleSymbolCount = reel.OutcomeSymbolsCount;
				
				for (int j = 0; j < visibleSymbolCount; j++)
				{
					metaObjectName = "c" + index + "r" + j + "";
					metaObjectTransform = OverlayObject.transform.Find(metaObjectName);
					metaObject = metaObjectTransform.gameObject;
					
					if(metaObject != null)
					{
						metaObject.SetActive(false);
					}
				}
			}
		}
		
		/// <summary>
		/// Enables the overlay cell named from each reel/row pair in the outcome, so each such
		/// named child must exist.
		/// </summary>
		private void ActivateWildsOnOverlay(RevealOutcome revealOutcome)
		{
			if(OverlayObject == null || ReelSet == null)
			{
				return;
			}
			
			int index = 0;
			
			string metaObjectName = string.Empty;
			Transform metaObjectTransform = null;
			GameObject metaObject = null;
			
			int[][] reelIndicesForOverlay = revealOutcome.PerReelRowIndicesForOverlay;
			
			if(revealOutcome.PerReelRowIndicesForOverlay != null)
			{
				for (index = 0; index < reelIndicesForOverlay.Length; index++)
				{
					if(reelIndicesForOverlay[index].Length != 0)
					{
						int[] rowIndices = reelIndicesForOverlay[index];
						
						foreach(int rowIndex in rowIndices)
						{
							metaObjectName = "c" + index + "r" + rowIndex + "";
							metaObjectTransform = OverlayObject.transform.Find(metaObjectName);
							metaObject = metaObjectTransform.gameObject;
						
							if(metaObject != null)
							{
								metaObject.SetActive(true);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Asks the sound system to fade the music to the given volume over one second.
		/// </summary>
		private void FadeMusic(float volume)
		{
			SoundEventData eventData = new SoundEventData();
			eventData.Handler = SoundEventData.SoundEventHandler.FadeMusic;
			eventData.Volume = volume;
			
			eventData.FadeOutDuration = 1.0f;
			
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, eventData);
		}
		
		/// <summary>
		/// Handles one stopped reel: for a "Dragon" outcome it swaps that reel's listed rows to
		/// STAR or STARandBALL and hides the matching overlay cell so the reel symbol takes its
		/// place; OverlayObject must be set, as it is not checked here.
		/// </summary>
		private void SetWildsOnReel(ASlotReelStrategy slotReel)
		{
			RevealOutcome revealOutcome = GetRevealOutcome();
			if (revealOutcome == null || revealOutcome.Aux.Length == 0 || revealOutcome.Aux[0] != "Dragon")
			{
				return;
			}
			
			int[][] reelIndicesForOverlay = revealOutcome.PerReelRowIndicesForOverlay;
			if (revealOutcome.PerReelRowIndicesForOverlay != null)
			{
				int reelIndex = slotReel.ReelIndex;
				
				if(reelIndicesForOverlay[reelIndex].Length != 0)
				{
					int[] rowIndices = reelIndicesForOverlay[reelIndex];
					foreach(int rowIndex in rowIndices)
					{
						ASlotSymbolStrategy slotSymbol = slotReel.GetSlotSymbol(rowIndex);
						if (slotSymbol.CurrentSymbolName == "BALL")
						{
							slotSymbol.DisplaySymbol("STARandBALL", reelIndex, rowIndex, true);
						}
						else
						{
							slotSymbol.DisplaySymbol("STAR", reelIndex, rowIndex, true);
						}
						
						string metaObjectName = "c" + reelIndex + "r" + rowIndex;
						Transform metaObjectTransform = OverlayObject.transform.Find(metaObjectName);
						GameObject metaObject = metaObjectTransform.gameObject;
						
						if(metaObject != null)
						{
							metaObject.SetActive(false);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Hides the base handler with new; the payload must be the stopped ASlotReelStrategy, and
		/// any other payload is ignored.
		/// </summary>
		protected new void Handle_REEL_STOPPED(object eventData)
		{
			ASlotReelStrategy stopReelStrategy = eventData as ASlotReelStrategy;
			
			if (stopReelStrategy == null)
			{
				return;
			}
			
			int reelIndex = stopReelStrategy.ReelIndex;
			
			// Flags turn true only after a spinning-reel dragon play, and SetWildsOnReel rechecks
			// the outcome before changing symbols.
			if(OverlayWildsOverSpinningReelActive[reelIndex] == true)
			{
	            SetWildsOnReel(stopReelStrategy);
			}
		}
	}
}
