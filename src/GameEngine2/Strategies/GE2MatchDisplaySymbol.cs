/*
 * Represents one match-count symbol whose visibility and reveal effects are driven by a manager
 * through coroutines. Show switches a linked GameObject on or off. Each reveal first makes the
 * symbol visible and then plays the configured animation, but only when both an animation
 * controller and a non-empty animation name are set. The normal reveals also post a sound event,
 * while the recovery reveals play only their recovery animations.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class GE2MatchDisplaySymbol : 
        AGE2MatchDisplaySymbol
    {
        /// <summary>
        /// Enables trace lines that include the name of this component's GameObject.
        /// </summary>
        protected bool debugOutput = false;
        /// <summary>
        /// The pair count this symbol stands for; the manager compares each match's pair count
        /// against it.
        /// </summary>
        protected int matchCount = 0;

        /// <summary>
        /// The object that Show switches. When it is null, Show only logs, and the reveals still
        /// post their sound and play their animation.
        /// </summary>
        protected GameObject matchDisplaySymbolObject = null;




        //
        //
        // PROPERTIES...
        //
        //
        #region PROPERTIES...

        public bool DebugOutput
        {
            get { return debugOutput; }
            set { debugOutput = value; }
        }

        public override int MatchCount
        {
            get { return matchCount; }
            set { matchCount = value; }
        }

        public GameObject MatchDisplaySymbolObject
        {
            get { return matchDisplaySymbolObject; }
            set { matchDisplaySymbolObject = value; }
        }

        /// <summary>
        /// A reveal animation plays only when this controller and the matching animation name are
        /// both set; otherwise the reveal just shows the object.
        /// </summary>
        public AAnimationControllerStrategy AnimationControllerStrategy { get; set; }
        public string AnimationNameRevealActivated { get; set; }
        public string AnimationNameRevealNotActivated { get; set; }
        public string AnimationNameRecoverActivated { get; set; }
        public string AnimationNameRecoverNotActivated { get; set; }
        /// <summary>
        /// Posted only by the normal reveals; a null or empty name posts nothing.
        /// </summary>
        public string AudioNameRevealActivated { get; set; }
        public string AudioNameRevealNotActivated { get; set; }
        #endregion




        //
        //
        // LIFECYCLE...
        //
        //
        #region LIFECYCLE...
        public void OnDestroy()
        {
        }
        #endregion




        //
        //
        // INIT/RESET...
        //
        //
        #region INIT/RESET...
        protected virtual void DoInit()
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchDisplaySymbol.Init: " + gameObject.name);
            }
        }


        public override IEnumerator Init()
        {
            // DoInit runs synchronously when the coroutine first advances, before the one-frame
            // yield.
            DoInit();
            
            yield return null;
        }

        public override IEnumerator Reset()
        {
            // Holds no state to clear, so it only yields one frame.
            yield return null;
        }
        #endregion


        
        //
        //
        // SHOW...
        //
        //
        #region SHOW...
        public override IEnumerator Show(bool show)
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchDisplaySymbol.ShowSymbol (" + show + "): " + gameObject.name);
            }

            // A missing object is skipped, so callers still get the same one-frame yield.
            if (this.MatchDisplaySymbolObject != null)
            {
                this.MatchDisplaySymbolObject.SetActive(show);
            }
            yield return null;
        }
        #endregion


        //
        //
        // REVEAL...
        //
        //
        #region REVEAL...
        public override IEnumerator RevealActivated()
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchDisplaySymbol.RevealActivated: " + gameObject.name);
            }
            
            // The sound is posted before the symbol is shown, so both start in the same frame.
            PostSoundEvent(AudioNameRevealActivated);
            if (this.AnimationControllerStrategy != null &&
                AnimationNameRevealActivated != null && AnimationNameRevealActivated.Length > 0)
            {
                // Showing comes first so the animation plays on a visible object. The animation
                // coroutine is awaited, so the manager's after-reveal wait starts only once it
                // ends.
                yield return StartCoroutine(Show(true));
                yield return StartCoroutine(AnimationControllerStrategy.Play(new string[] { AnimationNameRevealActivated }));
            }
            else
            {
                yield return StartCoroutine(Show(true));
            }

            yield return null;
        }

        public override IEnumerator RevealNotActivated()
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchDisplaySymbol.RevealNotActivated: " + gameObject.name);
            }
            // The not-activated sound is posted before showing, as in RevealActivated.
            PostSoundEvent(AudioNameRevealNotActivated);
            if (this.AnimationControllerStrategy != null &&
                AnimationNameRevealNotActivated != null && AnimationNameRevealNotActivated.Length > 0)
            {
                yield return StartCoroutine(Show(true));
                yield return AnimationControllerStrategy.Play(new string[]{AnimationNameRevealNotActivated});
            }
            else
            {
                yield return StartCoroutine(Show(true));
            }

            yield return null;
        }
        #endregion




        //
        //
        // RECOVER...
        //
        //
        #region RECOVER...
        public override IEnumerator RecoveryRevealActivated()
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchDisplaySymbol.RecoveryRevealActivated: " + gameObject.name);
            }
            // Recovery posts no sound; only the recovery animation name is checked.
            if (this.AnimationControllerStrategy != null &&
                AnimationNameRecoverActivated != null && AnimationNameRecoverActivated.Length > 0)
            {
                yield return StartCoroutine(Show(true));
                yield return StartCoroutine(AnimationControllerStrategy.Play(new string[] { AnimationNameRecoverActivated }));
            }
            else
            {
                yield return StartCoroutine(Show(true));
            }

            yield return null;
        }

        public override IEnumerator RecoveryRevealNotActivated()
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchDisplaySymbol.RecoveryRevealNotActivated: " + gameObject.name);
            }
            // The same show-then-animate order applies, using the not-activated recovery animation
            // name.
            if (this.AnimationControllerStrategy != null &&
                AnimationNameRecoverNotActivated != null && AnimationNameRecoverNotActivated.Length > 0)
            {
                yield return StartCoroutine(Show(true));
                yield return StartCoroutine(AnimationControllerStrategy.Play(new string[] { AnimationNameRecoverNotActivated }));
            }
            else
            {
                yield return StartCoroutine(Show(true));
            }

            yield return null;
        }
        #endregion


        #region SOUND...
        /// <summary>
        /// Null or empty names are ignored so symbols without configured audio stay silent;
        /// otherwise a SOUND_EVENT event is sent through the game manager singleton.
        /// </summary>
        protected virtual void PostSoundEvent(string soundName)
        {
            if(soundName != null && soundName.Length > 0)
            {
                SoundEventData soundEventData = new SoundEventData();
                soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                soundEventData.SoundName = soundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, soundEventData);
            }
        }
        #endregion
    }
}
