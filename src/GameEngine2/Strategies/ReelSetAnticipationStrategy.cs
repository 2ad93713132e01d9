using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using DorveRo.Network;

namespace GameEngine2.Strategies {
	/// <summary>
	/// Builds suspense while reels stop: stretches the delay before the next reel stops and shows a
	/// win or lose highlight over the reel, chosen by how many SymbolName symbols have landed so
	/// far.
	/// </summary>
	public class ReelSetAnticipationStrategy : AReelSetAnticipationStrategy {

		protected Coroutine		anticipationEffectCoroutine;
		
		protected GameObject	anticipationObject;
		protected string		anticipationSoundName;
		
		protected string			symbolName = string.Empty;
		public override string SymbolName {
			get { return symbolName; }
			set { symbolName = value; }
		}

		protected float			minimumAnticipationSymbolCount = 2;	// Minimum number of symbols on spinning reels to know anticipation is possible.
		public override float MinimumAnticipationSymbolCount {
			get { return minimumAnticipationSymbolCount; }
			set { minimumAnticipationSymbolCount = value; }
		}

		protected float			minimumTriggeringSymbolCount = 3;	// Minimum number of symbols on a slot set to be considered a win condition.
		public override float MinimumTriggeringSymbolCount {
			get { return minimumTriggeringSymbolCount; }
			set { minimumTriggeringSymbolCount = value; }
		}

		protected List<int>		validIndices = new List<int>();
		public override List<int> ValidIndices {
			get { return validIndices; }
			set { validIndices = value; }
		}

		protected float			anticipationDelay = 2.0f;
		public override float AnticipationDelay {
			get { return anticipationDelay; }
			set { anticipationDelay = value; }
		}

		protected float			anticipationDestroyDelay = 1.0f;
		public override float AnticipationDestroyDelay {
			get { return anticipationDestroyDelay; }
			set { anticipationDestroyDelay = value; }
		}

		protected string		anticipationBundleName = "main";
		public override string AnticipationBundleName {
			get { return anticipationBundleName; }
			set { anticipationBundleName = value; }
		}

		protected List<string>	anticipationWinPathNames = new List<string> { @"Prefabs/Reels/AnticipationWinEffect White" };
		public override List<string> AnticipationWinPathNames {
			get { return anticipationWinPathNames; }
			set { anticipationWinPathNames = value; }
		}

		protected List<string>	anticipationLosePathNames = new List<string> { @"Prefabs/Reels/AnticipationLoseEffect White" };
		public override List<string> AnticipationLosePathNames {
			get { return anticipationLosePathNames; }
			set { anticipationLosePathNames = value; }
		}
		
		public override string AnticipationSoundName {
			get {
				return anticipationSoundName;
			}
			
			set {
				anticipationSoundName = value;
			}
		}

		protected float			anticipationEffectZ = 430f;
		public override float AnticipationEffectZ {
			get { return anticipationEffectZ; }
			set { anticipationEffectZ = value; }
		}

		public override float GetNextStopDelayTime(float baseDelay, AReelSetStrategy reelSet, int stopSpinReelOrderIndex) {
			float newDelay = baseDelay;
			
			if( !ValidIndices.Contains( stopSpinReelOrderIndex ) ) {
				return newDelay;
			}
			
			// Before stopping the current reel, count the number of symbols currently showing on the slot reels without stopping.
			// We still call the base method with the stopping reel index so we get the proper end-to-end delay time including 
			// no pause if there's no anticipation needed.
			int symbolCount = 0;		
			// Counts only reels already in the stop order up to and including this one. With
			// StopSpinReelOrder {0,2,1} and index 1, reels 0 and 2 are counted, not reel 1.
			for( int reelChainIndex = 0; reelChainIndex <= stopSpinReelOrderIndex; reelChainIndex++ ) {
				// Each stopReelSpinOrderIndex is an index into the order of reels to stop.  When used to index into the
				// SlotReelStrategies array we actually need to use the index in the values of the StopSpinReelOrder array so we
				// get the correct SlotReelStrategy.
				int slotReelIndex = reelSet.StopSpinReelOrder[ reelChainIndex ];
				ASlotReelStrategy slotReel = reelSet.SlotReelStrategies[ slotReelIndex ];
				symbolCount += slotReel.SymbolCount( SymbolName );
			}

			// If enough symbols are showing on the reels, go to the next reel then wait the anticipation delay no matter
			// whether that reel finishes and shows the symbol or not.
			if( symbolCount >= MinimumAnticipationSymbolCount && AnticipationDelay > baseDelay ) {
				newDelay = baseDelay + AnticipationDelay;

				// Don't pause if this reel is not a valid anticipation trigger.
				if( ValidateAnticipationStrategy != null && !ValidateAnticipationStrategy.Activate( stopSpinReelOrderIndex + 1 ) ) {
					newDelay = baseDelay;
				}
			}
			
			return newDelay;
		}

		public override void ShowAnticipationEffect(ASlotReelStrategy slotReel, AReelSetStrategy reelSet, int stopSpinReelOrderIndex) {
			// Unlike the delay check, this one passes the reel's own ReelIndex, not a stop-order
			// index.
			if( ValidateAnticipationStrategy != null && !ValidateAnticipationStrategy.Activate( slotReel.ReelIndex ) ) {
				return;
			}
			
			GE2GameManager.GetInstance().Events.DispatchEvent( ArtEvent.REEL_ANTICIPATING, slotReel.ReelIndex );

			// The handle is kept so StopAnticipationEffect can cancel the routine before it
			// finishes.
			anticipationEffectCoroutine = StartCoroutine( coCreateAnticipationRoutine( slotReel, reelSet, stopSpinReelOrderIndex ) );
		}

		/// <summary>
		/// Plays the sound first, so it still plays when the spin model is missing and no effect is
		/// built.
		/// </summary>
		protected IEnumerator coCreateAnticipationRoutine(ASlotReelStrategy slotReel, AReelSetStrategy reelSet, int stopSpinReelOrderIndex) {
			int symbolCount = 0;

			SoundEventData eventData = new SoundEventData();
			eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			eventData.SoundName = AnticipationSoundName;

			GE2GameManager.GetInstance().Events.DispatchEvent( CoreEvents.SOUND_EVENT, eventData );

			SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>( string.Empty, string.Empty, true );

			if( spinModel != null && spinModel.ReelsBySymbolIndex != null ) {
				int[][] reelsBySymbolIndex = spinModel.ReelsBySymbolIndex;

				// Keep track of the full reel, not just the slot index - 1.
				slotReel.ReelBySymbolIndex = reelsBySymbolIndex[ slotReel.ReelIndex ];

				string assetPath = string.Empty;

				for( int reelChainIndex = 0; reelChainIndex <= stopSpinReelOrderIndex; reelChainIndex++ ) {
					int slotReelIndex = reelSet.StopSpinReelOrder[ reelChainIndex ];
					ASlotReelStrategy tempSlotReel = reelSet.SlotReelStrategies[ slotReelIndex ];
					
					symbolCount += tempSlotReel.SymbolCount( SymbolName );
				}
				
				// Uses MinimumTriggeringSymbolCount (default 3), not the anticipation minimum
				// (default 2). So two landed symbols can start the pause but still give the lose
				// effect.
				if( symbolCount >= MinimumTriggeringSymbolCount ) {
					// Set to "win" animation effect.
					assetPath = ( AnticipationWinPathNames.Count > slotReel.ReelIndex ) ? AnticipationWinPathNames[ slotReel.ReelIndex ] : AnticipationWinPathNames[ 0 ];
				} else {
					// Set to "lose" animation effect.
					assetPath = ( AnticipationLosePathNames.Count > slotReel.ReelIndex ) ? AnticipationLosePathNames[ slotReel.ReelIndex ] : AnticipationLosePathNames[ 0 ];
				}
				
				// Cache y, z.
				Vector3 position = slotReel.CenterPosition;
				// if we don't force the z, then we are sometimes showing the anticipation behind the reel, this is totally random, and thus a huge problem.
				position.z = AnticipationEffectZ;
				// A Y of exactly 0 means keep the reel's own centre Y; the iPad offset applies
				// only when Y is overridden.
				if( AnticipationEffectY != 0.0f ) {
					position.y = AnticipationEffectY;
					if( Device.IsRunningOnIPad() ) {
						position.y += AnticipationEffectYiPadOffset;
					}
				}
                // We want them to layer on top of the symbols below
                yield return GameObjectUtilities.BuildGameObject(AnticipationBundleName, assetPath, (returnValue) => {
                    // Bundle returned, store result
                    if (returnValue != null) anticipationObject = returnValue;
                }, 
                    null,
                    position,
                    GameObjectUtilities.LAYER.noChange);
				
				// The effect stays up for the same AnticipationDelay used to hold back the next
				// reel, so both end together.
				yield return new WaitForSeconds( AnticipationDelay );
		
				if( anticipationObject != null ) {
					// Unity's delayed Destroy lets the effect linger AnticipationDestroyDelay
					// seconds after the wait. Clearing the field means StopAnticipationEffect will
					// not destroy it again.
					Destroy( anticipationObject, AnticipationDestroyDelay );
					anticipationObject = null;
				}
				
				// Cleared only on the normal path. If the spin model is missing, the finished
				// coroutine's handle stays set until the next stop.
				anticipationEffectCoroutine = null;
			}
		}
		
		/// <summary>
		/// Safe to call when nothing is running; a stop-sound event is sent every time.
		/// </summary>
		public override void StopAnticipationEffect() {
			// Stop the coroutine that creates the anticipation GameObject if it exists.
			if( anticipationEffectCoroutine != null ) {
				StopCoroutine( anticipationEffectCoroutine );
				anticipationEffectCoroutine = null;
			}
			
			// Destroy the anticipation GameObject if it exists.
			if( anticipationObject != null ) {
				Destroy( anticipationObject );
				anticipationObject = null;
			}
			
			// Make sure that the sound stops as well
			SoundEventData eventData = new SoundEventData();
			eventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
			eventData.SoundName = AnticipationSoundName;
			
			GE2GameManager.GetInstance().Events.DispatchEvent( CoreEvents.SOUND_EVENT, eventData );
		}
		
		public override void SetValidIndices(string[] parameters) {
			// Replaces the list rather than appending, so each call fully redefines the valid
			// stop-order indices. Values that do not parse are dropped silently.
			ValidIndices = new List<int>();
			
			foreach( string p in parameters ) {
				int index;
				bool isSuccess = int.TryParse( p, out index );
				
				if( isSuccess ) {
					ValidIndices.Add( index );
				}
			}
		}

		/// <summary>
		/// Only the first parameter is read. An empty array or an unparsable value leaves the
		/// current minimum unchanged.
		/// </summary>
		public override void SetMinimumAnticipationSymbolCount(string[] parameters) {
			if( parameters.Length > 0 ) {
				int count;
				bool isSuccess = int.TryParse( parameters[0], out count );

				if( isSuccess ) {
					MinimumAnticipationSymbolCount = count;
				}
			}
		}
	}
}
