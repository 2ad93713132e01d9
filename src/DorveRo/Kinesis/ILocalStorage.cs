/*
 * Holds one readable and writable string of stored data.
 */
namespace DorveRo.Kinesis
{
    public interface ILocalStorage
    {
        string Data { get; set; }
    }
}
