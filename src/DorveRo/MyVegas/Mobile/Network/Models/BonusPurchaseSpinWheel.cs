/*
 * Holds a spin wheel's sponsor text, its wedge collection and the index of the selected wedge, all
 * filled from JSON through private setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class BonusPurchaseSpinWheel
	{
		[JsonProperty]
		public string BroughtToYouBy { get; private set; }
		[JsonProperty]
		public int SelectedWedgeIndex { get; private set; }
		[JsonProperty]
		public ICollection<Wedge> Wedges { get; private set; }
	}
}
