namespace DorveRo.Network
{
    /// <summary>
    /// Why a connect flow runs: the first connect of the app, or a reconnect after a failure or
    /// a change of account. Reported with each load event.
    /// </summary>
    public enum ConnectionType
    {
        Connect,
        Reconnect
    }
}
