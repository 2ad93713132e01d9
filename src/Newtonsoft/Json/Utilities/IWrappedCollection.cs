/*
 * A non-generic IList that also exposes the collection object underneath it.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedCollection : IList
    {
        object UnderlyingCollection { get; }
    }
}
