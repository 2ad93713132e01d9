using DorveRo.Network.Models;

namespace DorveRo.Network
{
    /// <summary>
    /// A response model that carries the "Common" block (balances, level, events).
    /// </summary>
    public interface IModelWithCommon
    {
        Common Common { get; }
    }
}
