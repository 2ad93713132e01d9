/*
 * Defines the LionFestival slots models. The State and SpinResult types parse Balance of Fortune
 * availability into BOFA, and SpinRequest serializes a spin under short JSON keys. Each BOFA entry
 * reads one of two field groups, picked by whether it came from a recovery payload. MetaData
 * relies on that split when it decides whether to launch the bonus.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Network;
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels
{
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
        //Game Specific
        public BalanceOfFortuneAvailable[] BOFA;

        /// <summary>
        /// Init runs in both constructors, so every State carries an InstantFreeSpinsState
        /// component.
        /// </summary>
        public State()
        {
            Init();
        }
        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            // Init comes before FromDictionary, so the free-spin component is already in
            // ModelComponents when the parse runs.
            Init();
            FromDictionary(dictionary);
        }
        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
        }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            // When a FreeSpinState entry exists, BOFA comes from its first entry in non-recovery
            // form, with BScreen and chip limits. Otherwise BOFA comes from the top-level
            // BalanceOfFortuneState in recovery form, with the free-spin count and money left.
            IDictionary<string, object>[] existingFreeSpinState = dictionary.GetEnumerable("FreeSpinState").Select(x => x.AsObjectDictionary()).ToArray();

            if (existingFreeSpinState != null && existingFreeSpinState.Length > 0)
            {
                BOFA = existingFreeSpinState[0].GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
            }
            else
            {
                BOFA = dictionary.GetEnumerable("BalanceOfFortuneState").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), true)).ToArray();
            }
            // BOFA is assigned before the base parse runs.
            base.FromDictionary(dictionary);
        }
        
        public void ClearFreeSpinState()
        {
            // A bit of a hack to avoid going into free spins immediately after being activated
            FreeSpinState = null;
        }
    }

    public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
    {
        // Game Specific
        public BalanceOfFortuneAvailable[] BOFA;

        public SpinResult()
        {
            Init();
        }
        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }
        public void Init()
        {
            // Each constructor adds one InstantFreeSpinsSpinResult to BonusComponents.
            BonusComponents.Add(new InstantFreeSpinsSpinResult());
        }
       
        public override void FromDictionary(IDictionary<string, object> dictionary)
        {
            // BOFA is only assigned when the key is present. Otherwise it keeps its earlier value,
            // which is null on a new result.
            if (dictionary.ContainsKey("BalanceOfFortuneAvailable"))
            {
                BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
            }
            base.FromDictionary(dictionary);
        }
    }

    public class SpinRequest : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinRequest
    {
        /// <summary>
        /// Only SW is added here; the other three values go to the base request and are sent back
        /// under SO, CLP and FSRT.
        /// </summary>
        public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw)
            : base(suppressedOutcomes, clp, fsrt)
        {
            SW = sw;
        }
        public long SW { get; private set; }

        /// <summary>
        /// For a paid spin of 30 lines at 100, this gives SO [], CLP [3000, 30, 100], FSRT [] and
        /// SW 1500.
        /// </summary>
        public override string ToJson()
        {
            var d = new System.Collections.Generic.Dictionary<string, object>();
            d.Add("SO", SO);
            d.Add("CLP", CLP);
            d.Add("FSRT", FSRT);
            d.Add("SW", SW);
            return DorveRo.Network.JSONWrapper.Serialize(d, DorveRo.Network.JSONWrapper.JSONLibrary.MiniJSON);
        }
    }

        public class BalanceOfFortuneAvailable
    {
        public BalanceOfFortuneAvailable() { }

        /// <summary>
        /// The recovery flag picks which group of fields is read. The other group stays at its
        /// defaults: false for BScreen, and zero for the chip limits, the free-spin count or
        /// MoneyLeft.
        /// </summary>
        public BalanceOfFortuneAvailable(IDictionary<string, object> dictionary, bool recovery)
        {
            if(!recovery)
            {
                BScreen = dictionary.GetBool("BScreen");
                MinChips = dictionary.GetLong("MinChips");
                MaxChips = dictionary.GetLong("MaxChips");
            }
            else
            {
                BasisFreeSpinCount = dictionary.GetInt("BasisFreeSpinCount");
                MoneyLeft = dictionary.GetDecimal("MoneyLeft");
            }
        }

        public long MinChips { get; private set; }
        public long MaxChips { get; private set; }
        public bool BScreen { get; private set; }
        public int BasisFreeSpinCount { get; private set; }
        public decimal MoneyLeft { get; private set; }
    }
}
