/*
 * Base single-pick round that later variants build on. Init subscribes PickDelegate to each pick's
 * ScalingButton. A press serializes a ReplyWrapper holding the button's number and starts
 * SendPick. SendPick disables the buttons, waits two seconds, sends [EndPoint, json] through
 * NetworkController and then calls Hide. Subclasses override PickDelegate, SendPick, Show or Hide
 * and may use their own end flag in WaitForPick.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace GameEngine2.Strategies {
    /// <summary>
    /// Base single-pick round. Show raises roundActive, a pick sends the choice to the server, and Hide
    /// lowers roundActive to end WaitForPick.
    /// </summary>
    public class SimpleSinglePickGameStrategy : ASinglePickGameStrategy {

        /// <summary>
        /// Show sets it and Hide clears it; WaitForPick polls it once per frame.
        /// </summary>
        protected bool roundActive;

        public override void Init() {
            for(int i = 0; i < PickObjects.Count; ++i) {
                // Init must run before Show, or presses reach no handler.
                PickObjects[i].GetComponentInChildren<ScalingButton>().ButtonPressedEvent += PickDelegate;
            }
        }

        public override void Show() {
            roundActive = true;

            foreach(GameObject button in PickObjects) {
                button.SetActive(true);
                // The parent is activated too, because Hide turns off both the button and its
                // parent.
                button.transform.parent.gameObject.SetActive(true);
            }

            foreach(GameObject obj in PickObjects) {
                obj.GetComponentInChildren<ScalingButton>().SetButtonEnabled(true);
            }

        }

        public override void Hide() {
            roundActive = false;

            foreach(GameObject button in PickObjects) {
                button.transform.parent.gameObject.SetActive(false);
                button.SetActive(false);
            }
        }

        public override IEnumerator WaitForPick() {
            while(roundActive) {
                yield return null;
            }
        }

        public virtual void PickDelegate(BaseButton button) {
            ReplyWrapper reply = new ReplyWrapper();
            // TryParse sets Choice to 0 when the name does not parse, so the -1 default is never
            // sent.
            if(int.TryParse(button.name, out reply.Choice)) {
            } else {
                UnityEngine.Debug.Log("String could not be parsed.");
            }
            string jsonData = JsonConvert.SerializeObject(reply);

            foreach(GameObject buttonObject in PickObjects) {
                if(buttonObject.GetComponent<Animator>())
                    buttonObject.GetComponent<Animator>().Play("NotSelected");
            }

            // The button's parent, not the button, carries the Selected animator.
            if(button.transform.parent.gameObject.GetComponent<Animator>())
                button.transform.parent.gameObject.GetComponent<Animator>().Play("Selected");

            StartCoroutine(SendPick(new string[]{ EndPoint, jsonData }));
        }

        public virtual IEnumerator SendPick(string[] stringParams) {
            foreach(GameObject obj in PickObjects) {
                obj.GetComponentInChildren<ScalingButton>().SetButtonEnabled(false);
            }
            // The two-second pause comes before the request, so the selected animation can play
            // first.
            yield return new WaitForSeconds(2.0f);
            yield return StartCoroutine(NetworkController.GetInstance().processRequest("GenericNetworkStrategy", "SendRequest", stringParams));
            Hide();
        }
    }

    class ReplyWrapper {
        /// <summary>
        /// Serializes as {"Choice":n}; for example, a button named "2" sends {"Choice":2}.
        /// </summary>
        public int Choice = -1;
    }
}
