/*
 * Holds a promo id with its bundle groups, filled either by the JsonConstructor or by FromJson
 * from parsed JSON.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;

public class LowFundBundleModel
{
    public string PromoId { get; private set; }
    public LowFundBundleGroup[] Groups { get; private set; }

    public LowFundBundleModel() { }

    [JsonConstructor]
    public LowFundBundleModel(string promoId, LowFundBundleGroup[] groups)
    {
        this.PromoId = promoId;
        this.Groups = groups;
    }

    private void FromDictionary(IDictionary<string, object> dictionary)
    {
        this.PromoId = dictionary.GetString("PromoId");
        // Each element of "Groups" is turned into a dictionary and passed to the
        // LowFundBundleGroup dictionary constructor.
        this.Groups = dictionary.GetEnumerable("Groups").Select(x => new LowFundBundleGroup(x.AsObjectDictionary())).ToArray();
    } 

    public void FromJson(object parsedJson)
    {
        // Input that is not a dictionary becomes null through the as cast.
        this.FromDictionary(parsedJson as IDictionary<string, object>);
    }
}
