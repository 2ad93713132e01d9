/*
 * Reel sub-symbol controller: it reports whether it is active for the game, creates sub-symbols,
 * assigns itself to reel spots, and decides per reel and symbol index what to show.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IReelController
{
	bool IsReelControllerActiveForGame();

	GameObject CreateSubSymbol(GameObject parent, float width, float height);

	List<List<IReelController>> AssignControllerToReelSpots(List<List<IReelController>> reelSpots);

	bool ShouldShowSymbolAtIndex(int reelIndex, int symbolIndex);

	bool ShouldShowFakeSymbol();

	void ShowSubSymbolAtIndex(GameObject subSymbol, int reelIndex, int symbolIndex, float yOffset);

	void HideSubSymbol(GameObject subSymbol);
}
