/*
 * Manages the set of pick symbols. It configures them from a pick order and display positions,
 * looks one up by display position, and registers handlers of type
 * AGE2PickSymbolManager.PickSymbolSelected.
 */
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public interface IGE2PickSymbolManager
    {
        void Init();

        void ConfigurePickSymbols(int[] pickOrder, int[] displayPositions);

        AGE2PickSymbol GetPickSymbol(int displayPosition);

        void RegisterPickSymbolHandler(AGE2PickSymbolManager.PickSymbolSelected onPickSymbolSelected);
        void UnregisterPickSymbolHandler(AGE2PickSymbolManager.PickSymbolSelected onPickSymbolSelected);
    }
}
