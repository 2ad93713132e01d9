/*
 * Runs a single pick where button 4 lands free games. PickDelegate stores the parsed button number
 * and the pressed button, disables every button and starts SendPick. SendPick waits for the
 * request's success callback, then for button 4 shows landing objects chosen by the first
 * multiplier and the free-spin count. It plays the Transition animation and a timed sound
 * sequence, then calls Hide, which ends the round and forgets the landing objects.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

using System.Linq;

namespace GameEngine2.Strategies {
    public class MysterySinglePickGameStrategy : SimpleSinglePickGameStrategy {

        /// <summary>
        /// Starts at 0. A name that does not parse leaves the value from the previous pick.
        /// </summary>
        int ButtonName;

        GameObject LandingMultipliers;
        GameObject LandingFreeGames;
        BaseButton buttonPressed;

        public override void PickDelegate(BaseButton button) {
            ReplyWrapper reply = new ReplyWrapper();
            if(int.TryParse(button.name, out reply.Choice)) {
                // This converts the same string that TryParse has just accepted, so it holds the
                // same number as Choice.
                ButtonName = System.Convert.ToInt32(button.name);
            } else {
                UnityEngine.Debug.Log("String could not be parsed.");
            }
            string jsonData = JsonConvert.SerializeObject(reply);

            foreach(GameObject buttonObject in PickObjects) {
                if(buttonObject.GetComponent<Animator>())
                    buttonObject.GetComponent<Animator>().Play("NotSelected");
            }

            if(button.transform.parent.gameObject.GetComponent<Animator>())
                button.transform.parent.gameObject.GetComponent<Animator>().Play("Selected");

            // Disabling happens here, before the request, rather than in SendPick.
            foreach(GameObject buttonObject in PickObjects)
                buttonObject.GetComponentInChildren<ScalingButton>().SetButtonEnabled(false);


           // SendPick finds the landing objects and the animator through this button's parent.
           buttonPressed = button;
            StartCoroutine(SendPick(new string[]{ EndPoint, jsonData }));
        }

        public override IEnumerator SendPick(string[] stringParams) {
            UnityEngine.Debug.Log(ButtonName);
            bool responseReceived = false;

            // Only success sets the flag. The failure callback is null, so if success never comes,
            // the loop below keeps waiting.
            System.Action<GE2Transaction> successCallback = delegate (GE2Transaction GE2Transaction) {

                responseReceived = true;

            };

            yield return StartCoroutine(NetworkController.GetInstance().processRequest("GenericNetworkStrategy", "SendRequest", stringParams, successCallback, null));

            while(!responseReceived)
                yield return null;

            // Button 4 is the only pick that shows landing objects.
            if(ButtonName == 4) { //Landing FreeGames
                var MultiplierSet = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ModelStrategies.MultiplierSetModelStrategy>(string.Empty, string.Empty, true);
                var freeSpinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ModelStrategies.FreeSpinStateModelStrategy>(string.Empty, string.Empty, true);

                // Child names come from model values. A first multiplier of 3 and 10 free spins
                // give "Base/LandingMultipliers/3" and "Base/LandingFreeGames/10". First throws on
                // an empty multiplier set.
                LandingMultipliers = buttonPressed.transform.parent.Find("Base/LandingMultipliers/" + MultiplierSet.MultiplierSet.First()).gameObject;
                LandingFreeGames = buttonPressed.transform.parent.Find("Base/LandingFreeGames/" + freeSpinModel.NumFreeSpins).gameObject;
                LandingMultipliers.SetActive(true);
                LandingFreeGames.SetActive(true);
            }

            if(buttonPressed.transform.parent.gameObject.GetComponent<Animator>())
                buttonPressed.transform.parent.gameObject.GetComponent<Animator>().Play("Transition");

            // Other picks take 2.5 s before Hide. Button 4 takes 8 s: 1 + 1 + 5 + 1.
            if(ButtonName != 4) {
                yield return new WaitForSeconds(1.5f);
                PlaySoundEffect("Transition");
                yield return new WaitForSeconds(1f);


            } else {
                PlaySoundEffect("SnareRoll");

                yield return new WaitForSeconds(1f);
                PlaySoundEffect("StemHit");
                yield return new WaitForSeconds(1f);
                PlaySoundEffect("HRSelect");

                yield return new WaitForSeconds(5f);
                PlaySoundEffect("Transition");
                yield return new WaitForSeconds(1.0f);
            }

            Hide();
        }

        /// <summary>
        /// Clears roundActive so WaitForPick returns, and drops the landing references so the next round
        /// starts empty.
        /// </summary>
        public override void Hide() {

            // Clearing the references means a later Hide, or a round that is not button 4, has
            // nothing old to turn off.
            roundActive = false;
            foreach(GameObject obj in PickObjects) {
                obj.transform.parent.gameObject.SetActive(false);
                obj.SetActive(false);
            }
            if(LandingMultipliers != null)
                LandingMultipliers.SetActive(false);

            if(LandingFreeGames != null)
                LandingFreeGames.SetActive(false);

            LandingMultipliers = null;
            LandingFreeGames = null;

        }

        /// <summary>
        /// Empty names are skipped; every name used in this class is a non-empty literal.
        /// </summary>
        protected void PlaySoundEffect(string soundName) {
            if(soundName != string.Empty) {
                SoundEventData eventData = new SoundEventData();
                eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                eventData.SoundName = soundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, eventData);
            }
        }
    }
}
