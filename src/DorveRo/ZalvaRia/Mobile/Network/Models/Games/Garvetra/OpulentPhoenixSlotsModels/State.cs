namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels
{
    using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
    using DorveRo.Network;
    using System.Collections.Generic;
    using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels;

    /// <summary>
    /// Contains slot specific state information.
    /// </summary>
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
        /// <summary>
        /// Gets the phoenix feature state in the response.
        /// </summary>
        /// <value>The phoenix feature state.</value>
        public PhoenixFeature PhoenixFeature { get; private set; }

        /// <summary>
        /// Init runs in both constructors so the instant free spins component is always present
        /// before FromDictionary reads into it.
        /// </summary>
        public State() {
            Init();
        }

        /// <summary>
        /// Creates a new <see cref="State"/> object from the provided JSON.
        /// </summary>
        /// <param name="dictionary">The JSON dictionary containing the data.</param>
        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            this.FromDictionary(dictionary);
        }

        public void Init()
        {
            ModelComponents.Add(new InstantFreeSpinsState());
        }

        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);

            // PhoenixFeature keeps its previous value (null on a new object) when the key is
            // absent.
            if (dictionary.ContainsKey("PhoenixFeature"))
            {
                this.PhoenixFeature = new PhoenixFeature(dictionary.GetObjectDictionary("PhoenixFeature"));
            }
        }

        public void ClearFreeSpinState ()
        {
            FreeSpinState = null;
        }
    }
}
