using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GameEngine2
{
    /// <summary>
    /// Contract resolver that reads some properties of a type from JSON fields of other names
    /// (see JsonSerializerExtensions.addPropertyOverride).
    /// </summary>
    public class PropertyOverrideContractResolver : DefaultContractResolver
    {
        // Per type: property (member) name to the JSON field name it is read from now.
        private Dictionary<Type, Dictionary<string, string>> overrides = new Dictionary<Type, Dictionary<string, string>>();

        public void AddOverride(Type type, string jsonName, string overrideName)
        {
            Dictionary<string, string> names;
            if (!overrides.TryGetValue(type, out names))
            {
                names = new Dictionary<string, string>();
                overrides[type] = names;
            }

            // The member now read from jsonName: one renamed before, else the member of that name.
            string member = names.Where(kv => kv.Value == jsonName).Select(kv => kv.Key).FirstOrDefault() ?? jsonName;

            if (member == overrideName)
            {
                names.Remove(member);
            }
            else
            {
                names[member] = overrideName;
            }
        }

        public override JsonContract ResolveContract(Type type)
        {
            // Contracts of overridden types are built each time, so a rename takes effect at once.
            if (HasOverrides(type))
            {
                return CreateContract(type);
            }
            return base.ResolveContract(type);
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
            foreach (KeyValuePair<Type, Dictionary<string, string>> entry in overrides)
            {
                if (!entry.Key.IsAssignableFrom(type))
                {
                    continue;
                }
                foreach (JsonProperty property in properties)
                {
                    string jsonName;
                    if (entry.Value.TryGetValue(property.UnderlyingName, out jsonName))
                    {
                        property.PropertyName = jsonName;
                    }
                }
            }
            return properties;
        }

        private bool HasOverrides(Type type)
        {
            foreach (KeyValuePair<Type, Dictionary<string, string>> entry in overrides)
            {
                if (entry.Value.Count > 0 && entry.Key.IsAssignableFrom(type))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
