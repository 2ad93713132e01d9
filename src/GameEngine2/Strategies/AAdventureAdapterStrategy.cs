/*
 * Abstract contract for adventure-quest support in a game view. It covers the active adventure,
 * its remaining time and the server time offset, along with the introduction, progress and
 * node-complete visuals. Init, AutoDismissDialog and UpdateAdventures are coroutines, so a caller
 * must drive them with StartCoroutine or yield them.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.Network.Models;
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public abstract class AAdventureAdapterStrategy : AViewStrategy
    {
        public virtual int CurrentAdventureAccumulation { get; set; }
        /// <summary>
        /// These flags are virtual so a subclass can back them with its own fields.
        /// AdventureAdapterStrategy does this for these three, while CurrentAdventureAccumulation
        /// keeps the auto-property.
        /// </summary>
        public virtual bool PrepareCompletionDialog { get; set; }
        public virtual bool ShouldAccumulate { get; set; }
        public virtual bool IsInGame { get; set; }

        public abstract AdventureQuest CurrentAdventure();
        public abstract bool CurrentAdventureActive();
        public abstract System.TimeSpan CurrentAdventureTimeLeft();
        public abstract string CurrentAdventureTimeLeftString();
        public abstract System.TimeSpan AdventureServerTime();
        public abstract void ShowProgressDialog(string key = "");
        public abstract void PlayIntroduction();
        public abstract void PlayNodeCompleteEffect(Vector3 AccumulatorPosition);
        public abstract IEnumerator Init();
        public abstract IEnumerator AutoDismissDialog(AdventureQuest currentAdventure);
        public abstract IEnumerator UpdateAdventures();
    }
}
