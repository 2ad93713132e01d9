/*
 * A single selectable pick symbol that can be initialized, given its values, enabled, reset, and
 * shown as a symbol or a value. Handlers of the GE2PickSymbolSelected type can be registered and
 * unregistered.
 */
using GameEngine2.ModelStrategies;
using UnityEngine;


namespace GameEngine2.Strategies
{
    public interface IGE2PickSymbol
    {
        void Init();
        /// <summary>
        /// Takes an array, so one symbol can hold several pick values.
        /// </summary>
        void SetValue(PickValue[] pickValues);

        void Enable(bool enable);
        void Reset(); 
        void ShowSymbol(bool show);
        void ShowValue(bool show);

        void RegisterPickSymbolHandler(GE2PickSymbolSelected onPickSymbolSelected);
        void UnregisterPickSymbolHandler(GE2PickSymbolSelected onPickSymbolSelected);
    }
}
