namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games
{
    /// <summary>
    /// Marks the API controllers of the slot games, so DotNetMobileServer can look them up by game name.
    /// </summary>
    public interface IGameController
    {
    }
}
