/*
 * Store kinds, with Unknown as the zero default and None a separate, last value.
 */
namespace DorveRo.Network
{
    public enum StoreType
    {
        Unknown,
        Amazon,
        Apple,
        GooglePlay,
        Facebook,
        None
    }
}
