using System;

namespace DorveRo.Segmentation
{
    /// <summary>
    /// Fields of the single purchase pack dialog action; field names must match the keys in the
    /// received data to be filled.
    /// </summary>
    [Serializable]
    public class LeanplumSPPData
    {
        public string backgroundImage;
        public string titleText;
        public string subtitleText;
        public string actionText;
    }
}
