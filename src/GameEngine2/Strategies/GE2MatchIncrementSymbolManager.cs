/*
 * Turns the pick history into a single number, the count of picks that have at least one PickValue
 * whose Alternate equals MatchCategory, and reveals symbols by comparing each symbol's MatchCount
 * with it. RevealActivated reveals symbols whose MatchCount equals the count, RevealAllActive
 * those at or below it and RevealAllInactive those above it. Each reveal method recomputes the
 * count from its own pickDefinitions and pickHistory arguments, so no count is stored between
 * calls and they can run in any order. Init, Reset and Show only fan the same call out to every
 * symbol without waiting for the symbols to finish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// Drives symbols by how many picks in the history carry this manager's category in any of
    /// their PickValues' Alternate field.
    /// </summary>
    public class GE2MatchIncrementSymbolManager :
        AGE2MatchIncrementSymbolManager
    {
        protected bool debugOutput = false;
        /// <summary>
        /// Compared with each PickValue.Alternate by ordinal string equality, so values that differ
        /// only in letter case count as different, and a null Alternate never matches a non-null
        /// category.
        /// </summary>
        protected string matchCategory = string.Empty;
        /// <summary>
        /// List order is reveal order, since every reveal method walks the filtered symbols in this
        /// order and awaits each one. Symbols with equal MatchCount are all revealed together,
        /// unlike the Find lookup in the count manager.
        /// </summary>
        protected List<AGE2MatchDisplaySymbol> matchIncrementSymbols = null;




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

        public override string MatchCategory
        {
            get { return matchCategory; }
            set { matchCategory = value; }
        }

        public override List<AGE2MatchDisplaySymbol> MatchIncrementSymbols
        {
            get { return matchIncrementSymbols; }
            set { matchIncrementSymbols = value; }
        }

        #endregion




        //
        //
        // RESET...
        //
        //
        #region RESET...
        public override IEnumerator Init()
        {
            // A missing list only logs a warning, so Init still completes after one frame.
            if (MatchIncrementSymbols != null)
            {
                MatchIncrementSymbols.ForEach(
                    delegate(AGE2MatchDisplaySymbol matchIncrementSymbol)
                    {
                        // Started without waiting, so symbol inits may still be running when this
                        // coroutine ends.
                        StartCoroutine(matchIncrementSymbol.Init());
                    });
            }
            else
            {
                Trace.TraceWarning("GE2MatchIncrementSymbolManager.Init:  No MatchCountSymbols configured.");
            }
            yield return null;
        }

        public override IEnumerator Reset()
        {
            // No null check here, so Reset throws if MatchIncrementSymbols was never assigned.
            MatchIncrementSymbols.ForEach(
                delegate(AGE2MatchDisplaySymbol matchIncrementSymbol)
                {
                    // Each symbol's Reset is started without waiting, as in Init.
                    StartCoroutine(matchIncrementSymbol.Reset());
                });
            yield return null;
        }
        #endregion




        //
        //
        // REVEALS...
        //
        //
        #region REVEALS...
        public override IEnumerator RevealActivated(
            PickDefinition[] pickDefinitions,
            PickIndexPair[] pickHistory,
            float waitBeforeReveal,
            float waitAfterReveal)
        {
            if (DebugOutput)
            {
                Trace.TraceInformation("GE2MatchIncrementSymbolManager.RevealActivated");
            }

            // A null symbol list, null or empty definitions, or a null or empty history falls
            // through to the final yield, so nothing is revealed and neither wait runs.
            if (MatchIncrementSymbols != null)
            {
                if (pickDefinitions != null && pickDefinitions.Length > 0)
                {
                    if (pickHistory != null && pickHistory.Length > 0)
                    {
                        // Ranges from zero to pickHistory.Length. Two history entries with the
                        // same PickIndex are counted twice if that pick carries the category.
                        int pickCount = 0;
                        for (int i = 0; i < pickHistory.Length; i++)
                        {
                            // Each PickIndex must be set and within pickDefinitions, otherwise
                            // Value or the array index throws.
                            PickDefinition historyPick = pickDefinitions[pickHistory[i].PickIndex.Value];
                            // The pick's PickValues must be non-null for this query to enumerate.
                            List<PickValue> picksValuesWithCategory =
                                (from value in historyPick.PickValues
                                 where value.Alternate == MatchCategory
                                 select value).ToList();

                            // A pick counts once however many of its values carry the category.
                            // Example: picks with 2, 0 and 1 matching values give pickCount 2.
                            if (picksValuesWithCategory != null && picksValuesWithCategory.Count > 0)
                            {
                                pickCount++;
                            }
                        }
                        // find the match symbol for the pickCount
                        List<AGE2MatchDisplaySymbol> incrementSymbols =
                            (from symbol in MatchIncrementSymbols
                             where symbol.MatchCount == pickCount
                             select symbol).ToList();

                        // ToList never returns null, so the waits run even when no symbol matches
                        // pickCount, delaying with nothing revealed.
                        if (incrementSymbols != null)
                        {
                            yield return new WaitForSeconds(waitBeforeReveal);
                            // Every symbol whose MatchCount equals pickCount is revealed, one
                            // after another. Example: pickCount 2 with symbols 1, 2, 2 and 3
                            // reveals both symbols with count 2.
                            foreach (AGE2MatchDisplaySymbol incrementSymbol in incrementSymbols)
                            {
                                // Awaited, so each symbol's sound and animation finish before the
                                // next symbol starts.
                                yield return StartCoroutine(incrementSymbol.RevealActivated());
                            }
                            yield return new WaitForSeconds(waitAfterReveal);
                        }
                    }
                }
            }
            yield return null;
        }
        
        public override IEnumerator RevealAllActive(
            bool isRecovery,
            PickDefinition[] pickDefinitions,
            PickIndexPair[] pickHistory,
            float waitBeforeReveal,
            float waitAfterReveal)
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchIncrementSymbolManager.RevealAllActive");
            }

            if (MatchIncrementSymbols != null)
            {
                if (pickDefinitions != null && pickDefinitions.Length > 0)
                {
                    if (pickHistory != null && pickHistory.Length > 0)
                    {
                        int pickCount = 0;
                        for (int i = 0; i < pickHistory.Length; i++)
                        {
                            // The same counting as RevealActivated is repeated here, so both
                            // methods agree on the count only when they are called with the same
                            // definitions and history.
                            PickDefinition historyPick = pickDefinitions[pickHistory[i].PickIndex.Value];
                            List<PickValue> picksValuesWithCategory =
                                (from value in historyPick.PickValues
                                 where value.Alternate == MatchCategory
                                 select value).ToList();

                            if (picksValuesWithCategory != null && picksValuesWithCategory.Count > 0)
                            {
                                pickCount++;
                            }
                        }
                        // find the match symbol for the pickCount
                        List<AGE2MatchDisplaySymbol> incrementSymbols =
                            (from symbol in MatchIncrementSymbols
                             where symbol.MatchCount <= pickCount
                             select symbol).ToList();

                        // The filter keeps every symbol at or below pickCount, so all reached
                        // steps light up and not just the latest one. Example: pickCount 2 with
                        // symbols 1 to 4 reveals 1 and 2. A history in which no pick carries the
                        // category gives pickCount 0, and then only symbols with MatchCount 0 or
                        // less are revealed.
                        if (incrementSymbols != null)
                        {
                            // The waits surround the whole batch, not each symbol as in the count
                            // manager.
                            yield return new WaitForSeconds(waitBeforeReveal);
                            foreach (AGE2MatchDisplaySymbol incrementSymbol in incrementSymbols)
                            {
                                // For GE2MatchDisplaySymbol the recovery path plays the recover
                                // animation and posts no sound. The normal path posts the reveal
                                // sound.
                                if (isRecovery)
                                {
                                    yield return StartCoroutine(incrementSymbol.RecoveryRevealActivated());
                                }
                                else
                                {
                                    yield return StartCoroutine(incrementSymbol.RevealActivated());
                                }
                            }
                            yield return new WaitForSeconds(waitAfterReveal);
                        }
                    }
                }
            }
            yield return null;
        }

        public override IEnumerator RevealAllInactive(
            bool isRecovery,
            PickDefinition[] pickDefinitions,
            PickIndexPair[] pickHistory,
            float waitBeforeReveal,
            float waitAfterReveal)
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchIncrementSymbolManager.RevealAllInactive");
            }

            if (MatchIncrementSymbols != null)
            {
                if (pickDefinitions != null && pickDefinitions.Length > 0)
                {
                    if (pickHistory != null && pickHistory.Length > 0)
                    {
                        int pickCount = 0;
                        for (int i = 0; i < pickHistory.Length; i++)
                        {
                            PickDefinition historyPick = pickDefinitions[pickHistory[i].PickIndex.Value];
                            List<PickValue> picksValuesWithCategory =
                                (from value in historyPick.PickValues
                                 where value.Alternate == MatchCategory
                                 select value).ToList();

                            if (picksValuesWithCategory != null && picksValuesWithCategory.Count > 0)
                            {
                                pickCount++;
                            }
                        }
                        // find the match symbol for the pickCount
                        List<AGE2MatchDisplaySymbol> incrementSymbols =
                            (from symbol in MatchIncrementSymbols
                             where symbol.MatchCount > pickCount
                             select symbol).ToList();

                        // The filter keeps only symbols above pickCount. Example: pickCount 2 with
                        // symbols 1 to 4 reveals 3 and 4 as not reached. Given the same inputs,
                        // this call and RevealAllActive together touch every symbol exactly once.
                        if (incrementSymbols != null)
                        {
                            yield return new WaitForSeconds(waitBeforeReveal);
                            foreach (AGE2MatchDisplaySymbol incrementSymbol in incrementSymbols)
                            {
                                if (isRecovery)
                                {
                                    // The not-activated recovery animation is used, again with no
                                    // sound posted for GE2MatchDisplaySymbol.
                                    yield return StartCoroutine(incrementSymbol.RecoveryRevealNotActivated());
                                }
                                else
                                {
                                    yield return StartCoroutine(incrementSymbol.RevealNotActivated());
                                }
                            }
                            // The after-wait runs even when the filtered list is empty, so a fully
                            // reached history still costs both delays.
                            yield return new WaitForSeconds(waitAfterReveal);
                        }
                    }
                }
            }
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
            // Show ignores the history and sets every symbol to the same visibility.
            if (MatchIncrementSymbols != null)
            {
                if(DebugOutput)
                {
                    Trace.TraceInformation("GE2MatchIncrementSymbolManager.ShowSymbol: " + show);
                }

                MatchIncrementSymbols.ForEach(
                    delegate(AGE2MatchDisplaySymbol matchCountSymbol)
                    {
                        // Started without waiting, so the visibility changes may not be finished
                        // when this coroutine ends one frame later.
                        StartCoroutine(matchCountSymbol.Show(show));
                    });
            }
            yield return null;
        }

        #endregion
    }
}
