/*
 * Highlights one symbol per reel for a bonus, using the row indices stored in the shared
 * GarvetraRowIndexHighlightModelStrategy. Init must run first so the reel list is set.
 * ShowBonusHighlight then reads the model, and every other cycle hook just yields once and does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class GarvetraRowIndexHighlightStrategy : AWinCyclerSubStrategy
	{
		protected string bonusSymbolName = "Bonus";

		public GarvetraRowIndexHighlightStrategy()
		{
		}

		protected string evalType
		{
			get;
			set;
		}

		public override string EvalType
		{
			get
			{
				return this.evalType;
			}
			set
			{
				this.evalType = value;
			}
		}

		protected float resolveSpeed
		{
			get;
			set;
		}

		public override float ResolveSpeed
		{
			get
			{
				return this.resolveSpeed;
			}
			set
			{
				this.resolveSpeed = value;
			}
		}

		protected float waitTime
		{
			get;
			set;
		}

		public override float WaitTime
		{
			get
			{
				return this.waitTime;
			}
			set
			{
				this.waitTime = value;
			}
		}

		public override string BonusSymbolName
		{
			get
			{
				return this.bonusSymbolName;
			}
			set
			{
				this.bonusSymbolName = value;
			}
		}

		/// <summary>
		/// Stores the reel list, speed and wait time on the instance; ShowBonusHighlight depends on
		/// the reel list set here.
		/// </summary>
		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			this.SlotReelStrategies = slotReelStrategies;
			this.ResolveSpeed = resolveSpeed;
			this.WaitTime = waitTime;
			yield return null;
		}

		public override IEnumerator EndCycleOutcomes()
		{
			yield return null;
		}

		public override IEnumerator ShowOutcomes()
		{
			yield return null;
		}

		public override IEnumerator HideOutcomes()
		{
			yield return null;
		}

		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			yield return null;
		}

		public override IEnumerator CycleScatterPayOutcome(SingleScatterPayModelStrategy dto)
		{
			yield return null;
		}

		public override IEnumerator CycleWaysWinOutcome(SingleWaysModelStrategy dto)
		{
			yield return null;
		}

		public override IEnumerator ShowBonusHighlight()
		{
			GarvetraRowIndexHighlightModelStrategy rowIndexModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraRowIndexHighlightModelStrategy>(string.Empty, string.Empty, true);
			// A missing model, a null array or an empty array each end the coroutine at once,
			// without yielding a frame.
			if (rowIndexModel == null || rowIndexModel.RowIndices == null || !rowIndexModel.RowIndices.Any())
			{
				yield break;
			}

			// Entry i is read as the row on reel i, so RowIndices must not be longer than the reel
			// list. For example, {2, 0, 1} highlights row 2 of reel 0, row 0 of reel 1 and row 1
			// of reel 2.
			for (int i = 0; i < rowIndexModel.RowIndices.Length; i++)
			{
				ASlotReelStrategy slotReel = this.SlotReelStrategies[i];
				ASlotSymbolStrategy slotSymbol = slotReel.GetSlotSymbol(rowIndexModel.RowIndices[i]);
				// A row with no symbol object is skipped rather than stopping the loop.
				if (slotSymbol != null)
				{
					slotSymbol.ShowHighlight();
				}
			}
			yield return null;
		}

		public override IEnumerator HideBonusHighlight()
		{
			yield return null;
		}

		public override IEnumerator CleanUp()
		{
			yield return null;
		}
	}
}
