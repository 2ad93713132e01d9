using System;

namespace DorveRo.Segmentation
{
    /// <summary>
    /// Fields of a silent action: the common action to run and its data, with no dialog shown.
    /// </summary>
    [Serializable]
    public class LeanplumSilentActionData
    {
        public string actionType;
        public string actionData;
    }
}
