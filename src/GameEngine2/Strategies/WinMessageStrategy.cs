/*
 * Turns win results into text on message bars. ShowOutcomes posts the stored total payout once,
 * and each cycle call posts one single win (payline, scatter or ways) with that total to every bar
 * in MessageBarStrategies. Init only stores the reels and timings it is given. The bar list is set
 * separately through MessageBarStrategies and must be in place before any show or cycle call. The
 * total is read fresh from the writable model's "TotalPayout" entry on each call, with 0 as the
 * default. The end, hide, bonus highlight and clean-up steps only yield once and change nothing
 * here.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// Shows the total win and each single win amount in every message bar.
	/// </summary>
	public class WinMessageStrategy : AWinCyclerSubStrategy
	{
		protected string bonusSymbolName = "Bonus";

		public WinMessageStrategy() : base()
		{
		}

		//**************************
		// Implemented Interface
		//**************************
		// Public && Abstract Implemented
		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			SlotReelStrategies = slotReelStrategies;
			ResolveSpeed = resolveSpeed;
			WaitTime = waitTime;

			yield return null;
		}

		// Public && Implemented
		protected string evalType { get; set; }
		public override string EvalType 
		{ 
			get { return this.evalType; }
			set { this.evalType = value; }
		}

		protected float resolveSpeed { get; set; }
		public override float ResolveSpeed 
		{ 
			get { return this.resolveSpeed; }
			set { this.resolveSpeed = value; }
		}

		protected float waitTime { get; set; }
		public override float WaitTime
		{ 
			get { return this.waitTime; }
			set { this.waitTime = value; }
		}

		public override string BonusSymbolName { 
			get { return this.bonusSymbolName; }
			set { this.bonusSymbolName = value; }
		}

		protected List<AMessageBarStrategy> messageBarStrategies { get; set; }
		/// <summary>
		/// Every show and cycle method loops over this list, so a null list throws when those
		/// methods run. An empty list shows nothing.
		/// </summary>
		public List<AMessageBarStrategy> MessageBarStrategies { 
			get { return this.messageBarStrategies; }
			set { this.messageBarStrategies = value; }
		}

		public override IEnumerator EndCycleOutcomes()
		{
			// Messages keep no state in this class, so there is nothing to reset here.
			yield return null;
		}

		public override IEnumerator ShowOutcomes()
		{
			// A zero payout shows nothing.
			long totalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);
			if(totalPayout > 0){
				foreach (AMessageBarStrategy MessageBarStrategy in MessageBarStrategies) {
					MessageBarStrategy.ShowTotalWinMessage(totalPayout);
				}
			}

			yield return null;
		}

		public override IEnumerator HideOutcomes()
		{
			yield return null;
		}

		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			// The total is passed with each line win, so every bar shows the line pay next to the
			// spin's total.
			long totalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);

			// The win triples hold payline indices that start at 0. The message shows them from 1.
			int paylineIndex = ((int)winParameters[0]) + 1;
			// Example: the triple (2, 150, 31) gives the label "3" and a pay of 150.
			long paylinePay = winParameters[1];
			// Lines that pay zero show no message.
			if(paylinePay > 0){
				foreach (AMessageBarStrategy messageBarStrategy in MessageBarStrategies) {
					messageBarStrategy.ShowPaylineWinMessage(totalPayout, paylineIndex.ToString(), paylinePay);
				}
			}

			yield return null;
		}

		public override IEnumerator CycleScatterPayOutcome(SingleScatterPayModelStrategy dto)
		{
			// The scatter message is shown only when a spin model exists. The model itself is not
			// read.
			SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(string.Empty, string.Empty, true);
			if(spinModel != null)
			{
				long totalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);

				foreach (AMessageBarStrategy messageBarStrategy in MessageBarStrategies) {
					// Chips are cast to int for the scatter message.
					messageBarStrategy.ShowScatterPayWinMessage(totalPayout, (int)dto.Chips);
				}
			}
			yield return null;
		}
			
		public override IEnumerator CycleWaysWinOutcome(SingleWaysModelStrategy dto)
		{
			SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(string.Empty, string.Empty, true);
			if(spinModel != null)
			{
				long totalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);

				foreach (AMessageBarStrategy messageBarStrategy in MessageBarStrategies) {
					// Ways wins use the same spin-model check as scatter wins but pass dto.Chips
					// unchanged. Unlike payline wins, neither of them skips a zero pay.
					messageBarStrategy.ShowWaysWinMessage(totalPayout, dto.Chips);
				}
			}
			yield return null;
		}

		public override IEnumerator ShowBonusHighlight()
		{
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
