using System;
using Newtonsoft.Json;

namespace GameEngine2
{
    /// <summary>
    /// Lets a game definition read a model strategy's property from a JSON field of another name
    /// (ModelOverride). GE2ComponentModel renames before a reply is read and renames back after it.
    /// </summary>
    public static class JsonSerializerExtensions
    {
        /// <summary>
        /// From now on the property of strategyType that is read from the JSON field jsonName is read
        /// from overrideName instead. Calling it again with the two names swapped undoes it.
        /// </summary>
        public static void addPropertyOverride(this JsonSerializer serializer, Type strategyType, string jsonName, string overrideName)
        {
            PropertyOverrideContractResolver resolver = serializer.ContractResolver as PropertyOverrideContractResolver;
            if (resolver == null)
            {
                resolver = new PropertyOverrideContractResolver();
                serializer.ContractResolver = resolver;
            }
            resolver.AddOverride(strategyType, jsonName, overrideName);
        }
    }
}
