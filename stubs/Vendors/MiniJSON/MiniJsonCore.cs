// Shared engine of the MiniJSON stand-ins (MiniJSON.Json, MiniJSON_AOTSafe.Json): parses and writes JSON
// through Newtonsoft.Json, in MiniJSON's shapes: objects as Dictionary<string, object>, arrays as
// List<object>, integers as long, other numbers as double, strings, bools and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace VendorStandIns.MiniJson
{
    internal static class MiniJsonCore
    {
        /// <summary>Parses json; null for null/empty input or text that is not valid JSON (as MiniJSON).</summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    if (!reader.Read())
                        return null;
                    object value = ReadValue(reader);
                    // trailing garbage makes the text invalid
                    if (reader.Read() && reader.TokenType != JsonToken.Comment)
                        return null;
                    return value;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ReadValue(JsonReader reader)
        {
            while (reader.TokenType == JsonToken.Comment)
            {
                if (!reader.Read()) throw new JsonReaderException("Unexpected end of JSON");
            }
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    var dict = new Dictionary<string, object>();
                    while (reader.Read())
                    {
                        if (reader.TokenType == JsonToken.Comment) continue;
                        if (reader.TokenType == JsonToken.EndObject) return dict;
                        if (reader.TokenType != JsonToken.PropertyName) throw new JsonReaderException("Expected a property name");
                        string name = (string)reader.Value;
                        if (!reader.Read()) break;
                        dict[name] = ReadValue(reader);
                    }
                    throw new JsonReaderException("Unexpected end of JSON object");
                }
                case JsonToken.StartArray:
                {
                    var list = new List<object>();
                    while (reader.Read())
                    {
                        if (reader.TokenType == JsonToken.Comment) continue;
                        if (reader.TokenType == JsonToken.EndArray) return list;
                        list.Add(ReadValue(reader));
                    }
                    throw new JsonReaderException("Unexpected end of JSON array");
                }
                case JsonToken.Integer:
                    if (reader.Value is long) return reader.Value;
                    // beyond the range of long: MiniJSON falls back to double
                    if (reader.Value is System.Numerics.BigInteger)
                        return (double)(System.Numerics.BigInteger)reader.Value;
                    return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                case JsonToken.Float:
                    return Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                case JsonToken.String:
                    return (string)reader.Value;
                case JsonToken.Boolean:
                    return (bool)reader.Value;
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new JsonReaderException("Unexpected token " + reader.TokenType);
            }
        }

        /// <summary>Writes obj as JSON: dictionaries, lists, strings, bools, numbers; anything else as its ToString().</summary>
        public static string Serialize(object obj)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw))
            {
                writer.Formatting = Formatting.None;
                WriteValue(writer, obj);
            }
            return sw.ToString();
        }

        private static void WriteValue(JsonWriter writer, object value)
        {
            if (value == null) { writer.WriteNull(); return; }
            if (value is string) { writer.WriteValue((string)value); return; }
            if (value is bool) { writer.WriteValue((bool)value); return; }
            if (value is char) { writer.WriteValue(value.ToString()); return; }
            if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    writer.WritePropertyName(e.Key.ToString());
                    WriteValue(writer, e.Value);
                }
                writer.WriteEndObject();
                return;
            }
            if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                    WriteValue(writer, item);
                writer.WriteEndArray();
                return;
            }
            if (value is float)
            {
                writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture));
                return;
            }
            if (value is double || value is decimal)
            {
                writer.WriteRawValue(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
                return;
            }
            if (value is sbyte || value is byte || value is short || value is ushort || value is int
                || value is uint || value is long || value is ulong)
            {
                writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }
            // This stub writes an enum as its number; MiniJSON's own serializer has no enum case
            // and writes an enum as the quoted string of its name.
            if (value is Enum)
            {
                writer.WriteRawValue(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                return;
            }
            writer.WriteValue(value.ToString());
        }
    }
}
