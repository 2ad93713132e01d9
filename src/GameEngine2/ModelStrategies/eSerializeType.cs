namespace GameEngine2.ModelStrategies
{
    /// <summary>
    /// How a model strategy takes in the model of the previous reply (see AModelStrategy.insertPreviousData).
    /// eEmpty means "no override" where an override can be given.
    /// </summary>
    public enum eSerializeType
    {
        eEmpty,
        eSerializeAll,      // The new model stands alone.
        eSerializePartial   // Properties still null on the new model are taken from the previous one.
    }
}
