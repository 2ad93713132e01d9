namespace DorveRo.Network
{
    /// <summary>
    /// A timer the config holds for timing code while debugging.
    /// </summary>
    public class CodeTimer
    {
    }
}
