/*
 * Promotion record built from an already parsed JSON object: FromJson casts it to a string-keyed
 * dictionary, and FromDictionary copies Duration, Group, Id and Until from it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DorveRo.Network;

using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
    /// <summary>
    /// Represents a promotion
    /// </summary>
    public class Promo : IPromo, IJsonParser
    {
    	public Promo() { }

		public void FromJson(object parsedJson)
		{
			// Any object that is not an IDictionary<string, object> makes this cast throw.
			this.FromDictionary((IDictionary<string, object>)parsedJson);
		}

    	[JsonProperty]
		public TimeSpan? Duration { get; set; }

        [JsonProperty]
        public string Group { get; set; }

        /// <summary>
        /// If the promo to be displayed
        /// </summary>
        [JsonProperty]
        public string Enabled { get; set; }

        ///<inheritdoc/>
        [JsonProperty]
        public string Id { get; set; }

        ///<inheritdoc/>
        [JsonProperty]
        public DateTime? Until { get; set; }

		///<inheritdoc/>
		public void FromDictionary(IDictionary<string, object> dictionary)
		{ 
        	// Enabled is not read here, so it keeps whatever value it already had.
        	Duration = dictionary.GetNullableTimeSpan("Duration");

            Group = dictionary.GetString("Group");

			Id = dictionary.GetString("Id");

			Until = dictionary.GetNullableDateTime("Until");
		}
	}
}
