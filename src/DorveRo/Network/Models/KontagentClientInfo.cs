/*
 * Client info sent as JSON: a device type chosen from a tablet flag and a sender id, built into a
 * two-key dictionary and serialized with JSONWrapper's MiniJSON option.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
    public class KontagentClientInfo
    {
        public KontagentClientInfo(string senderId, bool isTablet)
        {
            this.DeviceType = isTablet ? DeviceType.Tablet : DeviceType.Phone;
            this.SenderId = senderId;
        }
        
        public DeviceType DeviceType { get; set; }

        public string SenderId { get; set; }


        public IDictionary<string, object> ToObjectDictionary()
        {
            var dictionary = new Dictionary<string, object>();
            // The enum is stored as its name, so "Tablet" is written when isTablet was true and
            // "Phone" when it was false.
            dictionary.Add("DeviceType",this.DeviceType.ToString());
            dictionary.Add("SenderId", SenderId);
            return dictionary;
        }

        public string ToJson()
        {
            return JSONWrapper.Serialize(ToObjectDictionary(),JSONWrapper.JSONLibrary.MiniJSON);
        }
       
    };
}
