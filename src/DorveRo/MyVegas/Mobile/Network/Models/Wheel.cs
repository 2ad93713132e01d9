#if MYVEGAS
namespace DorveRo.MyVegas.Mobile.Network.Models
{
	using DorveRo.MyVegas.Mobile.Wheels;

	public class Wheel
	{
		public Wheel()
		{
		}

		public string BroughtToYouBy { get; set; }

		public int SelectedWedgeIndex { get; set; }

		public System.Collections.Generic.List<DorveRo.Network.Models.Wedge> Wedges { get; set; }
	}
}
#endif
