/*
 * Turns a range of GameObjects, or a named child of each, on or off, and when turning on, shows
 * one multiplier display per entry of the multiplier model. Parameters: [0] is "true" to activate,
 * and any other value deactivates; [1] is the start index and [2] the inclusive end index, both
 * parsed as ints; [3] is an optional child path.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using static GameEngine2.GameEvents;

using GameEngine2.ModelStrategies;


namespace GameEngine2.Strategies {
    public class HeartRomanceTopText : GameObjectListStrategy {

        public HeartRomanceTopText() : base() { }

        public override IEnumerator SetActive(string[] parameters) {

            // With an empty list the coroutine ends at once and touches nothing.
            if(GameObjects.Count == 0) {
                yield break;
            }

            bool active = false;

            if(parameters.Length > 0) {
                active = (parameters[0] == "true") ? true : false;
            }

            StartingIndex = 0;
            if(parameters.Length > 1) {
                // int.Parse throws on text that is not a number.
                StartingIndex = int.Parse(parameters[1]);
            }

            EndingIndex = GameObjects.Count - 1;
            if(parameters.Length > 2) {
                EndingIndex = int.Parse(parameters[2]);
            }

            // The end index is inclusive, so both indices must lie within GameObjects.
            for(int i = StartingIndex; i <= EndingIndex; ++i) {
                GameObject gameObj = GameObjects[i];
                if(gameObj != null) {
                    // An empty child path counts as absent and toggles the whole object; a child
                    // that is not found is skipped.
                    if(parameters.Length > 3 && parameters[3] != string.Empty) {
                        Transform transform = gameObj.transform.Find(parameters[3]);
                        if(transform != null) {
                            transform.gameObject.SetActive(active);
                        }
                    } else {
                        gameObj.SetActive(active);
                    }
                }

            }
    

        if(active) {
                var MultiplierSet = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ModelStrategies.MultiplierSetModelStrategy>(string.Empty, string.Empty, true);


                

                // Each child named by its index, for example "0" and "1", must exist under
                // GameObjects[0]. This pass hides it and the descendants that are currently
                // active.
                for(int i = 0; i < MultiplierSet.MultiplierSet.Count; ++i) {
                    Transform[] objects = GameObjects[0].transform.Find(i.ToString()).GetComponentsInChildren<Transform>();
                    foreach(Transform o in objects) {
                        o.gameObject.SetActive(false);
                    }
                }

                // With MultiplierSet [2, 5], this turns on "0", "0/2", "1" and "1/5".
                for(int i = 0; i < MultiplierSet.MultiplierSet.Count; ++i) {
                    Debug.Log(i + "/" + MultiplierSet.MultiplierSet[i]);
                    GameObjects[0].transform.Find(i.ToString()).gameObject.SetActive(true);
                    GameObjects[0].transform.Find(i + "/" + MultiplierSet.MultiplierSet[i]).gameObject.SetActive(true);
                }
            }
            yield return null;
        }
    }
}
