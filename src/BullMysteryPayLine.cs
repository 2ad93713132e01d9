/*
 * Declares a pay-line type that adds nothing to ChinaMysteryPayLine.
 */
using UnityEngine;
public class BullMysteryPayLine : ChinaMysteryPayLine 
{
	/// <summary>
	/// Only the implicit base constructor call runs here.
	/// </summary>
	public BullMysteryPayLine()
	{
	}
}
