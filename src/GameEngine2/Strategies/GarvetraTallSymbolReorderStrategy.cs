namespace GameEngine2.Strategies
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GameEngine2.ModelStrategies;

	/// <summary>
	/// The garvetra implementation of the tall symbol reorder strategy.
	/// </summary>
	public class GarvetraTallSymbolReorderStrategy : AGarvetraTallSymbolReorderStrategy
	{
		/// <summary>
		/// The bottom frames.
		/// </summary>
		protected List<UnityEngine.GameObject> bottomFrames = new List<UnityEngine.GameObject>();

		/// <summary>
		/// The name of the tall symbol.
		/// </summary>
		protected string tallSymbolName = string.Empty;

		/// <summary>
		/// The name of the bottom frame object.
		/// </summary>
		protected string bottomFrameObjectName = "BottomFrame";

		/// <summary>
		/// The name of the payline model.
		/// </summary>
		protected string paylineModelName = "GarvetraPaylineModelStrategy";

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="GameEngine2.Strategies.GarvetraTallSymbolReorderStrategy"/> class.
		/// </summary>
		public GarvetraTallSymbolReorderStrategy()
		{
		}

		/// <summary>
		/// Init this instance.
		/// </summary>
		public void Init()
		{
		}

		/// <summary>
		/// Gets the ReelIndex and Row of the winning payline symbols.
		/// </summary>
		/// <returns>A 2-D array that contains a list of (ReelIndex, Row) pairs.</returns>
		protected int[][] GetWinningReelRows()
		{
			// Cells are kept as (reel, row) pairs without duplicates; an empty result means there
			// are no payline wins.
			List<List<int>> reelRowWins = new List<List<int>>();
			PaylineModelStrategy paylineModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName);

			if (paylineModel != null && paylineModel.PLW != null) {
				if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null) {
					long[] payLineWins = paylineModel.PLW;
					List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

					// PLW is read as (payline index, win, mask) triples; only the index and mask
					// are used here.
					for (int i = 0; i < payLineWins.Length; i += 3) {
						long[] winParameters = new List<long>(payLineWins).GetRange(i, 3).ToArray();
						int paylineIndex = (int)winParameters[0];
						int paylineMask = (int)winParameters[2];

						List<int> symbolIndecies = parsedPaylines[paylineIndex];
						for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++) {
							if ((paylineMask & (1 << reelIndex)) >> reelIndex == 1) {
								int row = symbolIndecies[reelIndex];

								if (!reelRowWins.Where(x => x != null && x.Count == 2 && x[0] == reelIndex && x[1] == row).Any()) {
									reelRowWins.Add(new List<int> { reelIndex, row});
								}
							}
						}
					}
				}
			}

			return reelRowWins.Select(x => x.ToArray()).ToArray();
		}

		/// <summary>
		/// Gets or sets the reel set to monitor.
		/// </summary>
		/// <value>The reel set.</value>
		public AReelSetStrategy ReelSet
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the name of the tall symbol.
		/// </summary>
		/// <value>The name of the tall symbol.</value>
		public string TallSymbolName
		{
			get
			{
				return this.tallSymbolName;
			}
			set
			{
				this.tallSymbolName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the bottom frame object.
		/// </summary>
		/// <value>The name of the bottom frame object.</value>
		public string BottomFrameObjectName
		{
			get
			{
				return this.bottomFrameObjectName;
			}
			set
			{
				this.bottomFrameObjectName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the payline model.
		/// </summary>
		/// <value>The name of the payline model.</value>
		public string PaylineModelName
		{
			get
			{
				return this.paylineModelName;
			}
			set
			{
				this.paylineModelName = value;
			}
		}

		/// <summary>
		/// The reordering logic for the garvetra tall symbol reorder strategy.
		/// </summary>
		public override void Reorder()
		{
			int[][] reelRows = this.GetWinningReelRows();

			// GetWinningReelRows never returns null, so an empty array simply skips the loop.
			if (reelRows == null) {
				return;
			}

			foreach (int[] reelRow in reelRows) {
				int reelIndex = reelRow[0];
				int row = reelRow[1];
				ASlotReelStrategy reelStrategy = this.ReelSet.SlotReelStrategies[reelIndex];

				int topRowIndex;
				// Walks upward while the cell still shows a tall part, stopping at row 0 at the
				// latest, to find where the tall symbol starts.
				for (topRowIndex = row; topRowIndex > 0 &&
				        reelStrategy.GetSlotSymbol(topRowIndex - 1).CurrentSymbolName.Contains(TallSymbolName);
				        topRowIndex--) {
				}


				ASlotSymbolStrategy lastVisibleSymbol = null;
				int currentRow = topRowIndex;
				int i = 0;
				while (true) {
					ASlotSymbolStrategy currentSymbol = reelStrategy.GetSlotSymbol(currentRow);

					// Cells are renamed to TallSymbolName plus 0, 1, 2 going downward, so "Tall"
					// over three cells becomes Tall0, Tall1, Tall2.
					if (!currentSymbol.CurrentSymbolName.Contains(TallSymbolName)) {
						break;
					}

					string requiredName = this.TallSymbolName + i.ToString();
					// Stops at the first cell already in order, so a correctly ordered symbol is
					// left as it is and gets no frame.
					if (currentSymbol.CurrentSymbolName == requiredName) {
						break;
					}

					// A tall symbol running off the bottom of the reel ends only where
					// GetSlotSymbol stops returning a tall part.
					currentSymbol.DisplaySymbol(requiredName, -1, -1, true);
					lastVisibleSymbol = currentSymbol;
					currentRow++;
					i++;
				}

				// The frame goes on the last cell renamed, which is the bottom of the reordered
				// part.
				if (lastVisibleSymbol != null) {
					UnityEngine.Transform frameTransform = lastVisibleSymbol.SymbolDictionary[lastVisibleSymbol.CurrentSymbolName].transform.Find(BottomFrameObjectName);
					if (frameTransform != null) {
						UnityEngine.GameObject frameObject = frameTransform.gameObject;
						frameObject.SetActive(true);
						this.bottomFrames.Add(frameObject);
					}
				}
			}
		}

		/// <summary>
		/// Cleans up this instance.
		/// </summary>
		public override void CleanUp()
		{
			// Frames are only hidden; the list is emptied so a later Reorder starts from nothing.
			foreach (UnityEngine.GameObject frame in this.bottomFrames) {
				frame.SetActive(false);
			}

			this.bottomFrames.Clear();
		}
	}
}
