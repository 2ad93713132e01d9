using DorveRo.Network.Models.Challenges;
using DorveRo.Network.Models.ServerEvents;

using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.Network.Models.Bonus;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	/// <summary>
	/// Holds a bonus wheel read from JSON: sponsor text, an array of wedges and the selected wedge
	/// index.
	/// </summary>
	public sealed class BonusWheel : IBonusWheel
	{
		public BonusWheel()
		{
		}

		[JsonProperty]
		public string BroughtToYouBy { get; private set; }
		[JsonProperty]
		public int SelectedWedgeIndex { get; private set;  }
		[JsonProperty]
		public Wedge[] Wedges { get; private set; }

		/// <summary>
		/// The only way to change the selection after deserialization; any int is stored exactly as
		/// given.
		/// </summary>
		public void ChangeSelectedWedge(int newSelection)
		{
			this.SelectedWedgeIndex = newSelection;
		}
	}
}
