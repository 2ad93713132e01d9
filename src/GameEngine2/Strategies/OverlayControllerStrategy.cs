/*
 * Manages overlay slot symbols laid over a reel set and tracks which overlay cells currently show
 * a symbol. ReelSet and the overlay list must be assigned before Init. Init initializes every
 * overlay symbol with null and sizes SymbolEnabled to match the reels. ActivateSymbols then shows
 * or clears the overlays of one reel and keeps SymbolEnabled in step, while GetOverlaySlotSymbol
 * looks up a single overlay by reel and row.
 */
using System.Linq;
using System.Collections.Generic;


namespace GameEngine2.Strategies
{
	public abstract class AOverlayControllerStrategy : AViewStrategy
	{
		public AReelSetStrategy ReelSet
		{
			get; 
			set;
		}
		
		public virtual List<ASlotSymbolStrategy> OverlaySymbolStrategies
		{
			get; 
			set;
		}                

		public bool[][] SymbolEnabled;

		public abstract void Init();
		
		public abstract ASlotSymbolStrategy GetOverlaySlotSymbol( int reel, int row );
		
		public abstract ASlotSymbolStrategy[] ActivateSymbols(int reel, string symbolName, int[] rows, bool enable);
		
		protected AOverlayControllerStrategy()
		{
		}
	}


	public class OverlayControllerStrategy : AOverlayControllerStrategy
	{
		protected List<ASlotSymbolStrategy> overlaySymbolStrategies;

		public OverlayControllerStrategy()
		{
		}

		public override List<ASlotSymbolStrategy> OverlaySymbolStrategies
		{
			get
			{
				return overlaySymbolStrategies;
			}
			
			set
			{
				overlaySymbolStrategies = value;
			}
		}

		public override void Init()
		{
			foreach(ASlotSymbolStrategy sym in OverlaySymbolStrategies)
			{
				sym.Init(null);
			}

			// One bool array per reel, sized by that reel's symbol count; e.g. five reels of three
			// symbols give five arrays of three, all starting false.
			SymbolEnabled = new bool[ReelSet.SlotReelStrategies.Count][];
			for(int a = 0; a < ReelSet.SlotReelStrategies.Count; a++)
			{
				SymbolEnabled[a] = new bool[ReelSet.SlotReelStrategies[a].SlotSymbolStrategies.Count];
			}
		}
		
		public override ASlotSymbolStrategy GetOverlaySlotSymbol( int reel, int row )
		{
			// Returns the first overlay whose reel and row both match, or null when none does.
			return overlaySymbolStrategies.Where( x => x.ReelIndex == reel && x.RowIndex == row ).ElementAtOrDefault(0);
		}
		
		public override ASlotSymbolStrategy[] ActivateSymbols(int reel, string name, int[] rows, bool enable)
		{
			// get all symbols of this reel
			var symArr = overlaySymbolStrategies.Where( x => x.ReelIndex == reel ).OrderBy( s => s.RowIndex ).ToArray();
			

			// Row values index both symArr, which is ordered by RowIndex, and SymbolEnabled. When
			// rows is null, every overlay on the reel is shown or cleared regardless of its
			// current flag.
			if( rows == null )
			{
				// step through symbols from top to bottom
				for( int rw = 0; rw < symArr.Length; rw++ )
				{
					if(enable)
					{
						symArr[rw].DisplaySymbol(name, reel, rw, true);
						SymbolEnabled[reel][rw] = true;
					}
					else
					{
						symArr[rw].Clear();
						SymbolEnabled[reel][rw] = false;
					}
				}
			}
			else
			{
				// step through list of symbol indexes passed in.
				foreach(int g in rows)
				{
					if(enable)
					{
						// Cells already flagged are skipped, so enabling row 1 twice displays it
						// only once, while disabling always clears.
						if(!SymbolEnabled[reel][g])
						{
							symArr[g].DisplaySymbol(name, reel, g, true);
							SymbolEnabled[reel][g] = true;
						}
					}
					else
					{
						symArr[g].Clear();
						SymbolEnabled[reel][g] = false;
					}
				}
			}
			return symArr;
		}
	}
}
