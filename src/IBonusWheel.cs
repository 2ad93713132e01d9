/*
 * Bonus wheel data: sponsor text, the wedges, and the selected wedge's index.
 */
using DorveRo.Network.Models;

public interface IBonusWheel
{
	string BroughtToYouBy { get; }

	int SelectedWedgeIndex { get; }

	Wedge[] Wedges { get; }
}
