/*
 * A string-keyed bag of loosely typed values with typed read helpers and in-place numeric
 * increments. Setting an existing key overwrites its value, and a missing key reads as null or as
 * the caller's default.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;

namespace GameEngine2
{
	public class WritableModel
	{
		
		public Dictionary<string, object> Data = new Dictionary<string, object>();
		
		public WritableModel ()
		{
		}
		
		public void SetElement(string key, object value)
		{
			Data[key] = value;
		}

		public void UnsetElement(string key)
		{
			if (Data.ContainsKey(key))
			{
				Data.Remove(key);
			}
		}
		
		public object GetElement(string key)
		{
			if (Data.ContainsKey(key))
			{
				return Data[key];
			}
			return null;
		}
		
		public void SetTypedElement<T>(string key, T element)
		{
			SetElement(key, element);
		}
		
		/// <summary>
		/// Falls back to def when the key is missing or holds null; a stored value of another type
		/// throws on the cast. Without def, T's default is used.
		/// </summary>
		public T GetTypedElement<T>(string key, [Optional]T def)
		{
			T result;
			object ele = GetElement(key);
			
			if (ele != null && (T) ele != null)
			{
				result = (T) ele;
			} else {
				result = def;
			}
			
			
			return result;
		}

		/// <summary>
		/// A missing key is left unset rather than created. The stored value must be boxed as
		/// exactly int, and the same holds for the long and float versions.
		/// </summary>
		public void ModifyInt(string key, int amount)
		{
			int result = 0;
			object ele = GetElement(key);
			
			if (ele != null)
			{
				result = (int)ele + amount;
				SetElement(key, result);
			}
		}
		
		public void ModifyLong(string key, long amount)
		{
			long result = 0;
			object ele = GetElement(key);
			
			if (ele != null)
			{
				result = (long)ele + amount;
				SetElement(key, result);
			}
		}
		
		public void ModifyFloat(string key, float amount)
		{
			float result = 0;
			object ele = GetElement(key);
			
			if (ele != null)
			{
				result = (float)ele + amount;
				SetElement(key, result);
			}
		}
	}
}
