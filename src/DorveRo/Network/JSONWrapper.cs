/*
 * Sends every serialize and deserialize call to one of two MiniJSON variants chosen by the
 * JSONLibrary argument. The Optional and DefaultParameterValue attributes let callers omit that
 * argument, which then defaults to LIBRARY. The generic Deserialize ignores T and returns the same
 * untyped object as the non-generic one. An enum value matching no case gives null or an empty
 * string.
 */
using System.Runtime.InteropServices;

namespace DorveRo.Network
{
	/// <summary>
	/// This is a wrapper that allows different JSON libraries to be switched between easily
	/// </summary>
	public static class JSONWrapper
	{
		public enum JSONLibrary
		{
			MiniJSON,
			MiniJSON_AOTSafe,
		}

		private const JSONLibrary LIBRARY = JSONLibrary.MiniJSON_AOTSafe;

		public static object Deserialize(string json, [Optional] [DefaultParameterValue(LIBRARY)] JSONLibrary library)
		{
			object jsonObj = null;

			// Only the non-generic overload writes this trace line.
			System.Diagnostics.Trace.TraceInformation("IT'S DESERIALIZIN TIIIME");
			switch (library)
			{
			case JSONLibrary.MiniJSON:
				jsonObj = MiniJSON.Json.Deserialize(json);
				break;
			case JSONLibrary.MiniJSON_AOTSafe:
				jsonObj = MiniJSON_AOTSafe.Json.Deserialize(json);
				break;
			}

			return jsonObj;
		}

		public static object Deserialize<T>(string json, [Optional] [DefaultParameterValue(LIBRARY)] JSONLibrary library)
		{
			object jsonObj = null;

			switch (library)
			{
			case JSONLibrary.MiniJSON:
				jsonObj = MiniJSON.Json.Deserialize(json);
				break;
			case JSONLibrary.MiniJSON_AOTSafe:
				jsonObj = MiniJSON_AOTSafe.Json.Deserialize(json);
				break;
			}

			return jsonObj;
		}

		public static string Serialize(object obj, [Optional] [DefaultParameterValue(LIBRARY)] JSONLibrary library)
		{
			string json = string.Empty;

			switch (library)
			{
			case JSONLibrary.MiniJSON:
				json = MiniJSON.Json.Serialize(obj);
				break;
			case JSONLibrary.MiniJSON_AOTSafe:
				json = MiniJSON_AOTSafe.Json.Serialize(obj);
				break;
			}

			return json;
		}
	}
}
