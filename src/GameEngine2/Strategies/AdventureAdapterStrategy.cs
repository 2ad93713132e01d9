/*
 * Connects a game view to the shared AdventureQuestController. Init takes the controller from
 * SlotsMetaControllers and prepares the current adventure for the view only when it is active,
 * incomplete and reliable; only then is isInGame set. Later calls read or drive that controller.
 * UpdateAdventures feeds round data from the common model into the quest and raises
 * PrepareCompletionDialog while credits are staged. AutoDismissDialog waits for those credits to
 * be consumed, through PlayNodeCompleteEffect, then waits the controller's duration before raising
 * the dismiss event.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.Network.Models;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;
using System.Diagnostics;

namespace GameEngine2.Strategies
{
    public class AdventureAdapterStrategy : AAdventureAdapterStrategy
    {
        #region member variables

        /// <summary>
        /// Stays null until Init runs. CurrentAdventure and CurrentAdventureActive check for null,
        /// but the other members dereference it directly and must only be called after Init.
        /// </summary>
        protected AdventureQuestController adventureController;
        protected bool prepareCompletionDialog = false;
        protected bool shouldAccumulate = false;
        protected bool isInGame = false;

        #endregion

        #region properties

        public override bool PrepareCompletionDialog
        {
            get { return prepareCompletionDialog; }
            set { prepareCompletionDialog = value; }
        }

        public override bool ShouldAccumulate
        {
            get { return shouldAccumulate; }
            set { shouldAccumulate = value; }
        }

        public override bool IsInGame
        {
            get { return isInGame; }
            set { isInGame = value; }
        }

        #endregion

        public AdventureAdapterStrategy()
        {
          
        }

        public override IEnumerator Init()
        {

            // The as cast yields null when the subview is not a GenericView, and that null is
            // passed on to PrepareAdventureForView.
            var view = ViewManager.GetInstance().GetViewController().GetSubview() as GenericView;
            adventureController = SlotsMetaControllers.GetInstance().AdventureController;

            //So we may or may not know about an adventure at this point.  Unlike the legacy game, the adventure models
            //don't exist until RoundResult so we actually have to exit if we don't have stuff
            if (CurrentAdventureActive())
            {
                var adventure = adventureController.CurrentAdventure;
  
                // Adds the not-complete check to what CurrentAdventureActive already tested, so a
                // finished adventure is never prepared.
                if (adventure != null && !adventure.IsComplete && adventureController.IsInReliableState)
                {
                    yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.PrepareAdventureForView(view));
                    // Set only after the preparation coroutine has finished, and never cleared
                    // here.
                    isInGame = true;
                }
                else
                {
                    Trace.TraceWarning("AdventureAdapter not Initialized");
                }
            }
        }

        public override AdventureQuest CurrentAdventure()
        {
            if (adventureController != null)
            {
                return adventureController.CurrentAdventure;
            }

            return null;
        }

        public override bool CurrentAdventureActive()
        {
            // TotalSeconds is truncated to int, so 0.9 seconds left becomes 0 and the adventure
            // counts as inactive, while 1.2 seconds becomes 1 and it counts as active.
            return (adventureController != null && adventureController.CurrentAdventure != null &&
                    (int)adventureController.CurrentAdventureTimeLeft().TotalSeconds > 0 &&
                    adventureController.IsInReliableState);
        }

        public override System.TimeSpan CurrentAdventureTimeLeft()
        {
            return adventureController.CurrentAdventureTimeLeft();
        }

        public override string CurrentAdventureTimeLeftString()
        {
            return adventureController.CurrentAdventureTimeLeftString();
        }

        public override System.TimeSpan AdventureServerTime()
        {
            return adventureController.ServerTimeDelta;
        }

        public override void ShowProgressDialog( string key = "" )
        {
            if ( adventureController.IsInReliableState )
            {
                // The progress dialog is shown only while the controller reports a reliable state.
                adventureController.CurrentAdventure.ShowProgressDialog( null, false );
            }
        }

        public override void PlayIntroduction()
        {
            // The intro dialog plays once per adventure: only when the state is reliable, the
            // quest exists, the intro is unseen and time remains.
            if(adventureController.IsInReliableState && CurrentAdventure() != null)
            {
                if(!CurrentAdventure().HasSeenIntroDialog)
                {
                    if(SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventureTimeLeft().TotalSeconds > 0)
                    {
                        CurrentAdventure().ShowIntroductionDialog();
                    }
                }
            }
        }

        public override void PlayNodeCompleteEffect(Vector3 accumulatorPosition)
        {
            // Acts only while staged credits exist. ConsumeStagedCredits is converted with
            // Convert.ToInt32, which throws OverflowException if the value exceeds the int range.
            if (adventureController.CurrentAdventure.CreditsToCollect != null )
            {
                var creditsCollected = System.Convert.ToInt32(adventureController.CurrentAdventure.ConsumeStagedCredits());
                // The celebration component is looked up on the MetaControllers GameObject on
                // every call.
                var adventureCelebration = MetaControllers.GetInstance().gameObject.GetComponent<AdventureCelebration>();
                var celebrationType = AdventureCelebrationType.StandardChipDoober;
                adventureCelebration.StartCelebrationEffect(celebrationType, creditsCollected, accumulatorPosition);
            }
        }

        public override IEnumerator AutoDismissDialog(AdventureQuest currentAdventure)
        {
            var elapsedTime = 0f;
            var duration = adventureController.AutoDismissDuration;
            //wait for credits to be collected
            while (currentAdventure.CreditsToCollect != null)
            {
                yield return null;
            }

            //after credits are collected wait time X seconds then close them if they are still open
            while (elapsedTime < duration)
            {
                // Adds Time.fixedDeltaTime per rendered frame rather than the real frame time.
                // With fixedDeltaTime 0.02 and a duration of 3, the loop ends after 150 frames,
                // which at 60 fps is 2.5 seconds.
                elapsedTime += Time.fixedDeltaTime;
                yield return null;
            }

            // Raised whether or not the dialog is still open.
            EventManager.OnAutoDismissDialog();
        }

        public override IEnumerator UpdateAdventures()
        {
            var commonModel = GE2GameManager.GetInstance().GameModel.ComponentModel
                .getModel<CommonModelStrategy>(string.Empty, string.Empty, true);

            if (commonModel != null && commonModel.Common != null)
            {
                AdventureCommonDTO adventureCommon = commonModel.Common.AdventureCommon;

                //If by the time we get here, there is no adventure anymore, just return.
                if (!CurrentAdventureActive() || adventureCommon == null )
                {
                    yield break;
                }

                var quest = CurrentAdventure();
                if (quest != null)
                {
                    if (adventureCommon != null)
                    {
                        quest.UpdateAdventure(adventureCommon);
                    }

                    // While credits are staged the completion dialog is flagged. Once
                    // CreditsToCollect is null on a later round, the check below clears the flag
                    // again.
                    if (quest.CreditsToCollect != null)
                    {
                        PrepareCompletionDialog = true;
                    }

                    if (quest.CreditsToCollect == null && PrepareCompletionDialog )
                    {
                        PrepareCompletionDialog = false;
                    }
                }
            }
        }
    }
}
