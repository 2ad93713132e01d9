/*
 * Plays an Animator state on one configured target symbol when it is highlighted, and a second
 * state at cleanup, using the slot symbol's State string as a latch. ShowHighlight sets State to
 * "Looping" after starting the first animation. SlotSymbolStrategy.ShowHighlight skips every
 * sub-strategy while State is non-empty, and this class's ShowHighlight also exits early then, so
 * the loop starts only once. CleanUp plays the closing animation and clears State, which reopens
 * the highlight path. An optional ActiveStates list limits highlighting to certain values of the
 * game model's "CurrentState".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public class AnimateLoopingSymbolSubStrategy : ASlotSymbolSubStrategy
    {
        #region Properties

        public ASlotSymbolStrategy SlotSymbol { get; set; }
        public string TargetSymbol { get; set; }
        public string AnimateState1 { get; set; }
        public string AnimateState2 { get; set; }
        public List<string> ActiveStates { get; set; }

        #endregion

        #region Event Handlers

        public override void Init(ASlotSymbolStrategy slotSymbolStrategy)
        {
            SlotSymbol = slotSymbolStrategy;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the first parameter is used; an empty array leaves the current target unchanged.
        /// </summary>
        public void SetTargetSymbol(string[] parameters)
        {
            if (parameters.Length > 0)
            {
                TargetSymbol = parameters[0];
            }
        }

        public void ClearTargetSymbol()
        {
            TargetSymbol = string.Empty;
        }

        /// <summary>
        /// Looks the name up in the stored SlotSymbol's SymbolDictionary. An unknown name or a null
        /// dictionary does nothing and logs nothing, while a symbol object without an Animator is
        /// logged. The Animator is enabled before Play so the state actually runs on a disabled
        /// component.
        /// </summary>
        public void Animate(string symbol, string animation)
        {
            if (this.SlotSymbol != null && this.SlotSymbol.SymbolDictionary != null && this.SlotSymbol.SymbolDictionary.ContainsKey(symbol))
            {
                var animator = this.SlotSymbol.SymbolDictionary[symbol].GetComponent<Animator>();
                if (animator != null)
                {
                    animator.enabled = true;
                    animator.Play(animation);
                }
                else
                {
                    PSLog.LogError("SYMBOL: " + symbol + " does not have an animator.");
                }
            }
        }

        public override IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public override IEnumerator HideSymbolOverlay(ASlotSymbolStrategy slotSymbol)
        {
            yield return null;
        }

        public override IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
        {
            // Stores the passed symbol so Animate looks up the same symbol that is being
            // highlighted.
            SlotSymbol = slotSymbol;
            bool okToAnimate = true;
            // An existing State means an animation is already latched for this symbol, so nothing
            // new starts.
            if (!string.IsNullOrEmpty(slotSymbol.State))
            {
                yield break;
            }
            // With ActiveStates null or empty, every game state qualifies. Otherwise an empty
            // "CurrentState" blocks the animation, and any other value must exactly match an
            // entry.
            if (ActiveStates != null && ActiveStates.Count > 0)
            {
                string curState = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<string>("CurrentState", string.Empty);
                if (string.IsNullOrEmpty(curState))
                {
                    okToAnimate = false;
                }
                else
                {
                    okToAnimate = ActiveStates.Any(x => x == curState);
                }
             
            }
            if (okToAnimate == false)
            {
                yield break;
            }
            if (!string.IsNullOrEmpty(slotSymbol.State))
            {
                Debug.Log(slotSymbol.State);
                Animate(slotSymbol.CurrentSymbolName, slotSymbol.State);
            }
            else if (!string.IsNullOrEmpty(TargetSymbol) && this.SlotSymbol.CurrentSymbolName == TargetSymbol)
            {
                if (!string.IsNullOrEmpty(AnimateState1))
                {
                    Debug.Log(slotSymbol.State);
                    Animate(slotSymbol.CurrentSymbolName, AnimateState1);
                    // Latches the symbol so later highlight calls are skipped until CleanUp clears
                    // State.
                    slotSymbol.State = "Looping";
                }
            }
            yield return null;
        }

        /// <summary>
        /// A State2 value on the symbol takes precedence over AnimateState2. Either way, State is
        /// reset afterwards, even if nothing was played.
        /// </summary>
        public override IEnumerator CleanUp(ASlotSymbolStrategy slotSymbol)
        {
            SlotSymbol = slotSymbol;
            if (!string.IsNullOrEmpty(slotSymbol.State2))
            {
                Animate(slotSymbol.CurrentSymbolName, slotSymbol.State2);
            }
            else if (!string.IsNullOrEmpty(TargetSymbol) && this.SlotSymbol.CurrentSymbolName == TargetSymbol)
            {
                if (!string.IsNullOrEmpty(AnimateState2))
                {
                    Animate(slotSymbol.CurrentSymbolName, AnimateState2);
                }
            }
            //clear current state
            slotSymbol.State = null;
            yield return null;
        }

        #endregion
    }
}
