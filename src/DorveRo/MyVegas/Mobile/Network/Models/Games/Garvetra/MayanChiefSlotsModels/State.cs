/*
 * Slots state for this game that also carries the BOFA array. BOFA is read from the free-spin data
 * when any is present, and from the top-level balance data otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Network;


namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels
{
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
        public BalanceOfFortuneAvailable[] BOFA;
        public State()
        {
            Init();
        }

        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }

        /// <summary>
        /// Each call adds another InstantFreeSpinsState to ModelComponents, so each constructor
        /// calls it exactly once.
        /// </summary>
        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
        }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
       
            IDictionary<string, object>[] FreespinsData = dictionary.GetEnumerable("FreeSpinState")
               .Select(x => x.AsObjectDictionary()).ToArray();
            // Free-spin data takes priority. Entries then come from the first FreeSpinState
            // element, with false passed to each BalanceOfFortuneAvailable; otherwise they come
            // from BalanceOfFortuneState, with true passed.
            if (FreespinsData != null && FreespinsData.Length > 0)
            {
                BOFA = FreespinsData[0].GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
            }
            else
            {
                BOFA = dictionary.GetEnumerable("BalanceOfFortuneState").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(),true)).ToArray();
            }
            
            // BOFA is set before the base class parses the rest of the dictionary.
            base.FromDictionary(dictionary);
        }

        public void ClearFreeSpinState()
        {
            FreeSpinState = null;
        }
    }
}
