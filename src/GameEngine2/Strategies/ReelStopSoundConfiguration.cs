/*
 * Holds settings for a reel stop sound: a sound name and a custom event name, both empty by
 * default, an initially empty list of indices, and a minimum symbol count of 1. It adds no
 * behaviour to its base view strategy.
 */
using UnityEngine;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
    public class ReelStopSoundConfiguration : AViewStrategy
    {
        private string soundName = string.Empty;
        public string SoundName { get { return soundName; } set { soundName = value; } }

        private string fireCustomEvent = string.Empty;
        public string FireCustomEvent { get { return fireCustomEvent; } set { fireCustomEvent = value; } }

        private List<int> validIndices = new List<int>{ };
        public List<int> ValidIndices { get { return validIndices; } set { validIndices = value; } }

        protected int minimumSymbolCount = 1;
        public int MinimumSymbolCount { get { return minimumSymbolCount; } set { minimumSymbolCount = value; } }
    }

}
