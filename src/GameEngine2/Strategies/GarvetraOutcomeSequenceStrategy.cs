/*
 * Declares an abstract outcome-sequence contract and one implementation that runs, in order, the
 * win cycler's pre-cycle events, an N-of-a-kind presentation, a win celebration started alongside,
 * and payline cycling. isInPrecycle backs WaitPreCycleIsOver, while isPlaying and isCountingUp
 * together back WaitUntilDone. Coroutines run on a helper component that Init adds, so Init must
 * be called before Play or CleanUp. CleanUp stops everything, clears the flags and cleans up each
 * sub-strategy; it also runs on an "OnSkip" state change and on leaving the game.
 */
using System.Collections;
using UnityEngine;
using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public abstract class AGarvetraOutcomeSequenceStrategy : AViewStrategy
	{
        public abstract void Play();
        public abstract IEnumerator WaitUntilDone();
        public abstract IEnumerator WaitPreCycleIsOver();
        public abstract void CleanUp();
	}

    public class GarvetraOutcomeSequenceStrategy : AGarvetraOutcomeSequenceStrategy
    {
        #region subclasses

        /// <summary>
        /// An empty component that exists only to host coroutines, so StopAllCoroutines on it stops
        /// just the coroutines started through it.
        /// </summary>
        private class CoroutineRunner : MonoBehaviour { }

        #endregion

        #region attributes

        protected MonoBehaviour coroutineRunner;

        protected bool isPlaying = false;
        protected bool isInPrecycle = false;
        protected bool isCountingUp = false;

        protected ANOfAKindStrategy nOfAKindStrategy;
        protected AGarvetraWinCelebrationStrategy garvetraWinCelebrationStrategy;
        protected AWinCyclerStrategy winCyclerStrategy;

        protected float cyclePaylinesDelay = 0.1f;

        #endregion

        #region methods

        public void Init()
        {
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.CHANGE_STATE, Handle_CHANGE_STATE);
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.LEAVE_GAME, Handle_LEAVE_GAME);

            coroutineRunner = gameObject.AddComponent<CoroutineRunner>();
        }

        public void OnDestroy()
        {
            if (!GE2GameManager.isApplicationQuitting)
            {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }

        /// <summary>
        /// Pre-cycle events are awaited first, so WaitPreCycleIsOver releases as soon as they end.
        /// The celebration is not awaited, which means WaitUntilDone can still block after this
        /// sequence finishes if the rollup is ongoing.
        /// </summary>
        private IEnumerator DoSequence()
        {
            isPlaying = true;
            isInPrecycle = true;
            if (winCyclerStrategy != null)
            {
                yield return coroutineRunner.StartCoroutine(winCyclerStrategy.PreCycleEvents());
            }
            isInPrecycle = false;

            if (nOfAKindStrategy != null)
            {
                // CleanUp runs only after Play has completed; if the sequence is skipped, the
                // outer CleanUp handles it instead.
                yield return coroutineRunner.StartCoroutine(nOfAKindStrategy.Play());
                nOfAKindStrategy.CleanUp();
            }

            if (garvetraWinCelebrationStrategy != null)
            {
                isCountingUp = true;
                coroutineRunner.StartCoroutine(garvetraWinCelebrationStrategy.Play());
                coroutineRunner.StartCoroutine(PollWinCelebration());
            }

            if (winCyclerStrategy != null)
            {
                yield return coroutineRunner.StartCoroutine(winCyclerStrategy.ShowOutcomes());
                // After the outcomes are shown, the sequence waits CyclePaylinesDelay (0.1 s by
                // default), starts hiding them without waiting, and then begins cycling.
                yield return new WaitForSeconds(CyclePaylinesDelay);
                coroutineRunner.StartCoroutine(winCyclerStrategy.HideOutcomes());
                winCyclerStrategy.CycleOutcomes();
            }

            isPlaying = false;
        }

        /// <summary>
        /// Keeps isCountingUp true until the celebration reports that its rollup is done; with no
        /// celebration it clears the flag on the first pass.
        /// </summary>
        private IEnumerator PollWinCelebration()
        {
            isCountingUp = true;

            if (garvetraWinCelebrationStrategy != null)
            {
                while(!garvetraWinCelebrationStrategy.IsDoneRollingUp())
                {
                    yield return null;
                }
            }

            isCountingUp = false;
        }

        protected void Handle_CHANGE_STATE(object eventData)
        {
            // Only the string payload "OnSkip" triggers cleanup; a non-string payload becomes null
            // through the cast and is ignored.
            if (eventData as string == "OnSkip")
            {
                CleanUp();
            }
        }

        protected void Handle_LEAVE_GAME(object eventData)
        {
            CleanUp();
        }

        #endregion

        #region properties

        public ANOfAKindStrategy NOfAKindStrategy
        {
            get { return nOfAKindStrategy; }
            set { nOfAKindStrategy = value; }
        }

        public AGarvetraWinCelebrationStrategy GarvetraWinCelebrationStrategy
        {
            get { return garvetraWinCelebrationStrategy; }
            set { garvetraWinCelebrationStrategy = value; }
        }

        public AWinCyclerStrategy WinCyclerStrategy
        {
            get { return winCyclerStrategy; }
            set { winCyclerStrategy = value; }
        }

        public float CyclePaylinesDelay
        {
            get { return cyclePaylinesDelay; }
            set { cyclePaylinesDelay = value; }
        }

        #endregion

        public override void Play()
        {
            coroutineRunner.StartCoroutine(DoSequence());
        }

        public override IEnumerator WaitUntilDone()
        {
            while (isPlaying || isCountingUp)
            {
                yield return null;
            }
        }

        public override IEnumerator WaitPreCycleIsOver()
        {
            while (isInPrecycle)
            {
                yield return null;
            }
        }

        /// <summary>
        /// All coroutines on the runner are stopped before the flags are cleared, so the sequence
        /// and the poll cannot set them again. The win cycler's hide, end and cleanup coroutines
        /// are then started fresh on the same runner, and Reset is called without waiting for them.
        /// </summary>
        public override void CleanUp()
        {
            coroutineRunner.StopAllCoroutines();
            isPlaying = false;
            isInPrecycle = false;
            isCountingUp = false;

            if (nOfAKindStrategy != null)
            {
                nOfAKindStrategy.CleanUp();
            }
            if (garvetraWinCelebrationStrategy != null)
            {
                garvetraWinCelebrationStrategy.CleanUp();
            }
            if (winCyclerStrategy != null)
            {
                coroutineRunner.StartCoroutine(winCyclerStrategy.HideBonusHighlight());
                coroutineRunner.StartCoroutine(winCyclerStrategy.HideOutcomes());
                coroutineRunner.StartCoroutine(winCyclerStrategy.EndCycleOutcomes());
                coroutineRunner.StartCoroutine(winCyclerStrategy.CleanUp());
                winCyclerStrategy.Reset();
            }
        }
    }
}
