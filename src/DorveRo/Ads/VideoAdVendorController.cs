namespace DorveRo.Ads
{
    /// <summary>
    /// Settings shared by the video ad vendor handlers.
    /// </summary>
    public static class VideoAdVendorController
    {
        /// <summary>
        /// Seconds a handler waits for a vendor to load or initialize before it gives up.
        /// </summary>
        public const int VideoAdLoadTimeout = 30;
    }
}
