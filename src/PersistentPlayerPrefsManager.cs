/*
 * Keeps a fixed set of player preferences in memory and lets them survive a full PlayerPrefs wipe,
 * alongside string constants that name PlayerPrefs keys. Initialize seeds seven int and three
 * string keys with defaults. Load then overlays any stored values, and Save writes every tracked
 * key back and flushes. ClearNonPersistentPrefs chains Load, DeleteAll and Save, so only those ten
 * keys remain afterwards. The dictionaries exist only after Initialize, so it must run before any
 * of the others.
 */
using UnityEngine;
using System.Collections.Generic;

public class PersistentPlayerPrefsManager : Manager
{
	public const string ASKED_TO_PUBLISH_FB = "AskedTOPublishFB";
	public const string INVITED_FRIENDS = "Invite_Friends";
	public const string LAST_ASKED_TIMESTAMP = "Last_Asked_TimeStamp";
	public const string LAST_ASKED_VERSION = "Last_Asked_Version";
	public const string LAST_FBBLOCKER_TIMESTAMP = "Last_FBB_TimeStamp";
	public const string LAST_RATED_VERSION = "Last_Rated_Version";
	public const string LOCATION_SERVICE_SET = "Location_Service_Set";
	public const string MUSIC_ON = "PlayerPrefs_MusicOn";
	public const string BG_FX_ON = "PlayerPrefs_BgFxOn";
	public const string LV_UP_DIALOG_ON = "PlayerPrefs_LevelUpDialogOn";
	public const string RATING_HOURLY_CODE = "Rating_Hourly_Code";
	public const string RATING_HOURLY_COUNT = "Rating_Hourly_Count";
	public const string RATING_REPEAT_STOP = "Rating_Repeat_Stop";
	public const string RATING_STEP_KVALUE = "Rating_Step_KValue";
	public const string SESSION_COUNT = "SessionCount";
	public const string SIGN_ON_ATTEMPT_FOR_PANHANDLING = "SignOnAttemptForPanhandling";
	public const string SFX_ON = "PlayerPrefs_SoundEffectsOn";
	public const string VIBRATION_ON = "PlayerPrefs_VibrationOn";
	public const string STARTER_PACK_BLOCKER_SHOWN_COUNT = "STARTER_PACK_BLOCKER_COUNT";
	public const string STARTER_PACK_BLOCKER_TIMESTAMP = "STARTER_PACK_BLOCKER_TIMESTAMP";
	public const string STARTER_PACK_LOW_FUNDS_SHOWN_COUNT = "STARTER_PACK_LOW_FUNDS_SHOWN_COUNT";
	public const string FACEBOOK_CONNECT_BLOCKER_SHOWN_COUNT = "INSTALL_FACEBOOK_BLOCKER";
	public const string FACEBOOK_CONNECT_BLOCKER_TIMESTAMP = "Last_CONNECTFBB_TimeStamp";
	public const string FACEBOOK_LIKE_BLOCKER_SHOWN_COUNT = "LIKE_FACEBOOK_BLOCKER";
	public const string PLAY_ON_FACEBOOK_BLOCKER_TIMESTAMP = "Last_PLAYONFBB_TimeStamp";
	public const string AD_TOGGLE = "ADTOGGLE";
	public const string VIDEOAD_WATCHED_TOTAL = "VIDEOAD_WATCHED_TOTAL";
	public const string VIDEOAD_DAY_LAST = "VIDEOAD_DAY_LAST";
	public const string BINGO_HELP_INTRO_SEEN = "BINGO_HELP_FTUE";
	public const string LAST_PURCHASE = "LastPurchase";
	public const string LAST_VIEW = "LastView";
	
	/// <summary>
	/// Backing field passed by ref to Manager's generic GetInstance, which manages the shared
	/// instance.
	/// </summary>
	protected static PersistentPlayerPrefsManager instance;
	
	/// <summary>
	/// The tracked keys and their current values; only keys added in Initialize are ever loaded,
	/// saved or kept through ClearNonPersistentPrefs.
	/// </summary>
	protected Dictionary<string, int> intPrefs;
	protected Dictionary<string, string> stringPrefs;
	
	public static PersistentPlayerPrefsManager GetInstance()
	{
		return GetInstance<PersistentPlayerPrefsManager>(ref instance);
	}
	
	/// <summary>
	/// Music, level-up dialog and sound effects start on (1); location, vibration, session count
	/// and invited friends start at 0; both version strings start at 0.0.0.
	/// </summary>
	protected override void Initialize() 
	{
		intPrefs = new Dictionary<string, int>();
		intPrefs.Add(LOCATION_SERVICE_SET, 0);
		intPrefs.Add(MUSIC_ON, 1);
		intPrefs.Add(LV_UP_DIALOG_ON, 1);
		intPrefs.Add(SFX_ON, 1);
		intPrefs.Add(VIBRATION_ON, 0);
		intPrefs.Add(SESSION_COUNT, 0);
		intPrefs.Add(INVITED_FRIENDS, 0);
		
		stringPrefs = new Dictionary<string, string>();
		stringPrefs.Add("STORED_LOCAL_NOTIFS", "");
		stringPrefs.Add(LAST_RATED_VERSION, "0.0.0");
		stringPrefs.Add(LAST_ASKED_VERSION, "0.0.0");
	}
	
	public void Load()
	{
		// Copy the keys first, because assigning through the indexer while enumerating Keys
		// changes the dictionary and would break the foreach. Keys absent from PlayerPrefs keep
		// their defaults.
		List<string> keys = new List<string>(intPrefs.Keys);
		foreach (string key in keys)
		{
			if (PlayerPrefs.HasKey(key))
			{
				intPrefs[key] = PlayerPrefs.GetInt(key);
			}
		}
		
		keys = new List<string>(stringPrefs.Keys);
		foreach (string key in keys)
		{
			if (PlayerPrefs.HasKey(key))
			{
				stringPrefs[key] = PlayerPrefs.GetString(key);
			}
		}
	}
	
	public void Save()
	{
		foreach (string key in intPrefs.Keys) 
		{
			PlayerPrefs.SetInt(key, intPrefs[key]);
		}
		
		foreach (string key in stringPrefs.Keys)
		{
			PlayerPrefs.SetString(key, stringPrefs[key]);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Order matters: Load pulls stored values into memory, DeleteAll wipes every PlayerPrefs key,
	/// and Save writes back only the ten tracked keys, so everything else stored there is gone.
	/// </summary>
	public void ClearNonPersistentPrefs()
	{
		Load();
		PlayerPrefs.DeleteAll();
		Save();
	}
}
