/*
 * Basic text message. Init locates a tk2dTextMesh on MessageObject or one of its children.
 * ShowMessage writes MessageText into that mesh and activates its GameObject, and HideMessage
 * deactivates it. MessageObject must be assigned before Init, or TextMesh stays unset and both
 * show and hide log an error and return.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class MessageStrategy : AMessageStrategy
    {
        /// <summary>
        /// Defaults to empty, so showing before any text is assigned writes an empty string.
        /// </summary>
        protected string messageText = string.Empty;
        protected GameObject messageObject;

        #region Class Methods

        public MessageStrategy()
        {
        }

        public override IEnumerator Init()
        {
            // Runs once here, so changing MessageObject later needs another SetTextMesh call.
            SetTextMesh();
            yield return null;
        }

        public override GameObject MessageObject
        {
            get { return messageObject; }
            set { messageObject = value; }
        }

        public override string MessageText
        {
            get { return messageText; }
            set { messageText = value; }
        }

        public override IEnumerator HideMessage()
        {
            if (TextMesh == null)
            {
                PSLog.LogError("[HideMessage] Text Mesh has no valid reference.");
                yield break;
            }
            // Deactivates the mesh's own GameObject, which may be a child rather than
            // MessageObject itself.
            TextMesh.gameObject.SetActive(false);

            yield return null;
        }

        public override IEnumerator ShowMessage()
        {
            if (TextMesh == null)
            {
                PSLog.LogError("[ShowMessage] Text Mesh has no valid reference.");
                yield break;
            }
            tk2dTextMeshUtils.SetText(TextMesh, MessageText);
            TextMesh.gameObject.SetActive(true);

            yield return null;
        }

        public override void SetTextMesh()
        {
            if (MessageObject == null)
            {
                return;
            }
            // Checks the object itself first and only then searches its children.
            TextMesh = MessageObject.GetComponent<tk2dTextMesh>();

            // Make sure we have this reference.
            if (TextMesh == null)
            {
                TextMesh = MessageObject.GetComponentInChildren<tk2dTextMesh>();
            }
            if (TextMesh == null)
            {
                // Only logged, and later show and hide calls log again and do nothing.
                PSLog.LogError("[SetTextMesh] Text Mesh has no valid reference.");
            }
        }

        #endregion
    }
}
