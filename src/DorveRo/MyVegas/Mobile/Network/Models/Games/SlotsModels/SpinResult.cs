/*
 * Holds one parsed slot spin result: reel stops, symbol grids, optional padding rows, the PLW
 * array with its summed payout, and bonus components. FromJson casts its input and hands it to
 * FromDictionary. FromDictionary fills the properties and also has side effects: it forwards any
 * Progressive array to the global progressive controller and stores the F flag in PlayerPrefs.
 * Components must already be in BonusComponents before parsing, because FromDictionary here only
 * updates them and never adds any.
 */
using System.Collections.Generic;
using DorveRo.Network;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class SpinResult : ISpinResult, IJsonParser
    {
        public SpinResult() {
            BonusComponents = new List<ISlotsModelComponent>();
        }

        public SpinResult(IDictionary<string, object> dictionary)
        {
            BonusComponents = new List<ISlotsModelComponent>();
        }

        [JsonProperty("Common")]
        public Common Common { get; protected set; }

        public long TotalPayout { get; protected set; }
        
        public int[] ReelIndices { get; protected set; }

        public int[][] SpinResultPaddingBefore { get; protected set; }

        public int[][] SpinResultPaddingAfter { get; protected set; }

        public int[][] ReelsBySymbolIndex { get; set; }
        
        public long[] PLW { get; protected set; }
        public string[] Suits { get; protected set; }
        public IList<ISlotsModelComponent> BonusComponents { get; protected set; }

        /// <summary>
        /// Returns the first component whose runtime type is T or derives from it, or default(T)
        /// (null for a reference type) when none matches.
        /// </summary>
        public T getComponent<T>() where T : ISlotsModelComponent
        {
            foreach (var component in BonusComponents)
            {
                if (component is T) return (T)component;
            }
            return default(T);
        }

        public void FromJson(object parsedJson)
        {
            // A parsed value that is not a Dictionary<string, object> throws InvalidCastException
            // here.
            this.FromDictionary((Dictionary<string, object>) parsedJson);
        }

        public virtual void FromDictionary(IDictionary<string, object> dictionary)
        {
            Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
            // The JSON key is ReelIndex (singular), while the property is ReelIndices.
            ReelIndices = dictionary.GetEnumerable("ReelIndex").Select(x=>x.AsInt()).ToArray();
            ReelsBySymbolIndex = dictionary.GetEnumerable("ReelsBySymbolIndex").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
            
            // Padding is optional; when the key is absent, the property keeps its previous value,
            // which is null on a fresh instance.
            if (dictionary.ContainsKey("SpinResultPaddingBefore"))
            {
                SpinResultPaddingBefore = dictionary.GetEnumerable("SpinResultPaddingBefore").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();    
            }

            if (dictionary.ContainsKey("SpinResultPaddingAfter"))
            {
                SpinResultPaddingAfter = dictionary.GetEnumerable("SpinResultPaddingAfter").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
            }

            if (dictionary.ContainsKey("PLW"))
            {
                DeserializePLW(dictionary.GetEnumerable("PLW").Select(x => x.AsLong()).ToArray());
            }
            else
            {
                // Without a PLW key both values are reset, so a reused instance does not keep an
                // earlier payout.
                PLW = new long[0];
                TotalPayout = 0;
            }

            if (dictionary.ContainsKey("ReelSpinEvents"))
            {
                var events = dictionary.GetEnumerable("ReelSpinEvents").ToArray();

                if (events.Length > 0)
                {
                    // Only the first event is read and later ones are ignored; every component
                    // parses that same dictionary.
                    var firstEvent = events[0].AsObjectDictionary();
                    foreach (var component in BonusComponents)
                    {
                        component.FromDictionary(firstEvent);
                    }
                }
            }

            if (dictionary.ContainsKey("Progressive"))
            {
                var progressivesArray = dictionary.GetEnumerable("Progressive").ToArray();
                global::MetaControllers.GetInstance().ProgressiveController.setSpinResult(progressivesArray);
            }

            // The stored FTUE preference changes only when F is present; if F is absent, the
            // earlier stored value stays.
            if (dictionary.ContainsKey("F"))
            {
                bool showTutorial = dictionary.GetBool("F");
                if (showTutorial)
                {
                    PlayerPrefs.SetString("FTUE", "on");
                    PlayerPrefs.Save();
                }
                else
                {
                    PlayerPrefs.SetString("FTUE", "off");
                    PlayerPrefs.Save();
                }
            }
        }

        public virtual void DeserializePLW(long[] plwObject)
        {
            // Reads PLW as consecutive groups of three and sums the middle entry of each. Example:
            // [4, 50, 2, 7, 20, 1] gives 50 + 20 = 70.
            PLW = plwObject;
            TotalPayout = 0;
            for (int i = 0; i < PLW.Length; i = i + 3)
            {
                TotalPayout += PLW[i + 1];
            }
        }
    }
}
