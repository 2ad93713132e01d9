/*
 * Fills a list of IJsonParser items from a parsed JSON array, replacing any earlier contents. An
 * item whose parse throws is logged and stored as default(T), so the count matches the input array
 * and the positions line up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DorveRo.Network;

namespace DorveRo.Network.Json
{
	public class List<T> : System.Collections.Generic.List<T>, IJsonParser where T : IJsonParser, new()
	{
		public List()
		{
		}

		public void FromJson(object parsedJson)
		{
			// The input must be exactly a System.Collections.Generic.List<object>; any other shape
			// throws InvalidCastException before Clear runs.
			System.Collections.Generic.List<object> jsonList = (System.Collections.Generic.List<object>)parsedJson;
			Clear();
			AddRange(jsonList.Select((item) => 
			{
				try
				{
					var i = new T();
					i.FromJson(item);
					return i;
				}
				catch (Exception ex)
				{
					Trace.TraceError("Error parsing JSON list item in server repsponse: exception[" + ex + "] invalidItem[" + item + "] parsedJson[" + parsedJson + "]");
					return default(T);
				}
			}));
		}
	}
}
