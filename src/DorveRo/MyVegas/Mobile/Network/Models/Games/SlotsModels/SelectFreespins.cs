/*
 * Wraps one free-spin selection string and writes it as a one-key JSON object through the MiniJSON
 * path of JSONWrapper, ready to send as a request body.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
	public class SelectFreespins : IJsonSerializable
	{
	    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	    public SelectFreespins(string  selection)
	    {
	        Selection = selection;
	    }

        public string Selection { get; private set; }

	    public string ToJson()
	    {
	        // The dictionary is rebuilt on every call, so the output always reflects the current
	        // Selection.
	        var outcomes = new Dictionary<string, object>();
	        outcomes.Add("Selection", Selection);
	        return JSONWrapper.Serialize(outcomes, JSONWrapper.JSONLibrary.MiniJSON);
	    }
	}
}
