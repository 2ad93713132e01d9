/*
 * Holds fixed VIP tier colors, each built from 0–255 channel values divided by 255 with full
 * alpha, and maps tier names or levels to those colors.
 */
using UnityEngine;

public static class VIPColors 
{
	public static Color NOVICE = new Color(71f / 255f, 141f / 255f, 33f / 255f, 255f / 255f);
	public static Color BRONZE = new Color(174f / 255f, 99f / 255f, 36f / 255f, 255f / 255f);
	public static Color SILVER = new Color(205f / 255f, 205f / 255f, 205f / 255f, 255f / 255f);
	public static Color GOLD = new Color(253f / 255f, 202f / 255f, 4f / 255f, 255f / 255f);
	public static Color PLATINUM = new Color(171f / 255f, 182f / 255f, 185f / 255f, 255f / 255f);
	public static Color DIAMOND = new Color(169f / 255f, 241f / 255f, 255f / 255f, 255f / 255f);
	public static Color NOIRE = new Color(37f / 255f, 37f / 255f, 37f / 255f, 255f / 255f);
	public static Color DOUBLEXP = new Color(215f / 255f, 71f / 255f, 218f / 255f, 255f / 255f);

	public static Color GetPlayerLevelColor()
	{
		return GetColorForLevel(((PlayerProgressManager)PlayerProgressManagerBase.GetInstance()).currentLevel);
	}

	public static Color GetColorForString(string colorString)
	{
		// Matching ignores case, so "gold" and "Gold" both give GOLD; any other name, including
		// "DOUBLEXP", falls back to NOVICE.
		switch(colorString.ToUpper())
		{
		case "NOVICE":
			return NOVICE;
		case "BRONZE":
			return BRONZE;
		case "SILVER":
			return SILVER;
		case "GOLD":
			return GOLD;
		case "PLATINUM":
			return PLATINUM;
		case "DIAMOND":
			return DIAMOND;
		case "NOIRE":
			return NOIRE;
		default:
			return NOVICE;
		}
	}

	public static Color GetFriendColorForLevel(int level)
	{
		return VIPColors.NOVICE;	// Color all HelpBar words the same color as the frame
	}
	
	public static Color GetColorForLevel(int level)
	{
		// The level is ignored, so GetPlayerLevelColor also always yields NOVICE whatever the
		// player's current level.
		return NOVICE;	// Color all VIP words the same color as the frame
	}
}
