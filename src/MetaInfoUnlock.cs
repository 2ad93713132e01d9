/*
 * Pairs a player level with the value unlocked at it.
 */
using UnityEngine;

using System;

using PlayerLevel = System.Int32;

public class MetaInfoUnlock
{
	public MetaInfoUnlock(int l, long v)
	{
		level = l;
		value = v; 
	}

	public int level;
	public long value;
}
