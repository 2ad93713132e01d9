namespace GameEngine2
{
    /// <summary>
    /// A view of the game (the game view or its transition view) that view strategies belong to.
    /// </summary>
    public interface IView
    {
    }
}
