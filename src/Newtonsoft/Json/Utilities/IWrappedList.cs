/*
 * A non-generic IList that also exposes the list object underneath it.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedList : IList
    {
        object UnderlyingList { get; }
    }
}
