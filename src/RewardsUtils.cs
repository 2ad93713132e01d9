/*
 * Builds a comma-separated display location from up to three optional parts, skipping any that are
 * null or empty.
 */
using System.Collections.Generic;
using System.Linq;

public static class RewardsUtils
{
    /// <summary>
    /// Display location stream: [Outlet Name, ]Property Name, Location
    /// </summary>
    public static string GetDisplayLocation(string outletName, string propertyName, string locationName, RewardCategoryData.RewardCategory category)
    {
        IList<string> locParts = new List<string>();

        // The outlet name is left out for Rooms rewards. For example, outlet "Spa", property
        // "Grand" and location "Town" with Rooms gives "Grand, Town".
        if (!string.IsNullOrEmpty(outletName) && (category != RewardCategoryData.RewardCategory.Rooms))
        {
            locParts.Add(outletName);
        }

        if (!string.IsNullOrEmpty(propertyName))
        {
            locParts.Add(propertyName);
        }

        if (!string.IsNullOrEmpty(locationName))
        {
            locParts.Add(locationName);
        }

        return string.Join(", ", locParts.ToArray());
    }
}
