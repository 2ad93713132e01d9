using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    /// <summary>
    /// Reads JSON text into plain objects and writes them back: objects become
    /// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long, other numbers
    /// double, and true/false/null bool and null. Deserialize returns null for text that is not
    /// valid JSON.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }

            Parser parser = new Parser(json);
            try
            {
                object value = parser.ParseValue();
                parser.SkipWhitespace();
                // Anything left after the value makes the whole text invalid.
                return parser.AtEnd ? value : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            StringBuilder builder = new StringBuilder();
            SerializeValue(obj, builder);
            return builder.ToString();
        }

        private sealed class Parser
        {
            private readonly string json;
            private int position;

            public Parser(string json)
            {
                this.json = json;
            }

            public bool AtEnd { get { return position >= json.Length; } }

            public void SkipWhitespace()
            {
                while (!AtEnd && char.IsWhiteSpace(json[position]))
                {
                    position++;
                }
            }

            private char Next()
            {
                if (AtEnd)
                {
                    throw new FormatException("Unexpected end of JSON");
                }
                return json[position++];
            }

            private void Expect(string word)
            {
                if (string.CompareOrdinal(json, position, word, 0, word.Length) != 0)
                {
                    throw new FormatException("Expected " + word);
                }
                position += word.Length;
            }

            public object ParseValue()
            {
                SkipWhitespace();
                if (AtEnd)
                {
                    throw new FormatException("Unexpected end of JSON");
                }

                char c = json[position];
                switch (c)
                {
                    case '{':
                        return ParseObject();
                    case '[':
                        return ParseArray();
                    case '"':
                        return ParseString();
                    case 't':
                        Expect("true");
                        return true;
                    case 'f':
                        Expect("false");
                        return false;
                    case 'n':
                        Expect("null");
                        return null;
                    default:
                        if (c == '-' || char.IsDigit(c))
                        {
                            return ParseNumber();
                        }
                        throw new FormatException("Unexpected character " + c);
                }
            }

            private Dictionary<string, object> ParseObject()
            {
                Dictionary<string, object> table = new Dictionary<string, object>();
                position++; // {
                SkipWhitespace();
                if (!AtEnd && json[position] == '}')
                {
                    position++;
                    return table;
                }

                while (true)
                {
                    SkipWhitespace();
                    if (AtEnd || json[position] != '"')
                    {
                        throw new FormatException("Expected a key");
                    }
                    string key = ParseString();
                    SkipWhitespace();
                    if (Next() != ':')
                    {
                        throw new FormatException("Expected :");
                    }
                    // A repeated key keeps the last value.
                    table[key] = ParseValue();
                    SkipWhitespace();
                    char c = Next();
                    if (c == '}')
                    {
                        return table;
                    }
                    if (c != ',')
                    {
                        throw new FormatException("Expected , or }");
                    }
                }
            }

            private List<object> ParseArray()
            {
                List<object> array = new List<object>();
                position++; // [
                SkipWhitespace();
                if (!AtEnd && json[position] == ']')
                {
                    position++;
                    return array;
                }

                while (true)
                {
                    array.Add(ParseValue());
                    SkipWhitespace();
                    char c = Next();
                    if (c == ']')
                    {
                        return array;
                    }
                    if (c != ',')
                    {
                        throw new FormatException("Expected , or ]");
                    }
                }
            }

            private string ParseString()
            {
                StringBuilder s = new StringBuilder();
                position++; // opening quote
                while (true)
                {
                    char c = Next();
                    if (c == '"')
                    {
                        return s.ToString();
                    }
                    if (c != '\\')
                    {
                        s.Append(c);
                        continue;
                    }

                    c = Next();
                    switch (c)
                    {
                        case '"':
                        case '\\':
                        case '/':
                            s.Append(c);
                            break;
                        case 'b':
                            s.Append('\b');
                            break;
                        case 'f':
                            s.Append('\f');
                            break;
                        case 'n':
                            s.Append('\n');
                            break;
                        case 'r':
                            s.Append('\r');
                            break;
                        case 't':
                            s.Append('\t');
                            break;
                        case 'u':
                            if (position + 4 > json.Length)
                            {
                                throw new FormatException("Bad unicode escape");
                            }
                            s.Append((char)int.Parse(json.Substring(position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            position += 4;
                            break;
                        default:
                            throw new FormatException("Bad escape \\" + c);
                    }
                }
            }

            private object ParseNumber()
            {
                int start = position;
                while (!AtEnd && "+-0123456789.eE".IndexOf(json[position]) >= 0)
                {
                    position++;
                }
                string number = json.Substring(start, position - start);

                if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
                {
                    long whole;
                    if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
                    {
                        return whole;
                    }
                }

                double real;
                if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
                {
                    return real;
                }
                throw new FormatException("Bad number " + number);
            }
        }

        private static void SerializeValue(object value, StringBuilder builder)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                SerializeString((string)value, builder);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                SerializeObject((IDictionary)value, builder);
            }
            else if (value is IList)
            {
                SerializeArray((IList)value, builder);
            }
            else if (value is char)
            {
                SerializeString(value.ToString(), builder);
            }
            else if (value is float)
            {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is uint || value is long || value is sbyte || value is byte
                     || value is short || value is ushort || value is ulong || value is decimal)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                // Any other type (enums included) is written as its string form.
                SerializeString(value.ToString(), builder);
            }
        }

        private static void SerializeObject(IDictionary obj, StringBuilder builder)
        {
            bool first = true;
            builder.Append('{');
            foreach (object key in obj.Keys)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                SerializeString(key.ToString(), builder);
                builder.Append(':');
                SerializeValue(obj[key], builder);
                first = false;
            }
            builder.Append('}');
        }

        private static void SerializeArray(IList array, StringBuilder builder)
        {
            bool first = true;
            builder.Append('[');
            foreach (object item in array)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                SerializeValue(item, builder);
                first = false;
            }
            builder.Append(']');
        }

        private static void SerializeString(string str, StringBuilder builder)
        {
            builder.Append('"');
            foreach (char c in str)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < ' ' || c > '~')
                        {
                            builder.Append("\\u");
                            builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }
    }
}
