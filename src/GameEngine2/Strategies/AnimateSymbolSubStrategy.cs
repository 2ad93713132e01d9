/*
 * Plays Animator states on one slot's symbol objects as highlights are shown and hidden. Each call
 * stores the slot it is given in SlotSymbol, and Animate then looks the symbol object up in that
 * slot's SymbolDictionary and plays the named state. ShowHighlight first checks the slot's State
 * and the model's CurrentState against ActiveStates, then plays AnimateState1 only when the
 * current symbol name equals TargetSymbol. HideHighlight plays the slot's State2 or AnimateState2
 * without any state check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// Plays AnimateState1 on the target symbol when highlighted and AnimateState2 when the
    /// highlight is hidden; unlike the looping variant it leaves State untouched.
    /// </summary>
    public class AnimateSymbolSubStrategy : ASlotSymbolSubStrategy
    {
        #region Properties

        /// <summary>
        /// Init, ShowHighlight and HideHighlight each overwrite this, so Animate uses the slot from
        /// the latest of those calls.
        /// </summary>
        public ASlotSymbolStrategy SlotSymbol { get; set; }
        public string TargetSymbol { get; set; }
        public string AnimateState1 { get; set; }
        public string AnimateState2 { get; set; }
        /// <summary>
        /// A null or empty list turns the CurrentState check off.
        /// </summary>
        public List<string> ActiveStates { get; set; }

        #endregion

        #region Event Handlers

        public override void Init(ASlotSymbolStrategy slotSymbolStrategy)
        {
            SlotSymbol = slotSymbolStrategy;
        }

        #endregion

        #region Public Methods

        public void SetTargetSymbol(string[] parameters)
        {
            // Only the first parameter is used; an empty array leaves the existing target
            // unchanged.
            if (parameters.Length > 0)
            {
                TargetSymbol = parameters[0];
            }
        }

        public void ClearTargetSymbol()
        {
            // With an empty target the target branches of ShowHighlight and HideHighlight never
            // match, so only State2 can still animate on hide.
            TargetSymbol = string.Empty;
        }

        public void Animate(string symbol, string animation)
        {
            // A symbol missing from the dictionary is skipped without a log; only a missing
            // Animator is reported.
            if (this.SlotSymbol != null && this.SlotSymbol.SymbolDictionary != null && this.SlotSymbol.SymbolDictionary.ContainsKey(symbol))
            {
                var animator = this.SlotSymbol.SymbolDictionary[symbol].GetComponent<Animator>();
                if (animator != null)
                {
                    // The animator is enabled before Play so that a disabled component still runs
                    // the requested state.
                    animator.enabled = true;
                    animator.Play(animation);
                }
                else
                {
                    PSLog.LogError("SYMBOL: " + symbol + " does not have an animator.");
                }
            }
        }

        /// <summary>
        /// Overlays are not used by this sub strategy; each call yields once and ends.
        /// </summary>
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
            SlotSymbol = slotSymbol;
            bool okToAnimate = true;
            // A slot with State set is skipped, so the State branch below is never reached.
            if (!string.IsNullOrEmpty(slotSymbol.State))
            {
                yield break;
            }
            // ActiveStates restricts animation to the listed model CurrentState values; an empty
            // CurrentState blocks it.
            if (ActiveStates != null && ActiveStates.Count > 0)
            {
                // The key is read with an empty default, so a model without CurrentState blocks
                // animation whenever ActiveStates is set.
                string curState = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<string>("CurrentState", string.Empty);
                if (string.IsNullOrEmpty(curState))
                {
                    okToAnimate = false;
                }
                else
                {
                    // The comparison is exact and case sensitive; for example ActiveStates
                    // ["FreeSpins"] animates with CurrentState "FreeSpins" but not with "Base".
                    okToAnimate = ActiveStates.Any(x => x == curState);
                }
            }
            if (okToAnimate == false)
            {
                yield break;
            }
            if (!string.IsNullOrEmpty(slotSymbol.State))
            {
                Animate(slotSymbol.CurrentSymbolName, slotSymbol.State);
            }
            else if (!string.IsNullOrEmpty(TargetSymbol) && this.SlotSymbol.CurrentSymbolName == TargetSymbol)
            {
                if (!string.IsNullOrEmpty(AnimateState1))
                {
                    Animate(slotSymbol.CurrentSymbolName, AnimateState1);
                }
            }
            yield return null;
        }

        public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            SlotSymbol = slotSymbol;
            // State2, when set, replaces AnimateState2 for every symbol, not just the target.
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
            yield return null;
        }

        #endregion
    }
}
