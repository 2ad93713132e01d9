/*
 * Drives the slot-game side of the progressive jackpot container. setGameAssets wires in the spin
 * button, the bet-increase button and the popsicle, and attaches effect prefabs to those buttons;
 * changeState then restyles the buttons when play moves between the qualifying and nonqualifying
 * states. Win celebrations bracket play: onWinCelebrationStart locks the view, the spin button and
 * the popsicle, and onWinCelebrationComplete releases them and shows the container again.
 * setGameAssets must run first, since the effect toggles only act on effect instances it has
 * created.
 */
using UnityEngine;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Meta.Progressive;

namespace DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive {
	class SlotsProgressiveContainerController : ProgressiveContainerController {

		public Popsicle popsicle;
		public SpinButton spinButton;
		public GameObject betIncreaseButton;
		public GameObject betIdleEffect;
		public GameObject betActiveEffect;
		public GameObject SpinButtonEffect;

		protected GameObject betIdleEffectInst;
		protected GameObject betActiveEffectInst;
		protected GameObject SpinButtonEffectInst;

		public override void showHelpDialog(BaseButton btn){

			// While the progressive is spinning, both the help dialog and its analytics event are
			// skipped, so a tap mid-spin does nothing.
			if(!MetaControllers.GetInstance().ProgressiveController.progressiveIsSpinning()){
				DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveHelpDialog", delegate(Dialog d){
					SlotsProgressiveHelpDialog helpScript = (SlotsProgressiveHelpDialog)d;
					// The dialog is set up inside the load callback, using the data element for
					// whichever game is current when the callback runs.
					helpScript.SetupDialog(MetaControllers.GetInstance().ProgressiveController.GetProgressiveDataModelElementForCurrentGame());
				});

				//Tracking Events
				UniversalAnalyticsManager.Instance.LogEventWithParameters(
	                ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Progressive_Help),
	                new Dictionary<string, string>()
	                {
	                    {"st2", "ProgressiveJackpot_Help"},
	                    {"st3", GameManager.GetInstance().GameID},
	                    {"n", "click"}
	                });
			}
		}

		//============================================================ 
		public void setGameAssets(Popsicle popsicle, SpinButton spinButton, GameObject betIncreaseButton){

			this.popsicle = popsicle;
			this.spinButton = spinButton;
			this.betIncreaseButton = betIncreaseButton;

			// SpinButtonEffectInst exists only when both the button and the prefab are set;
			// spinButtonEffectsOn and spinButtonEffectsOff toggle it only when it exists.
			if(this.spinButton != null && SpinButtonEffect){
				SpinButtonEffectInst = (GameObject)GameObject.Instantiate(SpinButtonEffect);
				SpinButtonEffectInst.transform.parent = spinButton.transform;
				SpinButtonEffectInst.transform.localPosition = new Vector3(0,0,0);
				SpinButtonEffectInst.SetActive(false);
			}

			if(this.betIncreaseButton != null){

				if(betIdleEffect != null){
					betIdleEffectInst = (GameObject)GameObject.Instantiate(betIdleEffect);
					betIdleEffectInst.transform.parent = betIncreaseButton.transform;
					betIdleEffectInst.transform.localPosition = new Vector3(0,0,0);
					// The bet effects stay active but start with emission off; the bet toggles
					// below switch them by emission alone, never by SetActive.
					betIdleEffectInst.SetActive(true);
					EffectsUtils.DisableEmissionOnAllChildEffects(betIdleEffectInst);
				}

				if(betActiveEffect != null){
					betActiveEffectInst = (GameObject)GameObject.Instantiate(betActiveEffect);
					betActiveEffectInst.transform.parent = betIncreaseButton.transform;
					betActiveEffectInst.transform.localPosition = new Vector3(0,0,0);
					betActiveEffectInst.SetActive(true);
					EffectsUtils.DisableEmissionOnAllChildEffects(betActiveEffectInst);
				}

			}
		}

		//============================================================ 

		public override void onWinCelebrationComplete ()
		{
			//unlock the game
			EventManager.OnUnlockView();
			
			if(spinButton != null){
				spinButton.SetButtonEnabled(true);
			}

			if(popsicle != null){
				popsicle.Unlock();
			}

			// Re-shows the container only after the view, button and popsicle have been released.
			showContainer();
		}

		//============================================================ 

		public override void onWinCelebrationStart ()
		{
			//lock the game
			EventManager.OnLockView(true);
			
			if(spinButton != null){
				spinButton.SetButtonEnabled(false);
			}
			
			if(popsicle != null){
				popsicle.Lock();
			}
		}

		//============================================================ 

		protected override void Update(){

			base.Update();

			// Pops the popsicle once, on the first frame it is active in the hierarchy;
			// hasPoppedPopsicle stops later frames from repeating it.
			if(!hasPoppedPopsicle && popsicle != null && popsicle.gameObject.activeInHierarchy){
				popsicle.OnPopPopsicle();
				hasPoppedPopsicle = true;
			}
		}

		//============================================================ 


		public override void changeState (ProgressiveGameState state, bool shouldShowWarningDialog = true)
		{
			base.changeState (state, shouldShowWarningDialog);
			
			// While a state is queued, button styling is left untouched; states other than the two
			// below also change nothing here.
			if(queuedGameState != ProgressiveGameState.eNone){
				return;
			}
			
			switch (state) {
				case ProgressiveGameState.eStateQualifying:
					betIncreaseButtonEffectsOff();
					spinButtonEffectsOn();
					break;
				
				case ProgressiveGameState.eStateNonqualifying:
					betIncreaseButtonEffectsOn();
					spinButtonEffectsOff();
					break;
			}
		}

		protected void spinButtonEffectsOn(){
			if(spinButton != null){
				// Channel values from 0 to 255 are divided by 255 because Color takes floats from
				// 0 to 1; this tint marks the qualifying state.
				spinButton.SetDefaultColor(new Color(250/255f, 175/255f, 25/255f));
				if(SpinButtonEffectInst != null){
					SpinButtonEffectInst.SetActive(true);
				}
			}
		}

		protected void spinButtonEffectsOff(){
			if(spinButton != null){
				spinButton.SetDefaultColor(new Color(126/255f, 255/255f, 0/255f));
				if(SpinButtonEffectInst != null){
					SpinButtonEffectInst.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Nonqualifying styling: the idle effect emits only while the bet can still be raised, and
		/// the active effect is always silenced, so at most one of the two emits.
		/// </summary>
		protected void betIncreaseButtonEffectsOn(){
			if(betIncreaseButton != null){
				if(canIncreaseBetLevel){
					EffectsUtils.EnableEmissionOnAllChildEffects(betIdleEffectInst);
				}
				else{
					EffectsUtils.DisableEmissionOnAllChildEffects(betIdleEffectInst);
				}
				
				EffectsUtils.DisableEmissionOnAllChildEffects(betActiveEffectInst);
			}
		}
		
		/// <summary>
		/// Qualifying styling, the mirror of the method above: the active effect emits only when
		/// canIncreaseBetLevel is true, and the idle effect is always silenced.
		/// </summary>
		protected void betIncreaseButtonEffectsOff(){
			if(betIncreaseButton != null){
				if(canIncreaseBetLevel){
					EffectsUtils.EnableEmissionOnAllChildEffects(betActiveEffectInst);
				}
				else{
					EffectsUtils.DisableEmissionOnAllChildEffects(betActiveEffectInst);
				}
				
				EffectsUtils.DisableEmissionOnAllChildEffects(betIdleEffectInst);
			}
		}
	}
}
