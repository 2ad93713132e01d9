/*
 * Serializable data holders: an array of store groups, effect objects with position and scale, and
 * store hook key/value entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorveRo.Network;

public class PromoStoreData : ScriptableObject
{
	public PromoStoreGroup[] groups;
}

[System.Serializable]
public class EffectsGroup 
{
	public GameObject Effect;
	public Vector3 Position;
	public Vector3 Scale;
}

[System.Serializable]
public class KeyValuePair
{
	public StoreHookKey Key;
	public string Value;
}
