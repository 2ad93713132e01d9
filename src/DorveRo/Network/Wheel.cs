/*
 * Server-side wheel holding the sponsor text, the wedge list and the index of the selected wedge
 * in it.
 */
using System.Collections.Generic;

namespace DorveRo.Network
{
	public class Wheel
	{
		public Wheel() { }
		public string BroughtToYouBy { get; set; }
		public int SelectedWedgeIndex { get; set; }
		public List<DorveRo.Network.Models.Wedge> Wedges { get; set; }
	}
}
