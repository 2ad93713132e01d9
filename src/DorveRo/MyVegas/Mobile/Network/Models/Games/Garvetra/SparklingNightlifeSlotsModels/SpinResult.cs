/*
 * Parses one spin reply for this game on top of the base slot spin result. It registers an
 * instant-free-spins component before it parses. It then reads the win multiple, the final symbol
 * grid, optional balance offers, and the first copy-paste reel event. BalanceOfFortuneAvailable
 * reads one of two field groups, chosen by a recovery flag. PossibleCopyPasteFeature records one
 * source reel and its destination reels.
 */
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels
{
    public class SpinResult : Models.Games.SlotsModels.SpinResult
    {
        public SpinResult() : base()
        {
            Init();
        }

        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
        {
            // Init runs before FromDictionary, so the free-spins component is already in
            // BonusComponents when parsing happens.
            Init();
            FromDictionary(dictionary);
        }

        public decimal WinMultiple { get; private set; }

        public int[][] FinalReelsBySymbolIndex { get; private set; }
		
		public BalanceOfFortuneAvailable[] BOFA { protected set; get; }

        public PossibleCopyPasteFeature PossibleCopyPasteFeature { get; private set; }

        public void Init()
        {
            BonusComponents.Add( new InstantFreeSpinsSpinResult() );
        }

        public override void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);
            WinMultiple = dictionary.GetDecimal("WinMultiple");
            // Nested lists become a jagged array; for example, [[1,2],[3,4]] becomes two int
            // arrays of length 2.
            FinalReelsBySymbolIndex = dictionary.GetEnumerable("FinalReelsBySymbolIndex").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();

            // When the key is absent, BOFA stays null; offers parsed here use recovery false, so
            // only BScreen, MinChips and MaxChips are filled.
            if (dictionary.ContainsKey("BalanceOfFortuneAvailable"))
            {
                BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable").Select
                (
                    x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)
                ).ToArray();
            }

            if (dictionary.ContainsKey("ReelSpinEvents"))
            {
                // The query keeps the ReelSpinEvents entries whose dictionary has a
                // PossibleCopyPasteFeature key and skips empty lists. It takes the first element
                // of the first remaining list, so any later events are ignored.
                var copyPasteReelEvent = dictionary.GetEnumerable("ReelSpinEvents").Select(x => x.AsObjectDictionary()).
                                              Where(y => y != null && y.ContainsKey("PossibleCopyPasteFeature")).Select(z => z["PossibleCopyPasteFeature"]).
                                              Select(a => a.AsList()).Where(b => b.Count > 0).Select(c => c[0].AsObjectDictionary()).FirstOrDefault();

                // With no matching event, PossibleCopyPasteFeature keeps its previous value, which
                // is null on a fresh instance.
                if (copyPasteReelEvent != null)
                {
                    PossibleCopyPasteFeature = new PossibleCopyPasteFeature(copyPasteReelEvent);
                }
            }
        }
    }

	/// <summary>
	/// The recovery flag chooses which field group is read; the other group stays at 0 or false.
	/// </summary>
	public class BalanceOfFortuneAvailable
	{
		public BalanceOfFortuneAvailable () {}
		
		public BalanceOfFortuneAvailable(IDictionary<string, object> dictionary, bool recovery)
		{
			// false reads the offer fields BScreen, MinChips and MaxChips; true reads the
			// recovered BasisFreeSpinCount and MoneyLeft.
			if (!recovery) {
				BScreen = dictionary.GetBool ("BScreen");
				MinChips = dictionary.GetLong ("MinChips");
				MaxChips = dictionary.GetLong ("MaxChips");
			} else {
				BasisFreeSpinCount = dictionary.GetInt("BasisFreeSpinCount");
				MoneyLeft = dictionary.GetDecimal("MoneyLeft");
			}
		}
		
		public long		  MinChips { get; private set; }
		public long		  MaxChips { get; private set; }
		public bool		  BScreen { get; private set; }
		public int 		  BasisFreeSpinCount { get; private set; }
		public decimal 	  MoneyLeft { get; private set; }
	}

    /// <summary>
    /// This class stores the information of the features of recently copied reel.
    /// </summary>
    public class PossibleCopyPasteFeature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PossibleCopyPasteFeature"/> class.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        public PossibleCopyPasteFeature(IDictionary<string, object> dictionary)
        {
            SourceReelIndex = dictionary.GetInt("SourceReelIndex");
            // Each destination entry is converted with AsInt, so the reels keep the order the
            // server sent.
            DestinationReelIndices = dictionary.GetEnumerable("DestinationReelIndices").Select(x => x.AsInt()).ToArray();
        }
        /// <summary>
        /// Gets the source reel index.
        /// </summary>
        /// <value>
        /// The source reel index.
        /// </value>
        public int SourceReelIndex { get; private set; }
        /// <summary>
        /// Gets the destination reel indices.
        /// </summary>
        /// <value>
        /// The destination reel indices.
        /// </value>
        public int[] DestinationReelIndices { get; private set; }
    }
}
