/*
 * Parses a Bull Mystery spin reply into the shared slots spin result, adding two optional game
 * fields: the BalanceOfFortuneAvailable entries and the SuperWinMultiplier values. Both
 * constructors call Init, which attaches the instant free spins component. FromDictionary reads
 * the two game fields first and then passes the same dictionary to the base parser. Each
 * BalanceOfFortuneAvailable holds the four values of one entry.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using UnityEngine;


namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels
{
    public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
    {
        public BalanceOfFortuneAvailable[] BOFA;
        public int[] SuperWinMultiplier;

        /// <summary>
        /// Init runs here too, so a result built empty still carries the free spins component.
        /// </summary>
        public SpinResult() { Init(); }

        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary) 
        { 
            // The free-spin result component must exist before parsing, or HandleBonusEvents never
            // sees a trigger.
            Init(); 
            FromDictionary(dictionary);
        }

        /// <summary>
        /// Each call appends another component, so Init must run only once per instance.
        /// </summary>
        public void Init()
        {
            BonusComponents.Add(new InstantFreeSpinsSpinResult());
        }

        public override void FromDictionary(IDictionary<string, object> dictionary)
        {
            // Both fields are optional; when absent they stay null, so readers must check for
            // null.
            if (dictionary.ContainsKey("BalanceOfFortuneAvailable"))
            {
                BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary())).ToArray(); 
            }
            if (dictionary.ContainsKey("SuperWinMultiplier"))
            {
                // Each entry is converted on its own with AsInt.
                SuperWinMultiplier = dictionary.GetEnumerable("SuperWinMultiplier").Select(x => x.AsInt()).ToArray();
            }
            // The base fields are parsed last, after BOFA and SuperWinMultiplier have been set.
            base.FromDictionary(dictionary);
        }
    }
    
	public class BalanceOfFortuneAvailable
	{
        public BalanceOfFortuneAvailable()
        {
        }

		/// <summary>
		/// The four keys are read through the dictionary helpers for every entry.
		/// </summary>
		public BalanceOfFortuneAvailable(IDictionary<string, object> dictionary)
        {
            BScreen = dictionary.GetBool("BScreen");
            SuperSpins = dictionary.GetInt("SuperSpins");
            FreeSpinsRemainder = dictionary.GetInt("FreeSpinsRemainder");
            FreeSpins = dictionary.GetInt("FreeSpins");
        }

		/// <summary>
		/// The Bull Mystery MetaData treats BScreen on the first BOFA entry of the slots State as a
		/// pending Balance of Fortune bonus.
		/// </summary>
		public bool BScreen { get; private set; }
		
		public int SuperSpins { get; private set; }
		
		public int FreeSpinsRemainder { get; private set; }

        public int FreeSpins { get; private set; }
	}
}
