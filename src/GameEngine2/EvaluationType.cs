namespace GameEngine2
{
    /// <summary>
    /// How a sequence element is run: the first word of the element ("call", "wait", "group").
    /// </summary>
    public enum EvaluationType
    {
        eCall,
        eWait,
        eGroup
    }
}
