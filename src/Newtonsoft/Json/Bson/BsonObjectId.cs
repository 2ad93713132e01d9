/*
 * Wraps a BSON ObjectId as its raw byte array, rejecting a null array or any length other than
 * twelve bytes at construction.
 */
using System;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Bson
{
    public class BsonObjectId
    {
        public byte[] Value { get; private set; }

        public BsonObjectId(byte[] value)
        {
            ValidationUtils.ArgumentNotNull(value, "value");

            if (value.Length != 12)
                throw new Exception("An ObjectId must be 12 bytes");

            Value = value;
        }
    }
}
