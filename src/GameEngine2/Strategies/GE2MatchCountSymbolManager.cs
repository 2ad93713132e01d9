/*
 * Drives a set of match-count display symbols for one match category as Unity coroutines. Each
 * reveal or show entry point filters the supplied match history to entries whose
 * MatchInfo.MatchCategory equals MatchCategory. It then takes the number of pick pairs in each
 * entry and compares that number with every symbol's MatchCount to decide which symbols to reveal,
 * hide or show. Reveals run one after another, each between the caller's before and after waits.
 * Init, Reset and the Show methods start the per-symbol coroutines without waiting for them to
 * finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class GE2MatchCountSymbolManager :
        AGE2MatchCountSymbolManager
    {
        /// <summary>
        /// When true, the entry points write trace lines through System.Diagnostics.Trace.
        /// </summary>
        protected bool debugOutput = false;
        /// <summary>
        /// Only match-history entries whose category equals this string are considered; the empty
        /// default selects only entries whose category is also empty.
        /// </summary>
        protected string matchCategory = string.Empty;
        /// <summary>
        /// Symbols are chosen by their MatchCount. When this is null, Init logs a warning and the
        /// reveal and show methods do nothing but yield.
        /// </summary>
        protected List<AGE2MatchDisplaySymbol> matchCountSymbols = null;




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

        public override List<AGE2MatchDisplaySymbol> MatchCountSymbols
        {
            get { return matchCountSymbols; }
            set { matchCountSymbols = value; }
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
            // Symbol Init coroutines are started side by side and not awaited, so this coroutine
            // returns after one frame whether or not they have finished.
            if (MatchCountSymbols != null)
            {
                MatchCountSymbols.ForEach(
                    delegate(AGE2MatchDisplaySymbol matchSymbol)
                    {
                        StartCoroutine(matchSymbol.Init());
                    });
            }
            else
            {
                Trace.TraceWarning("GE2MatchCountSymbolManager.Init:  No MatchCountSymbols configured.");
            }
            yield return null;
        }

        public override IEnumerator Reset()
        {
            // Starts every symbol's Reset coroutine without waiting for it, and does not check the
            // list for null first.
            MatchCountSymbols.ForEach(
                delegate(AGE2MatchDisplaySymbol matchSymbol)
                {
                    StartCoroutine(matchSymbol.Reset());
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
            PickMatch[] matchHistory, 
            float waitBeforeReveal, 
            float waitAfterReveal)
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchCountSymbolManager.RevealActivated");
            }

            if (this.MatchCountSymbols != null && matchHistory != null)
            {
                // Entries of other categories are dropped, so a history shared between several
                // managers drives only this manager's symbols.
                List<PickMatch> matchHistoryList =
                    (from match in matchHistory
                    where match.MatchInfo.MatchCategory == this.MatchCategory
                    select match).ToList();

                foreach(PickMatch match in matchHistoryList)
                {
                    // A null Matches array counts as zero pairs, so it can select a symbol
                    // configured with MatchCount 0.
                    int matchCount = (match.Matches != null) ? match.Matches.Length : 0;

                    // Find returns the first symbol whose MatchCount equals the pair count. If no
                    // symbol matches, this entry is skipped with no waits at all.
                    AGE2MatchDisplaySymbol matchSymbol =
                        this.MatchCountSymbols.Find(
                            delegate(AGE2MatchDisplaySymbol symbol)
                            {
                                return (symbol.MatchCount == matchCount);
                            });

                    if (matchSymbol != null)
                    {
                        // The reveal is awaited between the two waits. With two qualifying entries
                        // and waits of 0.5 and 1, the sequence is 0.5 s, reveal, 1 s, 0.5 s,
                        // reveal, 1 s.
                        yield return new WaitForSeconds(waitBeforeReveal);
                        yield return StartCoroutine(matchSymbol.RevealActivated());
                        yield return new WaitForSeconds(waitAfterReveal);
                    }
                }
            }

            yield return null;
        }

        public override IEnumerator RevealAllActive(
            bool isRecovery,
            PickMatch[] matchHistory, 
            float waitBeforeReveal, 
            float waitAfterReveal)
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchCountSymbolManager.RevealAllActive");
            }

            // With an empty history or no symbols, everything is skipped and the coroutine just
            // yields one frame.
            if (matchHistory != null && matchHistory.Length > 0 && 
                this.MatchCountSymbols != null && this.MatchCountSymbols.Count > 0)
            {

                List<PickMatch> matches =
                    (from mh in matchHistory
                    where mh.MatchInfo.MatchCategory == MatchCategory
                    select mh).ToList();

                foreach (PickMatch match in matches)
                {
                    // Entries with no pairs reveal nothing here, unlike RevealActivated, which
                    // maps them to count 0.
                    if (match.Matches != null && match.Matches.Length > 0)
                    {
                        List<PickIndexPair> pickPairs = match.Matches.ToList();
                        // This query and the check below together keep only symbols whose
                        // MatchCount equals the pair count. With 3 pairs and symbols 1 to 5, the
                        // query keeps 1, 2 and 3, and the check keeps 3 alone.
                        List<AGE2MatchDisplaySymbol> symbolList =
                            (from symbol in MatchCountSymbols
                            where symbol.MatchCount <= pickPairs.Count
                            select symbol).ToList();

                        foreach (AGE2MatchDisplaySymbol matchSymbol in symbolList)
                        {
                            if (matchSymbol.MatchCount >= pickPairs.Count)
                            {
                                if (DebugOutput)
                                {
                                    Trace.TraceInformation("GE2MatchCountSymbolManager.RevealAllActive (" + matchSymbol.MatchCount + ")");
                                }
                                yield return new WaitForSeconds(waitBeforeReveal);
                                // In recovery, the symbol's recovery reveal is used; it plays the
                                // recovery animation and posts no sound.
                                if (isRecovery)
                                {
                                    yield return StartCoroutine(matchSymbol.RecoveryRevealActivated());
                                }
                                else
                                {
                                    yield return StartCoroutine(matchSymbol.RevealActivated());
                                }
                                yield return new WaitForSeconds(waitAfterReveal);
                            }
                        }
                    }
                }
            }
            yield return null;
        }

        public override IEnumerator RevealAllInactive(
            bool isRecovery,
            PickMatch[] matchHistory, 
            float waitBeforeReveal, 
            float waitAfterReveal)
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchCountSymbolManager.RevealAllInactive");
            }

            if (matchHistory != null && matchHistory.Length > 0 && 
                this.MatchCountSymbols != null && this.MatchCountSymbols.Count > 0)
            {

                List<PickMatch> matches =
                    (from mh in matchHistory
                    where mh.MatchInfo.MatchCategory == MatchCategory
                    select mh).ToList();

                foreach (PickMatch match in matches)
                {
                    if (match.Matches != null && match.Matches.Length > 0)
                    {
                        List<PickIndexPair> pickPairs = match.Matches.ToList();
                        // Symbols above the pair count are the ones not reached. With 3 pairs and
                        // symbols 1 to 5, symbols 4 and 5 get the not-activated reveal one after
                        // another, each between the two waits.
                        List<AGE2MatchDisplaySymbol> symbolList =
                            (from symbol in MatchCountSymbols
                            where symbol.MatchCount > pickPairs.Count
                            select symbol).ToList();

                        foreach (AGE2MatchDisplaySymbol matchSymbol in symbolList)
                        {
                            if(DebugOutput)
                            {
                                Trace.TraceInformation("GE2MatchCountSymbolManager.RevealAllInactive (" + matchSymbol.MatchCount + ")");
                            }
                            yield return new WaitForSeconds(waitBeforeReveal);
                            if (isRecovery)
                            {
                                yield return StartCoroutine(matchSymbol.RecoveryRevealNotActivated());
                            }
                            else
                            {
                                yield return StartCoroutine(matchSymbol.RevealNotActivated());
                            }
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
        public override IEnumerator ShowByState(
            PickMatch[] matchHistory)
        {
            if(DebugOutput)
            {
                Trace.TraceInformation("GE2MatchCountSymbolManager.ShowByState");
            }

            // With no history or no symbols, the else branch hides every configured symbol through
            // Show(false).
            if (matchHistory != null && matchHistory.Length > 0 && 
                MatchCountSymbols != null && MatchCountSymbols.Count > 0)
            {

                List<PickMatch> matches =
                    (from mh in matchHistory
                    where mh.MatchInfo.MatchCategory == MatchCategory
                    select mh).ToList();

                // Each symbol's Show sets its object active before its first yield, so
                // StartCoroutine applies the change at once. When several entries share the
                // category, the last entry's pair count decides each symbol's final visibility.
                foreach (PickMatch match in matches)
                {
                    // Entries with null or empty Matches leave every symbol's visibility as it
                    // was.
                    if (match.Matches != null && match.Matches.Length > 0)
                    {
                        List<PickIndexPair> pickPairs = match.Matches.ToList();

                        // Symbols at or below the pair count are shown and the rest are hidden.
                        // For example, 2 pairs with symbols 1 to 4 shows 1 and 2 and hides 3 and
                        // 4.
                        List<AGE2MatchDisplaySymbol> showSymbolList =
                            (from symbol in MatchCountSymbols
                            where symbol.MatchCount <= pickPairs.Count
                            select symbol).ToList();

                        showSymbolList.ForEach(
                            delegate(AGE2MatchDisplaySymbol showSymbol)
                            {
                                StartCoroutine(showSymbol.Show(true));
                            });

                        List<AGE2MatchDisplaySymbol> hideSymbolList =
                            (from symbol in MatchCountSymbols
                            where symbol.MatchCount > pickPairs.Count
                            select symbol).ToList();

                        hideSymbolList.ForEach(
                            delegate(AGE2MatchDisplaySymbol hideSymbol)
                        {
                            StartCoroutine(hideSymbol.Show(false));
                        });
                    }
                }
            }
            else
            {
                yield return StartCoroutine(this.Show(false));
            }


            yield return null;
        }    

        public override IEnumerator Show(bool show)
        {
            // Applies the same visibility to every symbol without waiting on their coroutines; a
            // null list does nothing.
            if (MatchCountSymbols != null)
            {
                if(DebugOutput)
                {
                    Trace.TraceInformation("GE2MatchCountSymbolManager.ShowSymbol: " + show);
                }

                MatchCountSymbols.ForEach(
                    delegate(AGE2MatchDisplaySymbol matchSymbol)
                    {
                        StartCoroutine(matchSymbol.Show(show));
                    });
            }
            yield return null;
        }

        #endregion
    }
}
