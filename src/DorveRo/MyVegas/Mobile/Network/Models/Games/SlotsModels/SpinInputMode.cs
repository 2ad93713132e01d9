namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    /// <summary>
    /// How a spin was started, sent as the first value of a spin request: a paid spin or a free
    /// spin.
    /// </summary>
    public enum SpinInputMode
    {
        Spin,
        FreeSpin
    }
}
