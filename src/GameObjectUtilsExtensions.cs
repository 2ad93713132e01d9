using UnityEngine;

/// <summary>
/// GameObjectUtils helpers in extension form, called as go.GetChildGameObjectByName("child").
/// </summary>
public static class GameObjectUtilsExtensions
{
	/// <summary>
	/// Same as GameObjectUtils.GetChildGameObjectByName: the child at that name or path, tried
	/// again with the "NP-" prefix; null when neither is there.
	/// </summary>
	public static GameObject GetChildGameObjectByName(this GameObject objectToSearch, string childName)
	{
		return GameObjectUtils.GetChildGameObjectByName(objectToSearch, childName);
	}
}
