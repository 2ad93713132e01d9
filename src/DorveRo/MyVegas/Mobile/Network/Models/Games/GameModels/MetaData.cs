/*
 * Abstract game metadata filled from parsed JSON: FromJson and the dictionary constructor both
 * route into the virtual FromDictionary, while state lookup defaults to null and payline layout is
 * left abstract for subclasses.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels
{
	public abstract class MetaData : IJsonParser,IGameModelsMetaData
    {
		public MetaData()
        {
        }

        public MetaData(string gameToLaunch) 
        {
            GameToLaunch = gameToLaunch;
        }

        /// <summary>
        /// The virtual call here runs a derived override before the derived constructor body has
        /// set any of its own fields.
        /// </summary>
        public MetaData(IDictionary<string, object> dictionary)
        {
            FromDictionary(dictionary);
        }

        [JsonProperty]
        public string GameToLaunch { get; set; }

		public Common Common { get; protected set; }

		public virtual void SetState(IGameModelsState newState)
		{
		}

		public virtual IGameModelsState GetState(string stateName)
		{
			return null;
		}

        public void FromJson(object parsedJson)
        {
            FromDictionary((Dictionary<string, object>) parsedJson);
        }

        protected virtual void FromDictionary(IDictionary<string, object> dictionary)
        {
        }

		public abstract IPaylineDisplayConfig GetPaylineDisplayConfig();

		public abstract List<List<int>> GetSlotPaylines();
    }
}
