/*
 * Highlights a symbol by fading its current symbol object out and back in BlinkCount times within
 * BlinkDuration seconds, with each fade run as a separate coroutine. The most recent fade for each
 * slot symbol is kept in the coroutines dictionary, so BlinkCoroutineCleanup can stop it and
 * restore full opacity. Cleanup runs when a highlight starts, when it finishes and on
 * HideHighlight, so a restarted or hidden blink never leaves the symbol part-transparent. Symbols
 * qualify by name in SymbolNames or through a leading AllSymbolsName entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine2.Strategies
{
    internal class SymbolBlink : ASlotSymbolSubStrategy
    {
        protected float blinkDuration = 1f;
        public float BlinkDuration { get { return blinkDuration; } set { blinkDuration = value; } }

        protected int blinkCount = 1;
        public int BlinkCount { get { return blinkCount; } set { blinkCount = value; } }

        // One entry per symbol, since one instance can serve every symbol on the reels.
        Dictionary<ASlotSymbolStrategy, Coroutine> coroutines = new Dictionary<ASlotSymbolStrategy, Coroutine>();

        protected List<string> symbolNames = new List<string>();
        public override List<string> SymbolNames 
        { 
            get {return symbolNames;} 
            set {symbolNames = value;} 
        }

        public SymbolBlink()
        {

        }

        public override void Init(ASlotSymbolStrategy slotSymbol)
        {
        }

        public override IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
        {
            // Stops any blink still running for this symbol from an earlier highlight before a new
            // one starts.
            BlinkCoroutineCleanup(slotSymbol);

            GameObject symbol = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];

            if (SymbolNames.Contains(slotSymbol.CurrentSymbolName) || SymbolNames[0] == AllSymbolsName)
            {
                if (symbol.activeInHierarchy)
                {
                    // Each blink is one fade out plus one fade in, so the duration is split into 2
                    // × BlinkCount fades. For example, BlinkDuration 1 and BlinkCount 2 give 0.25
                    // s per fade, four fades in all. With BlinkCount 0 the quotient is infinite,
                    // but the loop never runs.
                    float fadeDuration = (BlinkDuration / 2f / BlinkCount);
                    GameObject symbolObject = null;

                    if (slotSymbol.SymbolDictionary.ContainsKey(slotSymbol.CurrentSymbolName))
                    {
                        symbolObject = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
                    }

                    if (symbolObject != null)
                    {
                        for (int i = 0; i < BlinkCount; i++)
                        {
                            // Stored under the symbol so BlinkCoroutineCleanup can stop
                            // these fades.
                            coroutines[slotSymbol] = StartCoroutine(GameObjectUtilities.Fade(symbolObject, fadeDuration, 1f, 0f, true));
                            yield return coroutines[slotSymbol];

                            coroutines[slotSymbol] = StartCoroutine(GameObjectUtilities.Fade(symbolObject, fadeDuration, 0f, 1f, true));
                            yield return coroutines[slotSymbol];
                        }
                    }
                }
            }
            // Resets alpha to 1 once the blinks end, and also when the symbol did not qualify.
            BlinkCoroutineCleanup(slotSymbol);
        }

        public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
        {
            // Interrupts the fade in progress and snaps the symbol back to full opacity.
            BlinkCoroutineCleanup(slotSymbol);
            yield return null;
        }

        protected IEnumerator Blink(ASlotSymbolStrategy slotSymbol)
        {
           
            float fadeDuration = (BlinkDuration / 2f / BlinkCount);
            GameObject symbolObject = null;

            if (slotSymbol.SymbolDictionary.ContainsKey(slotSymbol.CurrentSymbolName))
            {
                symbolObject = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
            }

            if (symbolObject != null)
            {
                for (int i = 0; i < BlinkCount; i++ )
                {
                    coroutines[slotSymbol] = StartCoroutine(GameObjectUtilities.Fade(symbolObject, fadeDuration, 1f, 0f, true));
                    yield return coroutines[slotSymbol];

                    coroutines[slotSymbol] = StartCoroutine(GameObjectUtilities.Fade(symbolObject, fadeDuration, 0f, 1f, true));
                    yield return coroutines[slotSymbol];
                }
            }
        }

        protected void ResetSymbolAlpha(ASlotSymbolStrategy slotSymbol)
        {
            GameObject symbolObject = null;

            if (slotSymbol.SymbolDictionary.ContainsKey(slotSymbol.CurrentSymbolName))
            {
                symbolObject = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
            }

            if (symbolObject != null)
            {
                GameObjectUtilities.SetAlpha(symbolObject, 1f, true);
            }
        }

        /// <summary>
        /// Only the latest fade started for the symbol is stored, which is the one currently
        /// running. Stopping it halts the visible fading, and the alpha reset that follows undoes
        /// any partial fade.
        /// </summary>
        protected void BlinkCoroutineCleanup(ASlotSymbolStrategy slotSymbol)
        {
            Coroutine coroutine;
            if (coroutines.TryGetValue(slotSymbol, out coroutine) && coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            ResetSymbolAlpha(slotSymbol);
        }
    }
}
