/*
 * Extension methods that read a Color or Vector3 from a dictionary storing each component under
 * its own key, built from the field name plus a suffix such as "_r" or "_X". Components are read
 * with GetFloat from DorveRo.Network.JsonParsingExtensions, and the default is returned unless
 * every component key is present.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UnityJsonParsingExtensions
{
	public static Color GetColor(this IDictionary<string, object> obj, string fieldName, Color defaultColor = default(Color))
	{
		if (obj.ContainsKey(fieldName + "_r") &&
		    obj.ContainsKey(fieldName + "_g") &&
		    obj.ContainsKey(fieldName + "_b") &&
		    obj.ContainsKey(fieldName + "_a"))
		{
			return new Color(
				DorveRo.Network.JsonParsingExtensions.GetFloat(obj, fieldName + "_r"),
				DorveRo.Network.JsonParsingExtensions.GetFloat(obj, fieldName + "_g"),
				DorveRo.Network.JsonParsingExtensions.GetFloat(obj, fieldName + "_b"),
				DorveRo.Network.JsonParsingExtensions.GetFloat(obj, fieldName + "_a"));
		}


		return defaultColor;
	}


	public static Vector3 GetVector3(this IDictionary<string, object> obj, string fieldName, Vector3 defaultValue = default(Vector3))
	{
		// Vector suffixes are upper-case, unlike the lower-case colour suffixes.
		if (obj.ContainsKey(fieldName + "_X") &&
			obj.ContainsKey(fieldName + "_Y") &&
			obj.ContainsKey(fieldName + "_Z"))
		{
			return new Vector3(
				DorveRo.Network.JsonParsingExtensions.GetFloat(obj, fieldName + "_X"),
				DorveRo.Network.JsonParsingExtensions.GetFloat(obj, fieldName + "_Y"),
				DorveRo.Network.JsonParsingExtensions.GetFloat(obj, fieldName + "_Z"));
		}


		return defaultValue;
	}
}
