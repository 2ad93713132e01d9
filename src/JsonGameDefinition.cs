/*
 * Reads one game's settings, such as reel counts, symbol sizes, spin button vectors and sound
 * names, out of a dictionary of JSON values keyed by fixed display-style strings. Every getter
 * goes through HelperGetValue, which yields null for a missing key or for an instance made with
 * the empty constructor. Number getters unbox, so the stored value must be boxed as exactly that
 * type. List and string getters use as and return null on a missing or differently typed value.
 */
using UnityEngine;
using System.Collections.Generic;

public class JsonGameDefinition
{
    /// <summary>
    /// Keys must match the JSON text character for character, spelling included.
    /// </summary>
    protected const string KEY_REELS = "Reels";
    protected const string KEY_SYMBOL_HEIGHT = "Symbol Height";
    protected const string KEY_SYMBOL_WIDTH = "Symbol Width";
    protected const string KEY_REEL_X_OFFSET = "Reel X Offset";
    protected const string KEY_REEL_Y_OFFSET = "Reel Y Offset";
    protected const string KEY_REEL_SPACING = "Reel Spacing";
    protected const string KEY_NUM_VISIBLE_SYMBOLS = "Visible Symbols Per Reel";
    protected const string KEY_GAMEVIEW_X_OFFSET = "Gameview X Offset";
    protected const string KEY_SUBVIEW_HUD_ITEM_DELAY = "Subvew HUD Item Delay";
    protected const string KEY_MPF_SCALE_INTERAL = "MPF Scale Internal";
    protected const string KEY_PRIMARY_SYMBOLS = "Primary Symbols";
    protected const string KEY_FALLBACK_SYMBOLS = "Fallback Symbols";
    protected const string KEY_SPIN_BUTTON_HIDING = "Spin Button Hiding Vector";
    protected const string KEY_SPIN_BUTTON_VISIBLE = "Spin Button Visible Vector";
    // SOUND KEYS
    protected const string KEY_START_SPIN_SOUND = "Start Spin Sound";
    protected const string KEY_INDEXED_SOUNDS = "Indexed Sounds";
    protected const string KEY_PICK_BONUS_SOUND = "Pick Bonus Sound";
    protected const string KEY_HI_LO_BONUS_SOUND = "HiLoBonus Sound";
    protected const string KEY_BONUS_SOUNDS = "Bonus Sounds";
    protected const string KEY_STOP_LOOPING_SOUND = "Stop Looping Sound";
    protected const string KEY_FREE_SPIN_INSTANT_SOUND = "Free Spin Instant Sound";
    protected const string KEY_FREE_SPIN_ACC_SOUND = "Free Spin Accumulated Sound";

	protected string m_gameName;
	/// <summary>
	/// Stays null for an instance made with the empty constructor.
	/// </summary>
	protected Dictionary<string,System.Object> m_dictDefinitions;

	public JsonGameDefinition(string gameName, Dictionary<string, System.Object> dictDefinitions)
	{
		m_gameName = gameName;
		m_dictDefinitions = dictDefinitions;
	}

	//meant to be an empty data type
	public JsonGameDefinition(){}

	/// <summary>
	/// Returns null when there is no dictionary or the key is absent, and also when the key is
	/// stored with a null value.
	/// </summary>
	protected System.Object HelperGetValue(string keyname)
	{
		if(m_dictDefinitions != null && m_dictDefinitions.ContainsKey(keyname))
			return m_dictDefinitions[keyname];

		return null;
	}

	public string GetName()		{	return m_gameName;	}
	/// <summary>
	/// Returns the same value as GetName.
	/// </summary>
	public string GetSubViewName(){	return m_gameName; }

	/// <summary>
	/// These are explicit unboxing casts. A missing key gives null and throws
	/// NullReferenceException, and a value boxed as another numeric type, such as a double for a
	/// float getter, throws InvalidCastException.
	/// </summary>
	public int GetNumberReels(){				return (int)HelperGetValue(KEY_REELS);	}
	public float GetSymbolHeight(){				return (float)HelperGetValue(KEY_SYMBOL_HEIGHT);	}
	public float GetSymbolWidth(){				return (float)HelperGetValue(KEY_SYMBOL_WIDTH);	}
	public float GetReelXOffset(){				return (float)HelperGetValue(KEY_REEL_X_OFFSET);	}
	public float GetReelYOffset(){				return (float)HelperGetValue(KEY_REEL_Y_OFFSET);	}
	public float GetReelSpacing(){				return (float)HelperGetValue(KEY_REEL_SPACING);	}
	public int	GetNumberVisibleSymbolsPerReel(){	return (int)HelperGetValue(KEY_NUM_VISIBLE_SYMBOLS);	}
	public float GetGameViewXOffset(){			return (float)HelperGetValue(KEY_GAMEVIEW_X_OFFSET);	}
	public float GetSubviewHudItemDelay(){		return (float)HelperGetValue(KEY_SUBVIEW_HUD_ITEM_DELAY);	}
    public float GetMPFScaleInternal() { return (float)HelperGetValue(KEY_MPF_SCALE_INTERAL); }

	/// <summary>
	/// Only a stored List&lt;string&gt; comes back; any other list type, such as
	/// List&lt;object&gt;, gives null.
	/// </summary>
	public List<string> GetPrimarySymbols()
	{
		return HelperGetValue(KEY_PRIMARY_SYMBOLS) as List<string>;
	}
	public List<string> GetFallbackSymbols()
	{
		return HelperGetValue(KEY_FALLBACK_SYMBOLS) as List<string>;
	}

    /// <summary>
    /// Needs a List&lt;float&gt; of at least three items, read as x, y, z. A missing or
    /// non-List&lt;float&gt; value gives the zero vector, and a shorter list throws.
    /// </summary>
    public Vector3 GetSpinButtonHidingVector()
    {
        List<float> posList = HelperGetValue(KEY_SPIN_BUTTON_HIDING) as List<float>;
        if (posList != null)
        {
            return new Vector3(posList[0], posList[1], posList[2]);
        }

        return new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Follows the same rules as GetSpinButtonHidingVector.
    /// </summary>
    public Vector3 GetSpinButtonVisibleVector()
    {
        List<float> posList = HelperGetValue(KEY_SPIN_BUTTON_VISIBLE) as List<float>;
        if (posList != null)
        {
            return new Vector3(posList[0], posList[1], posList[2]);
        }

        return new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Sound names are returned as stored, and a missing key gives null.
    /// </summary>
    public string GetStartSpinSound()
    {
        return HelperGetValue(KEY_START_SPIN_SOUND) as string;
    }

    public List<string> GetIndexedSounds()
    {
        return HelperGetValue(KEY_INDEXED_SOUNDS) as List<string>;
    }

    public string GetPickBonusSound()
    {
        return HelperGetValue(KEY_PICK_BONUS_SOUND) as string;
    }

    public string GetHiLoBonusSound()
    {
        return HelperGetValue(KEY_HI_LO_BONUS_SOUND) as string;
    }

    public List<string> GetBonusSounds()
    {
        return HelperGetValue(KEY_BONUS_SOUNDS) as List<string>;
    }

    public string GetStopLoopingSound()
    {
        return HelperGetValue(KEY_STOP_LOOPING_SOUND) as string;
    }

    public string GetFreeSpinInstantSound()
    {
        return HelperGetValue(KEY_FREE_SPIN_INSTANT_SOUND) as string;
    }

    public string GetFreeSpinAccumulatedSound()
    {
        return HelperGetValue(KEY_FREE_SPIN_ACC_SOUND) as string;
    }


}
