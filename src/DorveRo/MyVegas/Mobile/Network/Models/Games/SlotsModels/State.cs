/*
 * Holds the client-side state of a slot game: symbol names, the reel layout, valid payline wagers,
 * win celebration thresholds, spin padding, free-spin and super-free-spin counters, and a list of
 * pluggable model components. FromDictionary fills the fixed fields from a parsed server
 * dictionary and then passes the same dictionary to each component so it can read its own keys.
 * ApplySpinResult stores the result and lets each component that is also a state component update
 * this object. It then uses up one free spin if one was pending before those updates ran.
 * CheckBonusGame and getComponent scan the component list in order and stop at the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.Network;

using DorveRo.Network.Models.Games;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class State : GameModels.State
    {
        public State()
        {
            // Starts as an empty list so the loops in ApplySpinResult, CheckBonusGame,
            // getComponent and FromDictionary run zero times instead of failing on null.
            ModelComponents = new List<ISlotsModelComponent>();
        }

        public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
            // Empty here as well; the setter is protected, so outside code can add components to
            // this list but cannot replace it.
            ModelComponents = new List<ISlotsModelComponent>();
        }

        /// <summary>
        /// This class only reads or updates index 0; a null or empty array means no free spins are
        /// pending.
        /// </summary>
        [JsonProperty]
        public FreeSpinState[] FreeSpinState { get; set; }

        [JsonProperty] 
        public SuperFreeSpinState[] SuperFreeSpinState { get; set; }
        
        [JsonProperty]
        public ISpinResult LastSpinResult { get; protected set; }

        [JsonProperty]
        public IList<ISlotsModelComponent> ModelComponents { get; protected set; }

        [JsonProperty]
        public int[][] ReelsBySymbolIndex { get; protected set; }

        [JsonProperty]
        public IList<string> SymbolsAtIndexPosition { get; set; }

        [JsonProperty]
        public long[] ValidPaylineWagers { get; protected set; }

        [JsonProperty]
        public CelebrationThreshHolds[] celebrationThreshHolds { get; protected set; }

        [JsonProperty]
        public int[][] SpinResultPaddingBefore { get; protected set; }

        [JsonProperty]
        public int[][] SpinResultPaddingAfter { get; protected set; }

        /// <summary>
        /// Creates a one-element array from the package when no state exists; otherwise merges the
        /// package into the first entry and leaves any later entries untouched.
        /// </summary>
        public void ApplyFreeSpinPackageToState(FreeSpinPackage fsp)
        {
            if (FreeSpinState == null || FreeSpinState.Length == 0)
            {
                FreeSpinState = new[] { new FreeSpinState(fsp) };
            }
            else // only 1 supported atm
            {
                FreeSpinState[0].applyFreeSpinPackage(fsp);
            }
        }

        /// <summary>
        /// Same rule as ApplyFreeSpinPackageToState, applied to the super free spin array.
        /// </summary>
        public void ApplySuperFreeSpinPackageToState(SuperFreeSpinPackage sfsp)
        {
            if (SuperFreeSpinState == null || SuperFreeSpinState.Length == 0)
            {
                SuperFreeSpinState = new[] { new SuperFreeSpinState(sfsp) };
            }
            else // only 1 supported atm
            {
                SuperFreeSpinState[0].applySuperFreeSpinPackage(sfsp);
            }
        }

        public virtual void ApplySpinResult(ISpinResult result)
        {
            LastSpinResult = result;
            // Determine if the upcoming spin is a free spin before the components are applied
            var isFreeSpin = (FreeSpinState != null) && (FreeSpinState.Length > 0) && (FreeSpinState[0].NumRemainingFreeSpins > 0);

            // Apply spin result to the state, this should apply all the free spins received used
            // and trigger bonuses so the numRemainingFreeSpins will be correct at the end
            // of the following for loop
            foreach (var modelComponent in ModelComponents)
            {
                // Components that are not ISlotsStateComponent are skipped, and the order of the
                // list sets the order in which the rest change this state.
                var slotsStateModelComp = modelComponent as ISlotsStateComponent;
                if (slotsStateModelComp != null)
                {
                    slotsStateModelComp.ApplyState(result, this);
                }
            }

            // now that model has been overwriten, if we are using a free spin
            // subtract one from our numRemainingFreeSpins struct and delete entirely if 0
            if (isFreeSpin)
            {
                // The deduction uses the flag captured before the components ran. If 0 spins
                // remained before the spin and a component sets 10, nothing is deducted and 10
                // remain. If 1 remained and the components leave it at 1, the delta makes it 0 and
                // the array is dropped.
                FreeSpinState[0].applyFreeSpinDelta(-1);
                if (FreeSpinState[0].NumRemainingFreeSpins == 0)
                {
                    // Null rather than an empty array; the checks in this class treat both as
                    // meaning no free spins.
                    FreeSpinState = null;
                }
            }
        }

        /// <summary>
        /// Calls the callback only for the first SlotsBonusComponent whose HasTriggered is true, so
        /// at most one bonus starts per call. The data is passed with an "as" cast, so it arrives
        /// as null when GetData does not return a string-keyed dictionary.
        /// </summary>
        public void CheckBonusGame(Action<string, IDictionary<string, object>> activateAndInitBonus)
        {
            foreach(var component in ModelComponents)
            {
                var bonusComponent = component as SlotsBonusComponent;

                if(bonusComponent != null && bonusComponent.HasTriggered())
                {
                    activateAndInitBonus.Invoke(component.GetName(), component.GetData() as IDictionary<string, object>);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first component assignable to T, so with two matches the earlier one in the
        /// list wins. When nothing matches it returns default(T), which is null for reference
        /// types.
        /// </summary>
        public T getComponent<T>() where T : ISlotsModelComponent
        {
            foreach(var component in ModelComponents)
            {
                if(component is T)
                {
                    return (T) component;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Symbols, reels, celebration thresholds and valid wagers are read on every call. Padding
        /// is read only when its key exists, and the free-spin arrays only when their lists are
        /// non-null; otherwise the earlier values are kept.
        /// </summary>
        protected override void FromDictionary(IDictionary<string, object> dictionary)
        {
            SymbolsAtIndexPosition = dictionary.GetEnumerable("SymbolsAtIndexPosition").Select(x => x.AsString()).ToList();

            // Builds a jagged array with one inner int array per nested list in the source.
            ReelsBySymbolIndex = dictionary.GetEnumerable("ReelsBySymbolIndex").Select(x =>
                x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();

            if (dictionary.ContainsKey("SpinResultPaddingBefore"))
            {
                SpinResultPaddingBefore = dictionary.GetEnumerable("SpinResultPaddingBefore").Select(x =>
                x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
            }

            if (dictionary.ContainsKey("SpinResultPaddingAfter"))
            {
                SpinResultPaddingAfter = dictionary.GetEnumerable("SpinResultPaddingAfter").Select(x =>
                x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
            }

            if (dictionary.GetEnumerable("FreeSpinState") != null)
            {
                FreeSpinState = dictionary.GetEnumerable("FreeSpinState").Select(x => 
                    new FreeSpinState(x.AsObjectDictionary())).ToArray();
            }
            
            // The super free spin state is read from the key "SuperSpinState", not from a key
            // matching the property name.
            if (dictionary.GetEnumerable("SuperSpinState") != null)
            {
                SuperFreeSpinState = dictionary.GetEnumerable("SuperSpinState").Select(x => 
                    new SuperFreeSpinState(x.AsObjectDictionary())).ToArray();
            }

            // Thresholds sit one level down, in the "Entries" list of the
            // "WinCelebrationThresholds" object.
            celebrationThreshHolds = dictionary.GetObjectDictionary("WinCelebrationThresholds").GetEnumerable("Entries").Select(x => 
                new CelebrationThreshHolds(x.AsObjectDictionary())).ToArray();
            ValidPaylineWagers = dictionary.GetEnumerable("ValidPaylineWagers").Select(x => x.AsLong()).ToArray();

            foreach (var modelComponent in ModelComponents)
            {
                // Components parse last and receive the whole dictionary, not just a part of it.
                modelComponent.FromDictionary(dictionary);
            }
        }
    }
}
