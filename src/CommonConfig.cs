using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using DorveRo.LiteConfig;
using System.Security.Cryptography;
using DorveRo.Analytics;
using DorveRo.Network;


/// <summary>
/// Base for the per-build configuration. Subclasses supply the abstract store, analytics and bundle
/// values, while the constants and public fields here are shared defaults that any code can
/// overwrite at run time.
/// </summary>
public abstract class CommonConfig
{
	public const float ZPOS_DOTS = 1;			// Top priority scoring highlight dot
	public const float ZPOS_PHYSICS = 0;

	public const int LAYER_INDEX_DEFAULT = 0;
	public const int LAYER_INDEX_TRANSPARENT = 1;
	public const int LAYER_INDEX_MAIN = 8;
	public const int LAYER_INDEX_SUBVIEW = 9;
	public const int LAYER_INDEX_MENU = 10;
	public const int LAYER_INDEX_MENU_TABLES = 11;
	public const int LAYER_INDEX_SLIDER = 12;
	public const int LAYER_INDEX_DIALOG = 13;
	public const int LAYER_INDEX_DIALOG_MASK = 14;
	public const int LAYER_INDEX_EFFECTS = 15;
	public const int LAYER_INDEX_TOPUI = 16;
	public const int LAYER_INDEX_REELS_BG = 17;
	public const int LAYER_INDEX_UIDDIALOG = 21;
	public const int LAYER_INDEX_DIALOGEFFECTS = 24;

	/// <summary>
	/// Each mask is 1 &lt;&lt; layer index, for example 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 9 = 512.
	/// Keep them in step with the LAYER_INDEX constants above.
	/// </summary>
	public const int LAYER_MASK_MAIN = 256;                 // LAYER_INDEX_MAIN = 8
	public const int LAYER_MASK_SUBVIEW = 512;              // LAYER_INDEX_SUBVIEW = 9
	public const int LAYER_MASK_MENU = 1024;                // LAYER_INDEX_MENU = 10
	public const int LAYER_MASK_MENU_TABLES = 2048;         // LAYER_INDEX_MENU_TABLES = 11
	public const int LAYER_MASK_SLIDER = 4096;              // LAYER_INDEX_SLIDER = 12
	public const int LAYER_MASK_DIALOG = 8192;              // LAYER_INDEX_DIALOG = 13
	public const int LAYER_MASK_DIALOG_MASK = 16384;        // LAYER_INDEX_DIALOG_MASK = 14

	/// <summary>
	/// The camera sits at z = -400. A lower z is nearer the camera and draws in front, so alerts at
	/// -100 cover dialogs at 0, and the background at 500 is behind the main view at 400.
	/// </summary>
	public const float ZPOS_CAMERA = -400;
	public const float ZPOS_CAMERA_FADE = -375f;
	public const float ZPOS_ALERT = -100;
	public const float ZPOS_WAITING_ALERT_BLOCKING = -100;
	public const float ZPOS_DIALOG_MASK = -25;
	public const float ZPOS_DIALOG = 0;
	public const float ZPOS_WAITING_ALERT_NON_BLOCKING = 25f;
	public const float ZPOS_TRANSITION = 75;
	public const float ZPOS_POPSICLE = 100f;
	public const float ZPOS_MAIN_MENU = 100f;
	public const float ZPOS_CELEBRATION_ITEM = 325f;
	public const float ZPOS_MAIN_HUD_ACCUMULATOR = 150f;
	public const float ZPOS_MAIN_HUD_ITEM = 175f;
	public const float ZPOS_MAIN_HEADER_BAR = 200f;
	public const float ZPOS_BONUS_CELEBRATION_SHROUD = 225f;
	public const float ZPOS_GAME_SIDEBAR_ITEM = 250f;
	public const float ZPOS_SPIN_BUTTON = 250f;
	public const float ZPOS_FREESPIN_SHROUD = 275f;
	public const float ZPOS_PROMO_BANNER = 300f;
	public const float ZPOS_HOURLY_BONUS = 300f;
	public const float ZPOS_VIDEOAD_BONUS = 260f;
	public const float ZPOS_PAYLINE = 430f;     // Paylines are on top of symbols

	public const float ZPOS_MAINVIEW = 400f;
	public const float ZPOS_SUBVIEW = ZPOS_MAINVIEW;

	public const float ZPOS_BACKGROUND = 500f;
	public const float ZPOS_DEPTH_OF_FIELD = 900f;

	/// <summary>
	/// Each offset is measured from ZPOS_MAINVIEW (400) and lands on the matching absolute ZPOS:
	/// 400 - 300 = 100 for the popsicle and main menu, 400 - 250 = 150 for the accumulator, 400 -
	/// 225 = 175, 400 - 200 = 200, 400 - 150 = 250, 400 - 140 = 260, 400 - 125 = 275 and 400 - 100
	/// = 300. Two offsets use other bases: the camera fade is -400 + 25 = -375, and the
	/// non-blocking alert is -100 + 125 = 25. If you change one side, change the other too.
	/// </summary>
	public const float ZPOS_OFFSET_CAMERA_FADE = 25f;
	public const float ZPOS_OFFSET_WAITING_ALERT_BLOCKING = 0f;
	public const float ZPOS_OFFSET_WAITING_ALERT_NON_BLOCKING = 125f;
	public const float ZPOS_OFFSET_POPSICLE = -300f;
	public const float ZPOS_OFFSET_MAIN_HUD_ACCUMULATOR = -250f;
	public const float ZPOS_OFFSET_FREESPIN_SHROUD = -125f;
	public const float ZPOS_OFFSET_MAIN_HUD_ITEM = -225f;
	public const float ZPOS_OFFSET_MAIN_HEADER_BAR = -200f;
	public const float ZPOS_OFFSET_MAIN_MENU = -300f;
	public const float ZPOS_OFFSET_GAME_SIDEBAR_ITEM = -150f;
	public const float ZPOS_OFFSET_SPIN_BUTTON = -150f;
	public const float ZPOS_OFFSET_PROMO_BANNER = -100f;
	public const float ZPOS_OFFSET_HOURLY_BONUS = -100f;
	public const float ZPOS_OFFSET_VIDEOAD_BONUS = -140f;
	/// <summary>
	/// This is derived rather than a literal, so it follows any change to ZPOS_PAYLINE or
	/// ZPOS_MAINVIEW.
	/// </summary>
	public const float ZPOS_OFFSET_PAYLINE = ZPOS_PAYLINE - ZPOS_MAINVIEW;	// Which is 30f, to be behind reels but on top of background
	public const float ZPOS_OFFSET_MENU_TRANSITION = 425f;

	// --------------------------------------------
	// Bundle / Name Key Values (Base Bundles)
	// --------------------------------------------
	public abstract string PRODUCT_NAME { get; }
	public abstract string PRODUCT_NAME_SHORT { get; }
	public abstract string PRODUCT_NAME_LONG { get; }
	public abstract string BUNDLE_ID { get; }
	public abstract string IOS_BUNDLE_ID { get; }
	public abstract string GOOGLEPLAY_BUNDLE_ID { get; }
	public abstract string AMAZONAPPSTORE_BUNDLE_ID { get; }
	public abstract string ACTIVITY_ID { get; }
	public abstract bool IAP_ENABLED { get; }
	public abstract bool UNITY_IAP_ENABLED { get; }
	public abstract bool KONTAGENT_ENABLED { get; }
	public abstract bool OTHERLEVELS_ENABLED { get; }
	public abstract bool ADJUST_ENABLED { get;}
	public abstract bool HELPSHIFT_ENABLED { get; }

	// -----------------
	// Google Play Store
	// -----------------
	public abstract string GOOGLEPLAY_LICENSE_KEY { get; }


	// IPG COGNITO POOL
	public string CognitoIdentityPoolId
	{
		get
		{
			return "YOUR_COGNITO_IDENTITY_POOL_ID";
		}
	}

	public virtual int ANDROID_NOTIF_ICON_BACKGROUND_COLOR
	{
		get
		{
			return 0;
		}
	}

	public Amazon.RegionEndpoint CognitoRegion
	{
		get
		{
			return Amazon.RegionEndpoint.USEast1;
		}
	}

	public string FirehoseDeliveryStreamId
	{
		get
		{
			return "ps-bi-firehose";
		}
	}

	public Amazon.RegionEndpoint FirehoseRegion
	{
		get
		{
			return Amazon.RegionEndpoint.USWest2;
		}
	}

	/// <summary>
	/// Rebuilds the whole tuning map from the data model. Entries with a null or empty key are
	/// skipped with a warning. For a repeated key only the first value is kept and the later ones
	/// are warned about. Values are stored as given, and may be null.
	/// </summary>
	public void LoadKeyValues(GarvetraDataModel datamodel)
	{
		Dictionary<string, string> keyValues = new Dictionary<string, string>();
		// One pair object is refilled for every index, so nothing may keep a reference to it past
		// the current iteration.
		DorveRo.LiteConfig.KeyValuePair pair = new DorveRo.LiteConfig.KeyValuePair();
		for (int i = 0; i < datamodel.KeyValuesLength; i++)
		{
			datamodel.GetKeyValues(pair, i);
			if (string.IsNullOrEmpty(pair.Key) || keyValues.ContainsKey(pair.Key))
			{
				System.Diagnostics.Trace.TraceWarning("Invalid or duplicate key " + pair.Key);
			}
			else
			{
				keyValues.Add(pair.Key, pair.Value);
			}
		}
		// The map is swapped in only after the loop finishes, so readers see either the old map or
		// the complete new one, never a half-filled map.
		KeyValues = keyValues;
	}

	/// <summary>
	/// Null until LoadKeyValues has run once. Each call replaces the previous map instead of
	/// merging into it.
	/// </summary>
	public IDictionary<string, string> KeyValues { get; private set; }

	// --------------
	// IPG KONTAGENT
	// --------------
	public abstract bool KONTAGENT_USE_PRODUCTION_VALUES { get;}
	public abstract string KONTAGENT_API_KEY_PROD_IOS_PHONE { get;}
	public abstract string KONTAGENT_API_KEY_PROD_IOS_TABLET { get;}
	public abstract string KONTAGENT_API_KEY_PROD_ANDROID_PHONE { get;}
	public abstract string KONTAGENT_API_KEY_PROD_ANDROID_TABLET { get;}
	public abstract string KONTAGENT_API_KEY_PROD_AMAZON_PHONE { get;}
	public abstract string KONTAGENT_API_KEY_PROD_AMAZON_TABLET { get;}
	public abstract string KONTAGENT_API_KEY_PROD_FACEBOOK { get;}

	public abstract string KONTAGENT_API_KEY_DEV_IOS_PHONE { get;}
	public abstract string KONTAGENT_API_KEY_DEV_IOS_TABLET { get;}
	public abstract string KONTAGENT_API_KEY_DEV_ANDROID_PHONE { get;}
	public abstract string KONTAGENT_API_KEY_DEV_ANDROID_TABLET { get;}
	public abstract string KONTAGENT_API_KEY_DEV_AMAZON_PHONE { get;}
	public abstract string KONTAGENT_API_KEY_DEV_AMAZON_TABLET { get;}
	public abstract string KONTAGENT_API_KEY_DEV_FACEBOOK { get;}

  // -------------
  // ChartBoost
	public abstract string CHARTBOOST_APP_ID_ITUNES { get; }
	public abstract string CHARTBOOST_APP_SIGNATURE_ITUNES { get; }
	public abstract string CHARTBOOST_APP_ID_GOOGLEPLAY { get; }
	public abstract string CHARTBOOST_APP_SIGNATURE_GOOGLEPLAY { get; }
	public abstract string CHARTBOOST_APP_ID_AMAZONAPPSTORE { get; }
	public abstract string CHARTBOOST_APP_SIGNATURE_AMAZONAPPSTORE { get; }

	// -------------
	// OtherLevels	
	public abstract string OTHERLEVELS_SENDER_ID { get; }
	public abstract string OTHERLEVELS_AUTH_KEY { get; }
	
	public abstract string OTHERLEVELS_APP_KEY_DEV { get; }
	public abstract string OTHERLEVELS_APP_KEY_QA { get; }
	public abstract string OTHERLEVELS_APP_KEY_PROD { get; }
	public abstract string OTHERLEVELS_PUSH_CHAN_DEV { get; }
	public abstract string OTHERLEVELS_PUSH_CHAN_QA { get; }
	public abstract string OTHERLEVELS_PUSH_CHAN_PROD { get; }
	public abstract string OTHERLEVELS_DEFAULT_EVENT_LABEL { get; }

	// ------------
	// Leanplum
	// ------------
	public abstract bool LEANPLUM_USE_PRODUCTION_VALUES { get; }
	public abstract string LEANPLUM_APP_ID { get; }
	public abstract string LEANPLUM_ACCESS_KEY { get; }
	public abstract string LEANPLUM_GCM_SENDER_ID { get; }

	// ------------
	// Adjust
	// ------------
	public abstract string ADJUST_APP_TOKEN_ITUNES { get; }
	public abstract string ADJUST_APP_TOKEN_GOOGLEPLAY { get; }
	public abstract string ADJUST_APP_TOKEN_AMAZONAPPSTORE { get; }

	// ------------
	// AdColony
	// ------------
	public abstract string ADCOLONY_APPID_ITUNES { get; }
	public abstract string ADCOLONY_ZONEID_ITUNES { get; }
	public abstract string ADCOLONY_APPID_GOOGLEPLAY { get; }
	public abstract string ADCOLONY_ZONEID_GOOGLEPLAY { get; }

	// ---------------------------------
	// Bundle Manifest Route
	// ---------------------------------
	public abstract string BUNDLES_MANIFEST_ROUTE { get; }						// Used for production
	public abstract string BUNDLES_LOCAL_MANIFEST_ROUTE { get; }				// Used only when the BundleTiming flag is set to 'local'. Useful for testing bundle serving via LAN.
	public abstract string BUNDLES_LOCAL_CDN_ROUTE { get; }	// Instead of listing a reference folder in the current project workspace, always list the physical folder used by Jenkins. Experimental.

	// --------------
	// Bundle Groups
	// --------------

	public const string BUNDLE_MAIN = "main";
	public const string BUNDLE_MENUS_DATA = "_menus/data";
	public const string BUNDLE_PROMO_DATA = "_promos/data";
	public const string BUNDLE_REWARDS_DATA = "_rewards/data";
	public const string BUNDLE_REWARDS_PARTNERS = "_rewards/_partners";






	public abstract string BUNDLE_REWARDS_PRICE_RANGE { get; }
	public abstract string BUNDLE_STORE_DEFAULT { get; }
	public abstract string BUNDLE_STORE_VENDING_DEFAULT { get; }

	public abstract string GetBundleForGame(string gameName);

	public abstract string GetBundleForGameAccumulators();

	public abstract string GetBundleForBonusGame(string gameName);

	public abstract string GetBundleForGameCard(string gameName);

	public abstract string GetBundleForGameCardDownload(string gameName);

	public abstract string GetBundleForJourneyCard(string journeyName);

	public abstract string GetBundleForJourneyCardDownload(string journeyName);

	public abstract string GetBundleForPromoBanner(string promoName);

	public abstract string GetBundleForPromoBlocker(string promoName);

	public abstract string GetBundleForRewardCategoryCard(string categoryName);

	public abstract string GetBundleForRewardsCrossPromoCard();

	public abstract string GetBundleForBlackJackRewardsCrossPromoCard();

	public abstract string GetBundleForStore(string storeName);

	public abstract void GetBundleAndSubViewPathForGame(string gameName, out string bundleName, out string subViewPath);


	// --------------------------------------------
	// Views
	// --------------------------------------------
	public const string VIEW_HOME = "Home";

	public const string VIEW_GAMES = "Games";

	public const string VIEW_MEGALUCKY = "MegaLucky";

	public const string VIEW_CROSSPROMO = "CrossPromo";

	public const string VIEW_DAILY_BONUS = "DailyBonus";

	public const string VIEW_DAILY_BONUS_CHEST = "DailyBonusChest";

	public const string VIEW_REWARDS = "Rewards";

	public const string VIEW_WALLET = "RewardsWallet";

	public const string VIEW_ROOMS = "Rooms";

	public const float MENU_LOADER_MIN_START_DELAY = 0.5f;

	public const float MENU_LOADER_MIN_WAIT_DELAY = 0.5f;

	// --------------------------------------------
	// Iap - Products (Base Bundles)
	// --------------------------------------------
	public abstract List<IapProduct> IAP_PRODUCTS_DEFAULT { get; }

	public abstract string CURRENCY_NAME { get; }

	public abstract string PAGE_DOT_INDICATOR_CHARACTER { get; }

	public abstract float PAGE_DOT_INDICATOR_SPACING { get; }

	// --------------------------------------------
	// Toolips - Base values
	// --------------------------------------------
	public abstract float TOOLTIP_WIDTH_ADJUSTMENT { get; }

	public abstract float TOOLTIP_HEIGHT_ADJUSTMENT { get; }

	public abstract Color COLOR_BUTTON_ACTIVE_GRADIENT_TOP { get; }

	public abstract Color COLOR_BUTTON_ACTIVE_GRADIENT_BOTTOM { get; }

	public abstract Color COLOR_BUTTON_INACTIVE_GRADIENT_TOP { get; }

	public abstract Color COLOR_BUTTON_INACTIVE_GRADIENT_BOTTOM { get; }

	/// <summary>
	/// Each member has the same number as its Unity layer, so (int)LayerIndexEnum.Main == 8 can be
	/// passed wherever a layer index is expected.
	/// </summary>
	public enum LayerIndexEnum
	{
		Default = LAYER_INDEX_DEFAULT,
		Transparent = LAYER_INDEX_TRANSPARENT,
		Main = LAYER_INDEX_MAIN,
		Subview = LAYER_INDEX_SUBVIEW,
		Menu = LAYER_INDEX_MENU,
		Menu_Tables = LAYER_INDEX_MENU_TABLES,
		Slider = LAYER_INDEX_SLIDER,
		Dialog = LAYER_INDEX_DIALOG,
		Dialog_Mask = LAYER_INDEX_DIALOG_MASK,
		Effects = LAYER_INDEX_EFFECTS,
		TopUI = LAYER_INDEX_TOPUI,
		Reels_BG = LAYER_INDEX_REELS_BG,
		DialogEffects = LAYER_INDEX_DIALOGEFFECTS,
	}

	public enum CommonGameTypes
	{
		Slots,
		WheelBonus,
		PickBonus,
	};


	public DorveRo.Network.CodeTimer debugTimer = new DorveRo.Network.CodeTimer();

	// --------------------------------------------
	// UI Values, Tunables and discrete changes.
	// --------------------------------------------
	public float LOCALIZATION_TEXTMESH_MIN_SCALE = 2.0f; // The smallest allowed size for localized fonts.
	public float LOCALIZATION_TK2D_TEXTMESH_MIN_SCALE = 0.6f; // The smallest allowed scale for TK2D localized fonts.

	public string CONF_KEY_IAP_PURCHASE_RETRY_INTERVAL = "IAP_Purchase_Retry_Interval"; // Key for getting purchaser retry interval from common conf data

	public float GRID_SIZE = 40f;

	public string TAG_TMX_STATIC = "TMX_Static";

	public string TAG_TMX_PHYSICS = "TMX_Physics";

	public string TAG_TMX_ANCHOR = "TMX_Anchor";

	public bool SHOW_ENGINE = true;

	public List<string> MANIFEST_FILENAMES = new List<string>{ "strip.json" };
    
	public int CAMERA_FADE_INTERVAL = 15;

	public string QUIT_FADE_COLOR = "black";

	public float QUIT_FADE_TIME = 0.5f;

	// --------------------------------------------
	// Onboarding
	// Everything that starts within checks to see if it's an initial view _
	// Because this is done lazily at the point of view instantiation.
	// Even if the view is remote loaded.
	// --------------------------------------------
	public List<string> INITIAL_VIEWS = new List<string>();

	// --------------------------------------------
	// Ad Managers
	// --------------------------------------------
	public List<string> AD_MANAGERS = new List<string>{"chartboost", "adcolony"};
	/// <summary>
	/// In seconds. Used when the tuning map gives no retry interval under
	/// CONF_KEY_IAP_PURCHASE_RETRY_INTERVAL.
	/// </summary>
	public int IAP_PURCHASE_RETRY_INTERVAL_DEFAULT = 30; // The default duration between failed purchases in seconds.
	public List<int> SUPPRESS_DIALOG_FOR_LEVELS = new List<int>{2}; // A list of levels where pop-up dialogs will not be shown automatically.


	public bool INTERSTITIALS_ENABLED_IOS;
	public bool OFFERWALL_ENABLED_IOS;
	public bool OFFERWALL_USE_INCENTED_IOS;
	public bool INTERSTITIALS_ENABLED_GOOGLEPLAY;
	public bool OFFERWALL_ENABLED_GOOGLEPLAY;
	public bool OFFERWALL_USE_INCENTED_GOOGLEPLAY;
	public bool INTERSTITIALS_ENABLED_AMAZONAPPSTORE;
	public bool OFFERWALL_ENABLED_AMAZONAPPSTORE;
	public bool OFFERWALL_USE_INCENTED_AMAZONAPPSTORE;
	public bool CHARTBOOST_MOREAPPS_FORCE_IOS = true;
	public bool CHARTBOOST_MOREAPPS_FORCE_GOOGLEPLAY = true;
	public bool CHARTBOOST_MOREAPPS_FORCE_AMAZONAPPSTORE;
	/// <summary>
	/// Keyed by ad manager name, with the weight held as a string. The default gives the one listed
	/// manager a weight of "0.0".
	/// </summary>
	public Dictionary<string, string> INTERSTITIALS_MANAGER_WEIGHTS_IOS = new Dictionary<string, string>{{AdManager.CHARTBOOST_MANAGER_NAME, "0.0"}};
	public Dictionary<string, string> INTERSTITIALS_MANAGER_WEIGHTS_GOOGLEPLAY = new Dictionary<string, string>{{AdManager.CHARTBOOST_MANAGER_NAME, "0.0"}};
	public Dictionary<string, string> INTERSTITIALS_MANAGER_WEIGHTS_AMAZONAPPSTORE = new Dictionary<string, string>{{AdManager.CHARTBOOST_MANAGER_NAME, "0.0"}};
	
	public abstract bool CheatsAllowed();
	
	/// <summary>
	/// Virtual, so a subclass can move UI dialogs off layer 21 without changing its callers.
	/// </summary>
	public virtual int GetUIDialogLayer()
	{
		return CommonConfig.LAYER_INDEX_UIDDIALOG;
	}
	
	public abstract string AppStoreURL { get; }

	public abstract string CrossPromoAppStoreURL { get; }

	// --------------------------------------------
	// Animation Values
	// ---------------------------------------------
	public abstract Dictionary<TrackingCommon, string> AdjustTokens { get; }

	public float DIALOG_SCALE_INTERVAL = 0.4f;
	public float DIALOG_TITLE_MAX_WIDTH = 960f;
	public float ALERT_DEFAULT_WIDTH = 800f;
	public float MASTER_ANIMATION_TUNING_FACTOR = 0.5f;
	public float MAINVIEW_HUD_ITEMS_CASCADE_INTERVAL = 0.125f;
	public float SUBVIEW_HUD_ITEMS_CASCADE_INTERVAL = 0.125f;
	public float MAIN_MENU_POP_INTERVAL = 0.25f;
	public float POPSICLE_POP_INTERVAL = 0.25f;
	public float POPSICLE_SYMBOL_ROTATE_INTERVAL = 0.5f;

	/// <summary>
	/// Scales any duration by the master factor. With the default 0.5, a 1 s animation runs for 0.5
	/// s.
	/// </summary>
	public float MasterAnimationTuner(float time)
	{
		return MASTER_ANIMATION_TUNING_FACTOR * time;
	}

	public abstract Dictionary<MenuCardAdvertising.MenuType, List<MenuAdvertisingCardConfig>> GetMenuCardConfig(bool pre);

	public abstract List<string> FONT_DATA_REFERENCE_LOCATION { get; } // Path to font data file.

	public abstract List<string> SPRITE_COLLECTION_REFERENCE_LOCATION { get; } // Path to sprite collection data file.

	// --------------------------------------------
	// Audio
	// --------------------------------------------
	public Dictionary<string, string> musicFiles = new Dictionary<string, string>{{"theme", "excalibur_theme"}}; // Atlas of background music files.

	public string PLAYER_PREFS_MUSIC_ON = "PlayerPrefs_MusicOn";

	public string PLAYER_PREFS_SFX_ON = "PlayerPrefs_SoundEffectsOn";

	public string PLAYER_PREFS_VIBRATION_ON = "PlayerPrefs_VibrationOn";

	public string PLAYER_PREFS_BACKGROUND_INDEX = "PlayerPrefs_BackgroundIndex";

	public string PLAYER_PREFS_REWARD_INFO_FIRST_NAME = "PlayerPrefs_RewardInfo_FirstName";

	public string PLAYER_PREFS_REWARD_INFO_LAST_NAME = "PlayerPrefs_RewardInfo_LastName";

	public string PLAYER_PREFS_REWARD_INFO_EMAIL = "PlayerPrefs_RewardInfo_Email";

	// In this new server-side tuning era, all Config<Device><OS> objects will
	// need to be created before the data can be added.
	// Net result is that certain Application values will have to switch on Application.platform at first access (assuming initialization is preferred).
	// Option1: Transition all of these application level stuff into this CommonConfig-y object or derived versions of it. (The secon activity)
	// Option2: Establish all of these values at start up with an activity that knows how they will appear from within the application.
	public virtual Color GetDefaultChipColor()
	{
		return Color.white;
	}

	/// <summary>
	/// Returns the text before the first underscore, so "Foo_Slots" gives "Foo". A name without an
	/// underscore comes back whole, and null gives an empty string.
	/// </summary>
	public virtual string GetBaseGameName(string gameName)
	{
		if (gameName == null)
		{
			return string.Empty;
		}

		string[] splitName = gameName.Split('_');
		return splitName[0];
	}

	/// <summary>
	/// The name is cut back to its base first, so a full name and a base name give the same result:
	/// "Foo_Slots" with "PickBonus" gives "Foo_PickBonus". A null name gives "_PickBonus".
	/// </summary>
	public virtual string GetGameName(string gameName, string gameTypeStr)
	{
		return GetBaseGameName(gameName) + '_' + gameTypeStr;
	}

	/// <summary>
	/// Uses the enum member's name as text, so renaming a CommonGameTypes member changes every game
	/// name built from it.
	/// </summary>
	public virtual string GetGameName(string gameName, CommonGameTypes gameType)
	{
		return GetGameName(gameName, gameType.ToString());
	}

	// This is a post-configured value, to the naming convention.
	// Because of the variety of games that have 0 stake to 5 6 stakes, in slots, and 3 stakes in bonus games and all the values in between...
	// Instead of pinning this value to TONS of keys in the master game conf or subconf, we can instead configure the sound data separately.
	public const string GAME_TBD = "TBD";

	/// <summary>
	/// "Foo" gives "Foo_SongBonus". Passing that result to GetBaseGameName gives "Foo" again.
	/// </summary>
	public string SongBonusGameName(string baseGameName)
	{
		return baseGameName + "_SongBonus";
	}

	// This is a post-configured value, to the naming convention.
	// Because of the variety of games that have 0 stake to 5 6 stakes, in slots, and 3 stakes in bonus games and all the values in between...
	// Instead of pinning this value to TONS of keys in the master game conf or subconf, we can instead configure the sound data separately.
	public string MissileBonusGameName(string baseGameName)
	{
		return baseGameName + "MissileBonus";
	}

}
