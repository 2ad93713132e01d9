/*
 * Defines a base class for slot bonus components, each of which reports a name, its data,
 * dictionary parsing and whether it triggered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SlotsBonusComponent : ISlotsModelComponent
{
    /// <summary>
    /// Stays empty when the parameterless constructor is used.
    /// </summary>
    protected string GameName = string.Empty;
    /// <summary>
    /// Set only through the two-argument constructor, so it is null otherwise.
    /// </summary>
    protected Action<string, IDictionary<string, object>> ActivateAndInitBonus;
    public abstract bool HasTriggered();
    public SlotsBonusComponent()
    {
    }

    public SlotsBonusComponent(string gameName, Action<string, IDictionary<string, object>> activateAndInitBonus)
    {
        GameName = gameName;
        ActivateAndInitBonus = activateAndInitBonus;
    }

    public abstract string GetName();
    public abstract object GetData();
    public abstract void FromDictionary(IDictionary<string, object> dictionary);
}
