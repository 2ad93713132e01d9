/*
 * Named slots model component that exposes its data and loads itself from a dictionary.
 */
using System.Collections.Generic;

public interface ISlotsModelComponent
{
	string GetName();

	object GetData();

	void FromDictionary(IDictionary<string, object> dictionary);
}
