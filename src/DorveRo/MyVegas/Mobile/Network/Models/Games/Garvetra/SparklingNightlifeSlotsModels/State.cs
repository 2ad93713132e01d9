/*
 * Game-specific slots state that registers an instant-free-spins component and then parses the
 * final symbol grid and the balance offers into BOFA. The offers are taken from the first
 * FreeSpinState entry when one exists, and otherwise from the recovered BalanceOfFortuneState
 * list.
 */
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels
{
    public class State : Models.Games.SlotsModels.State
    {
		public BalanceOfFortuneAvailable[] BOFA;

        public State() : base()
        {
            Init();
        }

        public State(IDictionary<string, object> dictionary) : base (dictionary)
        {
            // The component is added before parsing, matching the order used in SpinResult.
            Init();
            FromDictionary(dictionary);
        }

        public int[][] FinalReelsBySymbolIndex { get; private set; }

        public void Init()
        {
            ModelComponents.Add( new InstantFreeSpinsState() );
        }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);
            FinalReelsBySymbolIndex = dictionary.GetEnumerable("FinalReelsBySymbolIndex").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();

            var fsStateEnumerable = dictionary.GetEnumerable("FreeSpinState").Select
            (
                x => x.AsObjectDictionary()
            ).ToArray();

            // Example: if FreeSpinState has one entry, its BalanceOfFortuneAvailable list is read
            // as offers (recovery false); if it has none, BalanceOfFortuneState is read as
            // recovery records.
            if(fsStateEnumerable != null && fsStateEnumerable.Length > 0)
            {
                BOFA = fsStateEnumerable[0].GetEnumerable("BalanceOfFortuneAvailable").Select
                (
                    x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)
                ).ToArray();
            }
            else
            {
	            BOFA = dictionary.GetEnumerable("BalanceOfFortuneState").Select
               (
                   x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), true)
               ).ToArray();
            }
        }

        public void ClearFreeSpinState()
        {
            // This nulls the base FreeSpinState property, while BOFA is left as it is.
            FreeSpinState = null;
        }
    }
}
