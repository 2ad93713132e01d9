using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

/// <summary>
/// A Newtonsoft.Json JsonConverter that converts a Vector3 to JSON.
/// 
/// To use, simply pass in a new Vector3Converter in when you call JsonConvert.SerializeObject, like this:
/// var json = JsonConvert.SerializeObject(vector3, new Vector3Converter());
/// </summary>
public class Vector3Converter : JsonConverter
{
    #region OVERRIDES

    /// <summary>
    /// Reading is switched off, so the serializer never calls ReadJson and reads Vector3 with its
    /// own default handling.
    /// </summary>
    public override bool CanRead
    {
        get { return false; }
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Vector3);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotImplementedException("Unimplemented because CanRead is false.");
    }

    /// <summary>
    /// Writes only the three components, e.g. {"x":1.0,"y":2.0,"z":0.0}, leaving out any other
    /// Vector3 members.
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        JObject json = new JObject();

        Vector3 vector3 = (Vector3)value;

        json["x"] = vector3.x;
        json["y"] = vector3.y;
        json["z"] = vector3.z;

        json.WriteTo(writer);
    }

    #endregion
}
