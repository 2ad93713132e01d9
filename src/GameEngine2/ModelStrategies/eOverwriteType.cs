namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// Marks how a model strategy's stored data is treated from one reply to the next
    /// (see AModelStrategy.determineDataResponse and GE2ComponentModel.clearNeccessaryModels).
    /// eEmpty means "no override" where an override can be given.
    /// </summary>
    public enum eOverwriteType
    {
        eEmpty,
        eOverwriteNone,     // The default: the model is dropped before each reply.
        eOverwriteClean,    // A reply without data for the model clears it.
        MERGE,
        DO_NOT_OVERWRITE,
        ReplaceExisting
    }
}
