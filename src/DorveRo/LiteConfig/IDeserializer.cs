/*
 * Turns raw config bytes into an object of the requested type T.
 */
namespace DorveRo.LiteConfig
{
    public interface IDeserializer
    {
        T Deserialize<T>(byte[] configData);
    }
}
