/*
 * Fills an object from JSON that has already been parsed into an object.
 */
namespace DorveRo.Network
{
    public interface IJsonParser
    {
        void FromJson(object parsedJson);
    }
}
