/*
 * Exposes client information as a string-keyed dictionary of objects.
 */
using System.Collections.Generic;

namespace DorveRo.Network
{
    public interface IKontagentClientInfo
    {
        IDictionary<string, object> ToObjectDictionary();
    }
}
