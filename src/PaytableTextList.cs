/*
 * Four stateless static lookups share one substring test, so they can be called in any order and
 * each gives its text or an empty string on its own.
 */
using System;

/// <summary>
/// Bonus titles by game name; any name without "pirate" (any case) gets an empty string.
/// </summary>
public class PaytableTextList
{
	public static string GetBonus1Text (string gameName)
	{
		string title = String.Empty;
		// A null gameName throws here; "PirateIsland" lowers to "pirateisland" and matches, as
		// does any name merely containing the word.
		if (gameName.ToLower().Contains("pirate"))
		{
			title = "Golden Conquest";
		}
		return title;
	}
	
	public static string GetBonus2Text (string gameName)
	{
		string title = String.Empty;
		if (gameName.ToLower().Contains("pirate"))
		{
			title = "Caribbean Gold";
		}
		return title;
	}
	
	public static string GetBonus1TextFooter (string gameName)
	{
		string title = String.Empty;
		if (gameName.ToLower().Contains("pirate"))
		{
			// The \n splits the footer over two lines.
			title = "Spin to find your\ntreasure!";
		}
		return title;
	}
	
	public static string GetBonus2TextFooter (string gameName)
	{
		string title = String.Empty;
		if (gameName.ToLower().Contains("pirate"))
		{
			title = "Pick the victor\nand win!";
		}
		return title;
	}
}
