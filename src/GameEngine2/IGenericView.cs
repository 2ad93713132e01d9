namespace GameEngine2
{
    /// <summary>
    /// The subview that shows a GameEngine2 game.
    /// </summary>
    public interface IGenericView
    {
    }
}
