namespace GameEngine2
{
    /// <summary>
    /// A state of the game's view state machine.
    /// </summary>
    public interface IViewState
    {
    }
}
