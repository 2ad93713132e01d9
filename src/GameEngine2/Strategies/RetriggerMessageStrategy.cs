/*
 * Shows a free spin retrigger message as text when the free spin state component reports a
 * trigger. ShowMessage first needs a TextMesh, then asks GetTotalRetriggerAmount for a count. That
 * method checks the trigger through EvaluateRetriggerComponent before reading returnedFreeSpins
 * from the free spin state model. The count is put into MessageText in place of the "<total>"
 * token, and the text mesh is turned on.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class RetriggerMessageStrategy : MessageStrategy
    {
        #region Class Methods

        public RetriggerMessageStrategy()
        {
        }

        protected int GetTotalRetriggerAmount()
        {
            // Uses the same free spin state model as the banner counts, so this shows the returned
            // spin count, not a running total.
            if (EvaluateRetriggerComponent())
            {
                FreeSpinStateModelStrategy freeSpinStateModelStrategy =
                    GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<FreeSpinStateModelStrategy>(string.Empty, string.Empty, true);
                if (freeSpinStateModelStrategy != null)
                {
                    if (freeSpinStateModelStrategy.returnedFreeSpins != null)
                    {
                        // returnedFreeSpins is checked against null before this cast, so the cast
                        // does not run on a missing value.
                        return (int) freeSpinStateModelStrategy.returnedFreeSpins;
                    }
                }
            }
            return -1;
        }

        protected bool EvaluateRetriggerComponent()
        {
            return GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered("FreeSpinState");
        }

        public override IEnumerator ShowMessage()
        {
            if (TextMesh == null)
            {
                // A missing text mesh is only logged, and the coroutine ends without reading the
                // model.
                PSLog.LogError("[ShowMessage] Text Mesh has no valid reference.");
                yield break;
            }
            int retriggerAmount = GetTotalRetriggerAmount();

            // -1 means nothing was triggered. No message is shown, and an earlier message keeps
            // its visibility.
            if (retriggerAmount == -1)
            {
                yield break;
            }
            string message = MessageText.Replace("<total>", Util.formatNumber(retriggerAmount));
            tk2dTextMeshUtils.SetText(TextMesh, message);
            // Only the text mesh's own game object is turned on here, and nothing in this class
            // turns it off again.
            TextMesh.gameObject.SetActive(true);

            yield return null;
        }

        #endregion
    }
}
