using System;

namespace DorveRo.Segmentation
{
    /// <summary>
    /// A Leanplum action that opens one of the game's own dialogs, named by dialogName; the field name
    /// must match the key in the received data to be filled.
    /// </summary>
    [Serializable]
    public class LeanplumTriggerDialogData
    {
        public string dialogName;
    }
}
