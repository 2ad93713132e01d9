namespace GameEngine2.Strategies
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using GameEngine2.ModelStrategies;


	using UnityEngine;

	/// <summary>
	/// Shows the total, payline, scatter and ways win messages on every configured message bar.
	/// </summary>
	public class GarvetraWinMessageStrategy : AWinCyclerSubStrategy
	{
		protected string bonusSymbolName = "Bonus";
		/// <summary>
		/// Empty selects the default total win model, and SetTotalWinModelName and
		/// ResetTotalWinModelName switch it.
		/// </summary>
		protected string totalWinModelName = string.Empty;

		protected int waysWinSymbolNameReferenceReelIndex = 0;

		protected string evalType { get; set; }
		//the string that describes the eval type that will receive this type of outcome
		public override string EvalType
		{
			get { return evalType; }
			set { evalType = value; }
		}

		protected float resolveSpeed{ get; set; }
		//the amount of time (in seconds?) that this type wants to take for resolve
		public override float ResolveSpeed
		{
			get{ return resolveSpeed; }
			set{ resolveSpeed = value; }
		}

		protected float waitTime{ get; set; }
		//the amount of time (in seconds?) that this type wants to take while waiting (e.g. looping/showing a payline)
		public override float WaitTime
		{
			get{ return waitTime; }
			set{ waitTime = value; }
		}
		public override string BonusSymbolName
		{
			get { return bonusSymbolName; }
			set { bonusSymbolName = value; }
		}

		protected List<AGarvetraMessageBarStrategy> messageBarStrategies{ get; set; }
		public List<AGarvetraMessageBarStrategy> MessageBarStrategies
		{
			get{ return messageBarStrategies; }
			set{ messageBarStrategies = value; }
		}

		public string TotalWinModelName
		{
			get { return totalWinModelName; }
			set { totalWinModelName = value; }
		}

		public int WaysWinSymbolNameReferenceReelIndex
		{
			get { return waysWinSymbolNameReferenceReelIndex; }
			set { waysWinSymbolNameReferenceReelIndex = value; }
		}
		//this is the initialization of the sub strategy
		//it is expected that the game/stage will call this method to initialize the instance
		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			SlotReelStrategies = slotReelStrategies;
			ResolveSpeed = resolveSpeed;
			WaitTime = waitTime;

			yield return null;
		}

		// this method is called during endcycleall
		//and is an opportunity to clean up any lingering information
		public override IEnumerator EndCycleOutcomes()
		{
			yield return null;
		}

		public override IEnumerator ShowOutcomes()
		{
			GarvetraTotalWinModelStrategy totalWinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraTotalWinModelStrategy>(TotalWinModelName, string.Empty, true);
			long totalPayout = totalWinModel.ProcessedTotalWin;

			// A zero total shows no message.
			if (totalPayout > 0)
			{
				foreach (AGarvetraMessageBarStrategy MessageBarStrategy in MessageBarStrategies)
				{
					MessageBarStrategy.ShowTotalWinMessage(totalPayout);
				}
			}

			yield return null;
		}
		
		//any clean up that needs to take place between WCSS's
		public override IEnumerator HideOutcomes()
		{
			yield return null;
		}
		
		// Cycles the payline - 
		//this method is called during resolve and is where the strategy should
		//cycle through the show on the win data
		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			GarvetraTotalWinModelStrategy totalWinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraTotalWinModelStrategy>(TotalWinModelName, string.Empty, true);
			long totalPayout = totalWinModel.ProcessedTotalWin;
			// Payline numbers are shown counting from one, so index 0 is shown as "1".
			int paylineIndex = (int)winParameters[0] + 1;
			long paylinePay = winParameters[1];
			// Paylines that pay nothing are not announced.
			if (paylinePay > 0)
			{
				foreach (AGarvetraMessageBarStrategy MessageBarStrategy in MessageBarStrategies)
				{
					MessageBarStrategy.ShowPaylineWinMessage(totalPayout, paylineIndex.ToString(), paylinePay);
				}
			}
			yield return null;
		}
		
		// Cycles the scatterpay outcome - 
		//this method is called during resolve and is where the strategy should
		//handle scatter pay out cycling
		public override IEnumerator CycleScatterPayOutcome(SingleScatterPayModelStrategy dto)
		{
			SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(string.Empty, string.Empty, true);
			if (spinModel != null)
			{
				GarvetraTotalWinModelStrategy totalWinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraTotalWinModelStrategy>(TotalWinModelName, string.Empty, true);
				long totalPayout = totalWinModel.ProcessedTotalWin;

				if (dto.Chips > 0)
				{
					foreach (AGarvetraMessageBarStrategy MessageBarStrategy in MessageBarStrategies)
					{
						MessageBarStrategy.ShowScatterPayWinMessage(totalPayout, dto.Chips);
					}
				}
			}
			yield return null;
		}
		
		// Cycles the ways win outcome - 
		//this method is called during resolve and is where the strategy should
		//handle ways win cycling
		public override IEnumerator CycleWaysWinOutcome(SingleWaysModelStrategy dto)
		{
			SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(string.Empty, string.Empty, true);
			if (spinModel != null)
			{
				GarvetraTotalWinModelStrategy totalWinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraTotalWinModelStrategy>(TotalWinModelName, string.Empty, true);
				long totalPayout = totalWinModel.ProcessedTotalWin;

				// The number of contributing reel positions is used as the count of matching
				// symbols.
				int symbolCount = dto.ReelRowsContributing.Length;
				
				string symbolName = string.Empty;
				SpinMetaDataModelStrategy spinMetaModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>(string.Empty, string.Empty, true);
				if (spinMetaModel != null && dto.ReelRowsContributing.Any ())
				{
					// Takes the name from the contributing position on the reference reel, and
					// throws if no contributing position is on that reel.
					int[] reelRow = dto.ReelRowsContributing.First (x => x [0] == WaysWinSymbolNameReferenceReelIndex);
					symbolName = spinMetaModel.SymbolsAtIndexPosition[spinModel.ReelsBySymbolIndex[reelRow[0]][reelRow[1]]];
				}
				foreach (AGarvetraMessageBarStrategy MessageBarStrategy in MessageBarStrategies)
				{
					MessageBarStrategy.ShowWaysWinMessage(totalPayout, dto.Chips, symbolCount, symbolName);
				}
			}
			yield return null;
		}
		// Called at the same time as showoutcomes - 
		public override IEnumerator ShowBonusHighlight()
		{
			//not part of this strategy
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

		public void SetTotalWinModelName(string[] stringParams)
		{ 
			// Only the first parameter is used, and null or empty parameters leave the current
			// name as it is.
			if (stringParams != null && stringParams.Length > 0)
			{
				TotalWinModelName = stringParams[0];
			}
		}

		public void ResetTotalWinModelName()
		{
			TotalWinModelName = string.Empty;
		}
	}
}
