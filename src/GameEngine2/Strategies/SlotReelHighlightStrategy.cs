/*
 * Briefly shows a highlight effect at a reel's centre when its outcome rows all hold wanted
 * symbols. HighlightReel checks the outcome rows against SymbolNames and starts a coroutine. That
 * coroutine dispatches an optional sound event, builds the highlight from a bundle path at the
 * reel's CenterPosition, keeps it for HighlightDisplayDelay seconds, and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class SlotReelHighlightStrategy : ASlotReelHighlightStrategy
	{
		/// <summary>
		/// When the first entry of SymbolNames equals this value, the name check passes for every
		/// symbol.
		/// </summary>
		public string AllSymbolsName = "All";
		protected List<string> symbolNames = new List<string>();
		protected string highlightBundleName = "main";
		protected string highlightPathName = string.Empty;
		
		protected GameObject highlightObject;

		/// <summary>
		/// Seconds the highlight stays before it is destroyed.
		/// </summary>
		protected float highlightDisplayDelay = 1f;
		protected string highlightSoundName;

		public SlotReelHighlightStrategy()
		{
		}
		
		protected IEnumerator coCreateHighlightEffect(ASlotReelStrategy slotReel)
		{
			// Only a null name skips the sound. An empty name is still dispatched.
			if(HighlightSoundName != null)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName = HighlightSoundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
			}

			GameObject createdObject = null;
			yield return GameObjectUtilities.BuildGameObject(HighlightBundleName, 
			                                                 HighlightPathName, 
			                                                 delegate(GameObject returnValue)
			{
				if(returnValue != null)
				{
					// Only a non-null result is recorded. If the build fails, the wait still runs
					// but nothing is destroyed.
					highlightObject = returnValue;
					createdObject = returnValue;
				}
			},
			                                                 null,
			                                                 slotReel.CenterPosition,
			                                                 GameObjectUtilities.LAYER.GAME_OBJECTS);


			// The highlight is kept for HighlightDisplayDelay seconds and then destroyed. Each
			// coroutine destroys the object it created, while highlightObject holds the latest one.
			yield return new WaitForSeconds(HighlightDisplayDelay);

			if(createdObject != null)
			{
				GameObject.Destroy(createdObject);
				if(highlightObject == createdObject)
				{
					highlightObject = null;
				}
			}
		}

		#region Properties

		public override List<string> SymbolNames
		{
			get
			{
				return symbolNames;
			}
			set
			{
				symbolNames = value;
			}
		}
		
		public override string HighlightBundleName
		{
			get
			{
				return highlightBundleName;
			}
			set
			{
				highlightBundleName = value;
			}
		}
		
		public override string HighlightPathName
		{
			get
			{
				return highlightPathName;
			}
			set
			{
				highlightPathName = value;
			}
		}
		
		public override string HighlightSoundName
		{
			get
			{
				return highlightSoundName;
			}
			set
			{
				highlightSoundName = value;
			}
		}
		
		public override float HighlightDisplayDelay
		{
			get
			{
				return highlightDisplayDelay;
			}
			set
			{
				highlightDisplayDelay = value;
			}
		}
		#endregion
		
		#region Public Methods
		public override void HighlightReel(ASlotReelStrategy slotReel)
		{
			// Only the outcome rows are checked: from BeforeOutcomeSymbolsCount up to that value
			// plus the outcome length. With 1 padding row and 3 outcomes, slots 1 to 3 are
			// checked.
			for(int i = slotReel.BeforeOutcomeSymbolsCount; i < slotReel.BeforeOutcomeSymbolsCount+ slotReel.ReelBySymbolIndex.Length; i++)
			{
				ASlotSymbolStrategy ss = slotReel.SlotSymbolStrategies[i];
				// One non-matching symbol cancels the highlight. With names {"Wild"} and outcome
				// Wild, Wild, Cherry, nothing is shown. When a symbol is missing from the list,
				// SymbolNames[0] is read, so the list must not be empty then.
				if(!SymbolNames.Contains(ss.CurrentSymbolName) && SymbolNames[0] != AllSymbolsName)
				{
					return;
				}
			}
			StartCoroutine(coCreateHighlightEffect(slotReel));
		}
		
		#endregion
	}
	
}
