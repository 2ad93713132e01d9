/*
 * Runs the spin button in auto-spin mode, keeping the count of remaining spins as
 * "AutoSpinsRemaining" in the writable game model. SetAmount and DecrementAmount show and lower
 * that count, Spin picks the next game state from it, and a button press clears it and disables
 * the button.
 */
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class SpinButtonAutoSpinState : SpinButtonState
    {
		public SpinButtonAutoSpinState() {}

		public override void Enter()
		{
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.ArtEvent.AUTOSPIN_ENTER, null);
		}

		public override void Exit()
		{
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.ArtEvent.AUTOSPIN_LEAVE, null);
		}			

		public override void Execute()
		{
			base.Execute();
			// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on during auto spins.
			Screen.sleepTimeout = -1;
		}

        public override void SetAmount()
        {
            int numAutos = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0);
            // A count of 0 leaves the button's shown amount as it was; dialogs are set to auto
            // dismiss either way.
            if(numAutos > 0)
            {
                SpinButtonStrategy.SpinButtonComponent.SetAmount(numAutos);
            }

            DialogManager.GetInstance().shouldAutoDismissDialogs = true;
        }

        public override void DecrementAmount()
        {
            // Guarded so the count is never lowered below zero here.
            if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0) > 0)
            {
                GE2GameManager.GetInstance().GameModel.writableModel.ModifyInt("AutoSpinsRemaining", -1);
                SpinButtonStrategy.SpinButtonComponent.SetAmount(GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0));
            }
            else
            {
                PSLog.LogWarning("AUTOSPIN STATE decrement from 0 was detected.");
            }
        }

        public override void HandleButtonPress()
        {
			base.HandleButtonPress();
            // Zeroing the count makes the next Spin choose OnAutoSpinComplete.
            GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("AutoSpinsRemaining", 0);
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.ArtEvent.AUTOSPIN_LEAVE, null);
            DialogManager.GetInstance().shouldAutoDismissDialogs = false;
			SpinButtonStrategy.Disable();
        }

        public override void Spin()
        {
            // With 3 spins left the state sends OnOutcomeReceivedComplete; at 0 it sends
            // OnAutoSpinComplete and stops dialog auto dismissal.
            if(GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0) <= 0)
            {
                ChangeGameStateEventData = "OnAutoSpinComplete";
                DialogManager.GetInstance().shouldAutoDismissDialogs = false;
            }
            else
            {
                ChangeGameStateEventData = "OnOutcomeReceivedComplete";
                DialogManager.GetInstance().shouldAutoDismissDialogs = true;
            }

            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.CHANGE_STATE, ChangeGameStateEventData);
        }
	}
}
