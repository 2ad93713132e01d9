/*
 * Declares the abstract coroutine steps that a pick game view strategy must supply on top of
 * AViewStrategy. These cover setup and reset, and choosing the evaluator, network strategy and
 * messaging modes. They also cover configuring and registering pick symbols, sending the pick
 * request and revealing selected and unselected symbols. The last steps evaluate round advance,
 * pick state and game completion. Many steps take a string array parameter.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class AGE2PickGameViewStrategy : AViewStrategy
    {
        /// <summary>
        /// Settable abstract list of evaluation strategies; subclasses decide how it is stored.
        /// </summary>
        public abstract List<AGE2PickGameEvalStrategy> EvalStrategies { get; set; }

        public abstract IEnumerator Init();

        public abstract IEnumerator Reset();

        public abstract IEnumerator SetEvaluator(string[] stringParams);

        public abstract IEnumerator InitEvaluator();

        public abstract IEnumerator SetNetworkStrategy(string[] stringParams);

        public abstract IEnumerator SetSynchronousMessaging(string[] stringParams);

        public abstract IEnumerator SetBuildLocalGameState(string[] stringParams);

        public abstract IEnumerator ConfigurePickSymbols();

        public abstract IEnumerator RegisterPickSymbolHandler();

        public abstract IEnumerator RevealLastPickSymbol(string[] stringParams);

        public abstract IEnumerator EnableByState();

        public abstract IEnumerator ShowValueByState();

        public abstract IEnumerator SendPickSymbolRequest();

        public abstract IEnumerator RevealSymbolsSelected(string[] stringParams);

        public abstract IEnumerator RevealSymbolsNotSelected(string[] stringParams);

        /// <summary>
        /// These Recover variants mirror the two reveal steps above with identical parameters.
        /// </summary>
        public abstract IEnumerator RecoverRevealSymbolsSelected(string[] stringParams);

        public abstract IEnumerator RecoverRevealSymbolsNotSelected(string[] stringParams);

        public abstract IEnumerator UnregisterPickSymbolHandler();

        public abstract IEnumerator SetOnWaitForPickComplete(string[] stringParams);

        public abstract IEnumerator SetOnPickReponseComplete(string[] stringParams);

        public abstract IEnumerator EvaluateGameComplete(string[] stringParams);

        public abstract IEnumerator EvaluatePickGameState(string[] stringParams);

        public abstract IEnumerator EvaluateAdvanceRound();

        public abstract IEnumerator SetTestMessagingEnabled(string[] stringParams);

        public abstract IEnumerator GetNextPick();

    }
}
