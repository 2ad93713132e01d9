namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra
{
    /// <summary>
    /// Outcome code sent in a spin request's suppressed outcomes (SO): Suppress asks the server
    /// not to award new free spins from a free spin.
    /// </summary>
    public enum FreeSpinSuppress
    {
        None,
        Suppress
    }
}
