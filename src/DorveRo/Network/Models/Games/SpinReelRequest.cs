/*
 * Three spin request shapes: payline wagers, a CLP int array, or SO, CLP and FSRT int arrays; only
 * the first two carry WantBonusSpin.
 */
namespace DorveRo.Network.Models.Games
{
	public class SpinReelRequest
	{
		public PaylineWager[] Wagers { get; set; }
		public bool WantBonusSpin { get; set; }
	}

	public class SpinReelRequestCLP
	{
		public int[] CLP { get; set; }
		public bool WantBonusSpin { get; set; }
	}

	public class SpinReelRequestCLPFSRT
	{
		public int[] SO { get; set; }
		public int[] CLP { get; set; }
		public int[] FSRT { get; set; }
	}
}
