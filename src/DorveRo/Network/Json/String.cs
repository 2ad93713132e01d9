/*
 * Exposes a parsed JSON value as text by storing the result of AsString in Value.
 */
using System;

namespace DorveRo.Network.Json
{
    public class String : IJsonParser
    {
        public String()
        {
            
        }

        public string Value { get; private set; }

        public void FromJson(object parsedJson)
        {
            Value = parsedJson.AsString();
        }
    }

}
