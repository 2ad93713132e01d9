namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// What a freshly deserialized model strategy says about the data it got (see AModelStrategy.determineDataResponse).
    /// </summary>
    public enum eDataRecievedResponse
    {
        eDataRecieved,          // At least one property was filled in: the new model replaces the stored one.
        eNoDataRecievedClear,   // Nothing was filled in and the stored model is cleared.
        eNoDataRecievedLeave    // Nothing was filled in and the stored model is left as it is.
    }
}
