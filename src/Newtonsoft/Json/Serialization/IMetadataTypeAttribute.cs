/*
 * Gives access to a metadata class Type held by an attribute.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
    internal interface IMetadataTypeAttribute
    {
        Type MetadataClassType { get; }
    }
}
