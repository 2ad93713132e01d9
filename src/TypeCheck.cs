/*
 * Reads loosely typed values with a fallback: a type test for plain values, and Convert.ChangeType
 * for dictionary entries whose key exists.
 */
using System;
using System.Collections.Generic;

public class TypeCheck
{
	public static T ValueOrDefault<T>(object value, T def)
	{
		if (value is T)
			return (T)value;
		return def;
	}

	public static T DictionaryValueOrDefault<T>(string key, IDictionary<string, object> dictionary, T def)
	{
		if (!dictionary.ContainsKey(key))
		{
			return def;
		}
		
		return (T) Convert.ChangeType(dictionary[key], typeof(T));
	}
}
