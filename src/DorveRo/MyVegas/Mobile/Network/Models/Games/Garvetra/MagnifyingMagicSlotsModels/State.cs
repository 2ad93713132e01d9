/*
 * Extends the shared slots state with a list of vanishing symbol indices and registers an instant
 * free-spins component in ModelComponents whenever an instance is constructed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels
{
    public class State : SlotsModels.State
    {
        /// <summary>
        /// The name the metadata gives this state in GetState.
        /// </summary>
        public const string KEY = "SlotsState";

        public List<int> VanishingSymbolIndices;
          
        public State()
        {
            Init();
        }

        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            // Init runs before FromDictionary in this constructor, so the free-spin component is
            // already registered when the fields are parsed.
            Init();
            FromDictionary(dictionary);
        }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);
			
            if (dictionary.ContainsKey("VanishingSymbolIndices"))
            {
                // The whole dictionary is round-tripped through JSON so that Newtonsoft can turn
                // the nested value into a typed list through the wrapper class; when the key is
                // absent the field is left unchanged.
                string serialObject = JsonConvert.SerializeObject(dictionary);
                VanishingSymbolIndicesWrapper sdr = JsonConvert.DeserializeObject<VanishingSymbolIndicesWrapper>(serialObject);
                VanishingSymbolIndices = sdr.VanishingSymbolIndices;
            }
        }

        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
        }

		/// <summary>
		/// Only FreeSpinState is cleared; the vanishing indices and the other state stay as they
		/// are.
		/// </summary>
		public void ClearFreeSpinState () {
			FreeSpinState = null;
		}
    }
}
