/*
 * Payline drawn over the reels: it holds symbol size, visible symbol count and reel symbol
 * indices, and can be built, shown, hidden or cleared.
 */
using UnityEngine;

public interface IPayLine
{
	int payLineId { get; set; }

	float symbolHeight { get; set; }

	float symbolWidth { get; set; }

	int totalVisibleSymbols { get; set; }

	int[][] reelsBySymbolIndex { get; set; }

	void ShowPayLine();

	void HidePayLine();

	void ClearPayLine();

	void BuildPayLine(float reelsCenterOffsetToScreenCenter, int lineId, int totalVisibleSymbols, float xOffset, Material mat = null, float xOverflow = 1000f, float zPos = -30f);
}
