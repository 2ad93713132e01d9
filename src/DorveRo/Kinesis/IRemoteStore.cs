/*
 * Stores a string of records and reports an integer result to onComplete.
 */
using System;

namespace DorveRo.Kinesis
{
    public interface IRemoteStore
    {
        void Store(string records, Action<int> onComplete);
    }
}
