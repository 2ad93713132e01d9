namespace DorveRo.Network
{
    /// <summary>
    /// Unknown means not yet known; None means there is no store.
    /// </summary>
    public enum StoreType
    {
        Unknown,
        Amazon,
        Apple,
        GooglePlay,
        Facebook,
        None,
        /// <summary>
        /// Where the store was opened from, recorded as the store view source.
        /// </summary>
        Low_Funds_Dialog,
        Low_Loyalty_Dialog
    }
}
