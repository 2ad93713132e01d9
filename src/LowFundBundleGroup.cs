/*
 * Holds a group id and two bundle indexes, built either by JSON deserialization or from a parsed
 * dictionary.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using System.Collections.Generic;

public class LowFundBundleGroup
{
    public string GroupId { get; private set; }
    public int FirstBundleIndex { get; private set; }
    public int SecondBundleIndex { get; private set; }

    //default
    public LowFundBundleGroup() { }

    /// <summary>
    /// Newtonsoft.Json uses this constructor and matches the JSON properties to the parameter
    /// names.
    /// </summary>
    [JsonConstructor]
    public LowFundBundleGroup(string groupId, int firstBundleIndex, int secondBundleIndex)
    {
        this.GroupId = groupId;
        this.FirstBundleIndex = firstBundleIndex;
        this.SecondBundleIndex = secondBundleIndex;
    }

    public LowFundBundleGroup(IDictionary<string, object> dictionary)
    {
        this.GroupId = dictionary.GetString("GroupId");
        // The decimal is truncated by the int cast, for example 2.9 becomes 2.
        this.FirstBundleIndex = (int)dictionary.GetDecimal("FirstBundleIndex");
        this.SecondBundleIndex = (int)dictionary.GetDecimal("SecondBundleIndex");
    }
}
