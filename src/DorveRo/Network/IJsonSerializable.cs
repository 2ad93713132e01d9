/*
 * Converts the implementing object into a JSON string.
 */
namespace DorveRo.Network
{
    public interface IJsonSerializable
    {
        string ToJson();
    }
}
