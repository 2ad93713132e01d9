/*
 * Keeps the symbols of one reel stacked in depth by list order. Init records the z of list slot 0,
 * and every spin phase then rewrites each symbol's z from that base. Position changes made during
 * a spin therefore never leave the depth order stale. Only z is touched; x and y stay as they are.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class AdjustSlotSymbolDepthStrategy : AReelSpinSubStrategy
	{
		protected Vector3 topSlotSymbolPosition = new Vector3();
		protected float zDelta = -1f;

		public AdjustSlotSymbolDepthStrategy()
		{
		}
		
		public override void Init(AReelSpinStrategy baseStrategy)
		{
			// If any link in the chain is null, both the base position and the restacking are
			// skipped.
			if(baseStrategy == null || baseStrategy.SlotReelStrategy == null || baseStrategy.SlotReelStrategy.SlotSymbolStrategies == null)
			{
				return;
			}
			
			// This reads slot 0 without a count check, so the list must hold at least one entry. A
			// null entry leaves TopSlotSymbolPosition at its zero default.
			ASlotSymbolStrategy topSlotSymbol = baseStrategy.SlotReelStrategy.SlotSymbolStrategies[0];

			if(topSlotSymbol != null)
			{
				TopSlotSymbolPosition = topSlotSymbol.LocalPosition;

			}
			adjustSlotSymbolZValues(baseStrategy);
		}
		
		/// <summary>
		/// Slot i gets z = base z + ZDelta * i. With base z 0 and ZDelta -1, slots 0, 1 and 2 get z
		/// 0, -1 and -2. The base is not re-read from slot 0 here, so it stays whatever Init or the
		/// setter stored.
		/// </summary>
		protected void adjustSlotSymbolZValues(AReelSpinStrategy baseStrategy)
		{
			if(baseStrategy == null || baseStrategy.SlotReelStrategy == null || baseStrategy.SlotReelStrategy.SlotSymbolStrategies == null)
			{
				return;
			}
			
			List<ASlotSymbolStrategy> slotSymbolsList = baseStrategy.SlotReelStrategy.SlotSymbolStrategies;

			for(int i = 0; i < slotSymbolsList.Count; i++)
			{
				ASlotSymbolStrategy slotSymbol = slotSymbolsList[i];

				// A null entry is skipped, but it still uses up its index i, so later slots keep
				// their depth steps.
				if(slotSymbol != null)
				{
					Vector3 slotSymbolLocalPosition = slotSymbol.LocalPosition;
					slotSymbolLocalPosition.z = TopSlotSymbolPosition.z + ZDelta * i;
					// LocalPosition is a Vector3 struct, so the changed copy must be assigned back
					// for the new z to take effect.
					slotSymbol.LocalPosition = slotSymbolLocalPosition;
				}
			}
		}

		#region Properties
		
		public Vector3 TopSlotSymbolPosition
		{
			get
			{
				return topSlotSymbolPosition;
			}
			set
			{
				topSlotSymbolPosition = value;
			}
		}

		public float ZDelta
		{
			get
			{
				return zDelta;
			}
			set
			{
				zDelta = value;
			}
		}
		
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Every phase below restacks and then waits one frame.
		/// </summary>
		public override IEnumerator StartSpin(AReelSpinStrategy baseStrategy)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		public override IEnumerator ContinueSpin(AReelSpinStrategy baseStrategy)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		public override IEnumerator StopSpin(AReelSpinStrategy baseStrategy, int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		public override IEnumerator DoSpinBeginning(AReelSpinStrategy baseStrategy)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		public override IEnumerator DoSpinMiddle(AReelSpinStrategy baseStrategy)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		public override IEnumerator DoSpinEnding(AReelSpinStrategy baseStrategy)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		public override IEnumerator DoEndingDelay(AReelSpinStrategy baseStrategy)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		public override IEnumerator PlayIntro(AReelSpinStrategy baseStrategy)
		{
			adjustSlotSymbolZValues(baseStrategy);
			yield return null;
		}
		
		#endregion
	}
}
