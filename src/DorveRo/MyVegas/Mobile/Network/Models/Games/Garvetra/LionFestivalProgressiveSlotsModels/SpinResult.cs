/*
 * Spin reply that adds this game's Balance of Fortune offers to the shared slots result. Both
 * constructors call Init, so each instance gets one InstantFreeSpinsSpinResult in BonusComponents
 * before any parsing.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels
{
    public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
    {
        public SpinResult() { Init(); }

        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }

        public BalanceOfFortuneAvailable[] BOFA;


        public void Init()
        {
            BonusComponents.Add(new InstantFreeSpinsSpinResult());
        }

        public override void FromDictionary(IDictionary<string, object> dictionary)
        {
            // BOFA stays null when the key is absent. Entries are parsed with recovery false, so
            // only BScreen, MinChips and MaxChips are filled. This game's fields are read before
            // the base parse runs.
            if (dictionary.ContainsKey("BalanceOfFortuneAvailable"))
            {
                BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable").
                Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
            }

            base.FromDictionary(dictionary);
        }
    }
}
