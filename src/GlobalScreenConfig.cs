/*
 * Holds one serialized string array, decorations, as a ScriptableObject asset.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalScreenConfig : ScriptableObject
{
    public string[] decorations;
}
