/*
 * Total-win message that reuses MessageStrategy's text mesh handling. It fills the "<total>"
 * placeholder in MessageText with the free-spin total win amount before showing it.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class FreeSpinTotalWinMessageStrategy : MessageStrategy
    {
        #region Class Methods

        public FreeSpinTotalWinMessageStrategy() { }

        protected long GetTotalWinAmount()
        {
            // Reads the "FreeSpinTotalWinAmount" element of the writable model as a long, passing
            // 0 as the fallback argument.
            return GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("FreeSpinTotalWinAmount", 0);
        }

        
        public override IEnumerator ShowMessage()
        {
            if (TextMesh == null)
            {
                PSLog.LogError("[ShowMessage] Text Mesh has no valid reference.");
                yield break;
            }
            // Every "<total>" is replaced. Text without the placeholder is shown unchanged, and
            // the empty default from MessageStrategy shows as empty.
            string message = MessageText.Replace("<total>", Util.formatNumber(GetTotalWinAmount()));
            tk2dTextMeshUtils.SetText(TextMesh, message);
            TextMesh.gameObject.SetActive(true);

            yield return null;
        }

        #endregion

    }
}
