/*
 * A key-value record that is filled with Add and dispatched with Send.
 */
namespace DorveRo.Kinesis
{
    public interface IKinesisRecord
    {
        void Add(string key, object value);
        void Send();
    }
}
