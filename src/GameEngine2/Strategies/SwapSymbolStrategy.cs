/*
 * Replaces slot symbols with a configured symbol asset (default "Wild") at the positions listed in
 * the reveal-outcome model, then toggles named post-effect children on that asset.
 * GetRevealOutcomeResult fetches the model, and ReelSetSymbolsToReveal turns the first
 * PossibleWildFeature entry's per-reel row indices into symbol objects. The swap coroutines call
 * SwapSymbolAsset for each symbol, which displays the swap symbol and enables one post effect.
 * ResetEffectsFromRevealOutcomeResult later switches every named post effect off again. ReelSet
 * must be assigned before any of these run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public class SwapSymbolStrategy : ASwapSymbolStrategy
	{
        #region PUBLIC VARIABLES
        /// <summary>
        /// Names of child transforms under the swap symbol's asset. While null, no post effect is
        /// toggled and no Animator is disabled.
        /// </summary>
        protected List<string> postEffectsParentName;

		protected string swapSymbolName = "Wild";
        #endregion PUBLIC VARIABLES

        #region PUBLIC GET / SET
        public override string SwapSymbolName
        {
            get { return swapSymbolName; }
            set { swapSymbolName = value; }
        }

        public override List<string> PostEffectsParentName 
        { 
            get { return postEffectsParentName; }
            set { postEffectsParentName = value; }
        }

        /// <summary>
        /// When true, a random name from PostEffectsParentName is enabled on each swap; otherwise
        /// the first name is always used.
        /// </summary>
        public bool DoRandomPostEffect { get; set; }
        #endregion PUBLIC GET / SET

        #region PUBLIC METHODS
        /// <summary>
        /// Swaps only the symbols on one reel, whose index comes from the first parameter.
        /// </summary>
        public override IEnumerator SwapSymbolAssetOnReelFromRevealOutcomeResult(string[] param)
        {
            RevealOutcomesModelStrategy result = GetRevealOutcomeResult();

            if (result == null)
            {
                PSLog.LogError("[SwapSymbolAssetFromRevealOutcomeResult] RevealOutcomeResult does not exist.");
                yield break;
            }

            if (ReelSet == null)
            {
				PSLog.LogError("[SwapSymbolAssetFromRevealOutcomeResult] Reel Set has no reference.");
				yield break;
            }

            int reelIndex = -1;
            // With no parameters reelIndex stays -1, so no symbol matches and only the per-symbol
            // frame waits run.
            if (param.Length > 0)
            {
                // Takes the single character at position 4 as the reel digit, e.g. "reel3" gives
                // 3, so only indices 0 to 9 can be expressed.
                string index = param[0].Substring(4, 1);
                // If the character is not a digit, TryParse sets reelIndex to 0, so reel 0 is
                // swapped.
                int.TryParse(index, out reelIndex);
            }

            List<ASlotSymbolStrategy> symbolsToSwap = ReelSetSymbolsToReveal(result);
            if (symbolsToSwap == null)
            {
                yield break;
            }

            foreach (ASlotSymbolStrategy symbol in symbolsToSwap)
            {
                if (symbol.ReelIndex == reelIndex)
                {
                    yield return StartCoroutine(SwapSymbolAsset(symbol));
                }

                // Waits one frame per listed symbol, whether or not it was swapped.
                yield return null;
            }
        }

        /// <summary>
        /// Swaps every listed symbol in order; each takes at least one frame because
        /// SwapSymbolAsset yields once.
        /// </summary>
        public override IEnumerator SwapAllSymbolAssetsFromRevealOutcomeResult()
        {
            RevealOutcomesModelStrategy result = GetRevealOutcomeResult();

            if (result == null)
            {
                PSLog.LogError("[SwapSymbolAssetFromRevealOutcomeResult] RevealOutcomeResult does not exist.");
                yield break;
            }

            if (ReelSet == null)
            {
				PSLog.LogError("[SwapSymbolAssetFromRevealOutcomeResult] Reel Set has no reference.");
				yield break;
            }

            List<ASlotSymbolStrategy> symbolsToSwap = ReelSetSymbolsToReveal(result);
            if (symbolsToSwap == null)
            {
                yield break;
            }

            foreach (ASlotSymbolStrategy symbol in symbolsToSwap)
            {
                yield return StartCoroutine(SwapSymbolAsset(symbol));
            }
        }

        /// <summary>
        /// The symbol must already hold an asset under SwapSymbolName. Otherwise only an error is
        /// logged and the coroutine still yields one frame.
        /// </summary>
        public override IEnumerator SwapSymbolAsset(ASlotSymbolStrategy symbol, bool showOverlay = false)
        {
            if (symbol.SymbolDictionary.ContainsKey(SwapSymbolName))
            {
                symbol.DisplaySymbol(SwapSymbolName, -1, -1, showOverlay);
                TogglePostEffectParent(symbol, true);
            }
            else
            {
                PSLog.LogError("[SwapSymbolAsset] Swap Symbol Name [ " + SwapSymbolName + " ] does not exist within Symbol Dictionary.");
            }
            yield return null;
        }

        /// <summary>
        /// Only turns post effects off; the displayed symbol is not changed back.
        /// </summary>
        public override IEnumerator ResetEffectsFromRevealOutcomeResult()
        {
            RevealOutcomesModelStrategy result = GetRevealOutcomeResult();

            // A missing or empty feature list ends silently here, unlike the swap methods, which
            // log an error.
            if (result == null || result.PossibleWildFeature == null || result.PossibleWildFeature.Length == 0)
            {
                yield break;
            }

            if (ReelSet == null)
            {
    			PSLog.LogError("[ResetEffects] Reel Set has no reference.");
    			yield break;
            }

            List<ASlotSymbolStrategy> symbolsToSwap = ReelSetSymbolsToReveal(result);
            if (symbolsToSwap == null)
            {
                yield break;
            }

            foreach (ASlotSymbolStrategy symbol in symbolsToSwap)
            {
                // Guards the dictionary lookup inside TogglePostEffectParent.
                if (symbol.SymbolDictionary.ContainsKey(SwapSymbolName))
                {
                    TogglePostEffectParent(symbol, false);
				}
            }
            yield return null;
        }
        #endregion PUBLIC METHODS

        #region PROTECTED METHODS
        /// <summary>
        /// Returns null when the model is missing or has no PossibleWildFeature array; an empty
        /// array is still returned.
        /// </summary>
        protected RevealOutcomesModelStrategy GetRevealOutcomeResult()
        {
            RevealOutcomesModelStrategy result  = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<RevealOutcomesModelStrategy>(string.Empty, string.Empty, true);

            if (result != null && result.PossibleWildFeature != null)
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Only the first PossibleWildFeature entry is read. Entry i of its jagged array lists row
        /// indices on reel i. For example, [[0,2],[],[1]] gives reel 0 rows 0 and 2, then reel 2
        /// row 1, in that order.
        /// </summary>
        protected List<ASlotSymbolStrategy> ReelSetSymbolsToReveal(RevealOutcomesModelStrategy result)
        {
            if (result == null || result.PossibleWildFeature == null || result.PossibleWildFeature.Length == 0)
            {
                return null;
            }

            if (ReelSet == null)
            {
                PSLog.LogError("[ReelSetSymbolsToReveal] Reel Set has no reference.");
                return null;
            }

            List<ASlotSymbolStrategy> symbols = null;

            int[][] perReelRowIndicesForOverlay = result.PossibleWildFeature[0].PerReelRowIndicesForOverlay;

            // A null row table returns null, which makes every caller stop without swapping.
            if (result.PossibleWildFeature[0].PerReelRowIndicesForOverlay != null)
            {
                symbols = new List<ASlotSymbolStrategy>();

                for (int i = 0; i < perReelRowIndicesForOverlay.Length; i++)
                {
                    // Reels are matched by position, so the row table must not have more entries
                    // than SlotReelStrategies.
                    ASlotReelStrategy slotReel = ReelSet.SlotReelStrategies[i];
                    foreach (int row in perReelRowIndicesForOverlay[i])
                    {
                        ASlotSymbolStrategy symbol = slotReel.GetSlotSymbol(row);
                        symbols.Add(symbol);
                    }
                }
            }    

            return symbols;
        }

        /// <summary>
        /// The Animator on the symbol object is disabled on both the enable and the disable path
        /// and is never re-enabled here.
        /// </summary>
        protected void TogglePostEffectParent(ASlotSymbolStrategy symbol, bool state)
        {
            if (PostEffectsParentName != null)
            {
                Animator animator = symbol.SlotSymbolObject.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.enabled = false;
                }

                // Disabling covers every configured name because the earlier random pick is not
                // remembered.
                if (!state)
                {
                    foreach (string parentName in PostEffectsParentName)
                    {
                        Transform effectsParent = symbol.SymbolDictionary[SwapSymbolName].transform.Find(parentName);
                        if (effectsParent != null)
                        {
                            effectsParent.gameObject.SetActive(state);
                        }
                    }
                    return;
                }
                
                // Random.Range with int arguments excludes the upper bound, so any index from 0 to
                // Count-1 can be chosen.
                string postEffectName = DoRandomPostEffect ? PostEffectsParentName[Random.Range(0,PostEffectsParentName.Count)] : PostEffectsParentName[0];

                // Transform.Find matches a child path under the swap symbol's asset; a missing
                // child is skipped.
                Transform parent = symbol.SymbolDictionary[SwapSymbolName].transform.Find(postEffectName);
                if (parent != null)
                {
                    parent.gameObject.SetActive(state);
                }
            }
        }
        #endregion PROTECTED METHODS
    }
}
