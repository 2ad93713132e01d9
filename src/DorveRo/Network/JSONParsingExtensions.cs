/*
 * Reads typed values out of the loosely typed objects a JSON deserializer produces: string-keyed
 * dictionaries for objects, object lists for arrays, and boxed scalars. The As* helpers convert or
 * cast one value, and the Get* helpers look a field up with TryGetValue and hand the result to the
 * matching As* helper. A missing field yields a fallback rather than an exception: false, zero,
 * default(DateTime) or null. The GetNullable* variants also turn a present but null field into
 * null. Generic overloads constrained to IJsonParser build a new T and let it fill itself through
 * FromJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorveRo.Network.Json;

namespace DorveRo.Network
{
	public static class JsonParsingExtensions
	{
		#region Cast Helpers
		
		/// <summary>
		/// Convert.ToBoolean turns null into false and any nonzero number into true, and accepts
		/// only the strings "true" or "false" (any case); a string such as "1" throws
		/// FormatException.
		/// </summary>
		public static bool AsBool(this object obj)
		{
			return Convert.ToBoolean(obj);
		}
		
		public static DateTime AsDateTime(this object obj)
		{
			// The value goes through its string form and DateTime.Parse, so the current culture
			// decides the accepted formats. ToUniversalTime treats a result with no offset or zone
			// as local time before shifting it.
			return DateTime.Parse(obj.AsString()).ToUniversalTime();
		}
		
		public static TimeSpan AsTimeSpan(this object obj)
		{
			// Parses the string form, so "01:30:00" becomes ninety minutes; a value that does not
			// parse throws.
			return TimeSpan.Parse(obj.AsString());
		}
		
		public static decimal AsDecimal(this object obj)
		{
			return Convert.ToDecimal(obj);
		}
		
		public static IEnumerable<object> AsEnumerable(this object obj)
		{
			// These are casts, not conversions: a value of another shape throws
			// InvalidCastException, and null comes back as null.
			return (IEnumerable<object>)obj;
		}
		
		public static int AsInt(this object obj)
		{
			// Convert rounds fractional numbers to the nearest even integer, so 2.5 gives 2 and
			// 3.5 gives 4; a value outside the Int32 range throws OverflowException, and null
			// gives 0.
			return Convert.ToInt32(obj);
		}
		
		public static IList<object> AsList(this object obj)
		{
			return (IList<object>)obj;
		}
		
		public static long AsLong(this object obj)
		{
			return Convert.ToInt64(obj);
		}
		
		public static IDictionary<string, object> AsObjectDictionary(this object obj)
		{
			return (IDictionary<string, object>)obj;
		}
		
		public static short AsShort(this object obj)
		{
			return Convert.ToInt16(obj);
		}
		
		public static string AsString(this object obj)
		{
			// Convert.ToString returns an empty string for null, not null.
			return Convert.ToString(obj);
		}
		
		public static float AsFloat(this object obj)
		{
			return Convert.ToSingle(obj);
		}

		public static double AsDouble(this object obj)
		{
			return Convert.ToDouble(obj);
		}
		#endregion

		#region Dictionary<string, object> Extensions

		private const string errorLogFormat = "Dictionary: {0} doesn't contain field: {1}";
		public static bool GetBool(this IDictionary<string, object> obj, string fieldName)
		{
			// Only forwards to GetBoolOrDefault, so a missing field reads as false rather than
			// throwing.
			return obj.GetBoolOrDefault(fieldName);
		}
		
		public static bool GetBoolOrDefault(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsBool();
			else
				return false;
		}
		
		public static DateTime GetDateTime(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			// A missing field gives default(DateTime), which is DateTime.MinValue.
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsDateTime();
			else
				return default(DateTime);
		}
		
		public static decimal GetDecimal(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsDecimal();
			else
				return 0M;
		}
		
		public static TEnum GetEnum<TEnum>(this IDictionary<string, object> obj, string fieldName)
		{
			// Parsing ignores case and also accepts a numeric string, even one that names no
			// declared member. A missing field reaches Enum.Parse as null and throws
			// ArgumentNullException.
			return (TEnum)Enum.Parse(typeof(TEnum), obj.GetString(fieldName), true);
		}
		
		public static TEnum GetEnumOrDefault<TEnum>(this IDictionary<string, object> obj, string fieldName)
		{
			// ArgumentNullException from a missing field and ArgumentException from an unknown
			// name both land in the first catch; OverflowException covers a number too large for
			// the enum. Any other exception still propagates.
			try
			{
				return obj.GetEnum<TEnum>(fieldName);
			}
			catch (ArgumentException)
			{
				return default(TEnum);
			}
			catch (OverflowException)
			{
				return default(TEnum);
			}
		}

		public static IEnumerable<object> GetEnumerable(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsEnumerable();
			else
				return null;
		}
		
		public static IEnumerable<T> GetEnumerable<T>(this IDictionary<string, object> obj, string fieldName)
						where T : IJsonParser, new()
		{
			return obj.GetEnumerable(fieldName).Select((value) =>
			{
				// Select is lazy, so each enumeration of the result builds and parses fresh
				// instances, and parse errors surface only when the sequence is read.
				T instance = new T();
				instance.FromJson(value);
				return instance;
			});
		}
		
		public static int GetInt(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsInt();
			else
				return 0;
		}
		
		public static IList<object> GetList(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsList();
			else
				return null;
		}
		
		/// <summary>
		/// ToList enumerates once, so the instances are built a single time and then shared by
		/// every reader of the list.
		/// </summary>
		public static IList<T> GetList<T>(this IDictionary<string, object> obj, string fieldName)
						where T : IJsonParser, new()
		{
			return obj.GetEnumerable<T>(fieldName).ToList();
		}
		
		public static long GetLong(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsLong();
			else
				return 0L;
		}
		public static long? GetNullableLong(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			// Unlike GetLong, which turns a present null into 0 through Convert.ToInt64, this
			// family returns null both for a missing field and for a null value.
			if (obj.TryGetValue(fieldName, out returnValue) && returnValue != null)
				return returnValue.AsLong();
			else
				return null;
		}

		public static bool? GetNullableBool(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue) && returnValue != null)
				return Convert.ToBoolean(returnValue);
			else
				return null;
		}
		public static int? GetNullableInt(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue) && returnValue != null)
				return Convert.ToInt32(returnValue);
			else
				return null;
		}
		
		public static DateTime? GetNullableDateTime(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue) && returnValue != null)
				return returnValue.AsDateTime();
			else
				return null;
		}
		
		public static TimeSpan? GetNullableTimeSpan(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue) && returnValue != null)
				return returnValue.AsTimeSpan();
			else
				return null;
		}
		
		public static string GetNullableString(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue) && returnValue != null)
				return Convert.ToString(returnValue);
			else
				return null;
		}

		public static T GetObject<T>(this IDictionary<string, object> obj, string fieldName)
						where T : IJsonParser, new()
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
			{
				T instance = new T();
				// A field that is present but null is still handed to FromJson; GetObjectOrDefault
				// returns default(T) instead in that case.
				instance.FromJson(returnValue);
				return instance;
			}
			else
				return default(T);
		}
		
		public static IDictionary<string, object> GetObjectDictionary(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsObjectDictionary();
			else
				return null;
		}
		
		public static T GetObjectOrDefault<T>(this IDictionary<string, object> obj, string fieldName)
						where T : IJsonParser, new()
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue) && returnValue != null)
			{
				T instance = new T();
				instance.FromJson(returnValue);
				return instance;
			}
			else
				return default(T);
		}
		
		public static short GetShort(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsShort();
			else
				return 0;
		}
		
		public static string GetString(this IDictionary<string, object> obj, string fieldName)
		{
			// Same as GetStringOrDefault: a missing field gives null rather than an exception.
			return obj.GetStringOrDefault(fieldName);
		}
		
		public static float GetFloat(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsFloat();
			else
				return 0f;
		}
		
		public static double GetDouble(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsDouble();
			else
				return 0.0;
		}
		
		public static string GetStringOrDefault(this IDictionary<string, object> obj, string fieldName)
		{
			object returnValue;
			// A missing field gives null, but a field holding null gives an empty string through
			// Convert.ToString.
			if (obj.TryGetValue(fieldName, out returnValue))
				return returnValue.AsString();
			else
				return null;
		}

		public static int GetIntFromEnumerable(this IDictionary<string, object> obj, string fieldName, int defaultValue)
		{
			// Every element is converted before the first one is taken, so a bad element anywhere
			// throws. For [7, 9] the result is 7; for [] it is defaultValue.
			var result = obj
				.GetEnumerable(fieldName)
				.Select((x) => x.AsInt())
				.ToArray();
			
			if (result.Length > 0)
			{
				return result[0];
			}
			else
			{
				return defaultValue;
			}
		}
		
		public static string GetStringFromEnumerable(this IDictionary<string, object> obj, string fieldName, string defaultValue)
		{
			// Works like GetIntFromEnumerable, except that null elements become empty strings
			// rather than 0.
			var result = obj
				.GetEnumerable(fieldName)
				.Select((x) => x.AsString())
				.ToArray();
			
			if (result.Length > 0)
			{
				return result[0];
			}
			else
			{
				return defaultValue;
			}
		}
		
		#endregion
	}
}
