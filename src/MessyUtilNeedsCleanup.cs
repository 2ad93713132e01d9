using UnityEngine;

/// <summary>
/// Miscellaneous class with legacy helper methods
/// </summary>
public static class MessyUtilNeedsCleanup
{
	/// <summary>
	/// Gets the prefab path for a view by string.
	/// </summary>
	/// <returns>The prefab path for the view.</returns>
	/// <param name="viewName">The view name.</param>
	public static string GetPrefabPathForView(string viewName)
	{
		// Example: "Shop" gives "prefabs/subviews/ShopView".
		return string.Format("prefabs/subviews/{0}View", viewName);
	}		
}
