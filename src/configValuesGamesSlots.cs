/*
 * Holds the slots product's configuration: game name constants, analytics event tokens, service
 * keys, asset bundle naming rules, default store products and UI values, mostly as overrides of
 * CommonConfig members. The Kontagent and Leanplum production choices and the cheat switch read
 * the network config from ConfigManager on every access. They therefore follow whichever endpoint
 * SlotsNetworkConfig has chosen. Bundle methods turn game, journey, category and store names into
 * lowercase bundle paths. The store region builds a fresh product list on each access, adding
 * generated offer ids after the fixed packs.
 */
using UnityEngine;
using System.Collections.Generic;public class SlotsConfig : CommonConfig
{
	/// <summary>
	/// Used as the bundle id for every store platform and as the id in AppStoreURL, so changing it
	/// changes all of them together.
	/// </summary>
	private const string BUNDLE_STRING = "com.dorvero.mykonami";

	#region "Games"
	/// <summary>
	/// String identifiers for games, kept apart from the GameName enum; the two are not in the same
	/// order, so neither can be indexed by the other.
	/// </summary>
	public const string GAME_DAILY_BONUS = "DailyBonus";

	public const string GAME_MEGALUCKYSLOT = "MegaLuckyMachine";

	public const string GAME_MEGALUCKYSLOT2 = "MegaLuckyMachine2";

	public const string GAME_BALANCEOFFORTUNES = "BalanceOfFortunes";

	public const string GAME_CHINAMYSTERY = "Chinamystery";

	public const string GAME_CHINASHORES = "ChinaShores";

	public const string GAME_LIONFESTIVAL = "LionFestival";
	public const string GAME_LIONFESTIVALPROGRESSIVE = "LionFestivalProgressive";

	public const string GAME_MASKEDBALLNIGHTS = "Maskedballnights";

	public const string GAME_BULLMYSTERY ="BullMystery";
	
	public const string GAME_MAYANCHIEF ="MayanChief";
	
	public const string GAME_SOLSTICECELEBRATION = "SolsticeCelebration";

	public const string GAME_WILDAZTEC = "WildAztec";

	public const string GAME_RICHESWITHDAIKOKU = "RichesWithDaikoku";

	public const string GAME_FLYINGFORTUNE = "FlyingFortune";

	public const string GAME_DRAGONPHOENIX = "DragonPhoenix";

	public const string GAME_RICHESDAIKOKUPROGRESSIVE = "RichesDaikokuProgressive";

	public const string GAME_OPULENTPHOENIX = "OpulentPhoenix";

	public const string GAME_RIODREAMS = "RioDreams";

	public const string GAME_ADORNEDPEACOCK = "AdornedPeacock";

	public const string GAME_SPARKLINGNIGHTLIFE = "SparklingNightlife";

	public const string GAME_MAGNIFYINGMAGIC = "MagnifyingMagic";
	
	/// <summary>
	/// Maps each tracked analytics milestone to its Adjust event token. AdjustTokens returns this
	/// same instance, so a change made through it is seen by every later reader of this config.
	/// Milestones without an entry have no token here.
	/// </summary>
	public readonly Dictionary<DorveRo.Analytics.TrackingCommon, string> AdjustToken_Value = new Dictionary<DorveRo.Analytics.TrackingCommon, string>()
	{
		{ DorveRo.Analytics.TrackingCommon.DAILY_MISSION_COMPLETE, "YOUR_ADJUST_EVENT_TOKEN_DAILY_MISSION_COMPLETE" },
		{ DorveRo.Analytics.TrackingCommon.LEVEL5, "YOUR_ADJUST_EVENT_TOKEN_LEVEL5" },
        { DorveRo.Analytics.TrackingCommon.LEVEL8, "YOUR_ADJUST_EVENT_TOKEN_LEVEL8" },
        { DorveRo.Analytics.TrackingCommon.LEVEL10,"YOUR_ADJUST_EVENT_TOKEN_LEVEL10"},
	    { DorveRo.Analytics.TrackingCommon.LEVEL15, "YOUR_ADJUST_EVENT_TOKEN_LEVEL15"},
		{ DorveRo.Analytics.TrackingCommon.LEVEL20, "YOUR_ADJUST_EVENT_TOKEN_LEVEL20" },
        { DorveRo.Analytics.TrackingCommon.LEVEL25, "YOUR_ADJUST_EVENT_TOKEN_LEVEL25" },
        { DorveRo.Analytics.TrackingCommon.LEVEL30, "YOUR_ADJUST_EVENT_TOKEN_LEVEL30" }
    };
	#endregion

	public bool GlobalDecoEnabled;

	#region Constants Asset Bundle paths

	/// <summary>
	/// These bundle names are static fields rather than constants, so they can be reassigned at run
	/// time and every reader sees the new value.
	/// </summary>
	public static string BUNDLE_DAILY_BONUS = "dailybonus";
    public static string BUNDLE_COMMON_GARVETRA = "_games/commonkonami"; 
	public static string BUNDLE_COMMON_SYMBOLS = "_games/commonsymbols"; 
	
	#endregion

	/// <summary>
	/// Members after TBD take implicit values in declaration order (DailyBonus is 1, MegaLuckySlot
	/// 2, and so on). Inserting or reordering a member therefore changes the numeric value of every
	/// member after it.
	/// </summary>
	public enum GameName
	{
		TBD = 0,
		DailyBonus,
		MegaLuckySlot,
		BalanceOfFortunes,
		Chinamystery,
		ChinaShores,
		LionFestival,
		LionFestivalProgressive,
		Maskedballnights,
		BullMystery,
		MayanChief,
		SolsticeCelebration,
		WildAztec,
		RichesWithDaikoku,
		RichesDaikokuProgressive,
		FlyingFortune,
		DragonPhoenix,
		OpulentPhoenix,
		RioDreams,
		AdornedPeacock,
		SparklingNightlife,
		MagnifyingMagic	
	};
	
	#region Product Identifiers

	public override string PRODUCT_NAME { get { return "myGARVETRA"; }}

	public override string PRODUCT_NAME_SHORT { get { return "myGARVETRA"; }}
	
	public override string PRODUCT_NAME_LONG { get { return "myVEGAS_Garvetra_Mobile"; }}
	
	/// <summary>
	/// All four bundle id overrides return BUNDLE_STRING, so one id is used across iOS, Google Play
	/// and Amazon.
	/// </summary>
	public override string BUNDLE_ID { get { return BUNDLE_STRING; }}
	public override string IOS_BUNDLE_ID { get { return BUNDLE_STRING; }}
	public override string GOOGLEPLAY_BUNDLE_ID { get { return BUNDLE_STRING; }}
	public override string AMAZONAPPSTORE_BUNDLE_ID { get { return BUNDLE_STRING; }}
	public override string ACTIVITY_ID { get { return "com.dorvero.mykonami.MyGarvetraActivity"; }}
	/// <summary>
	/// IAP is reported enabled unconditionally, while UNITY_IAP_ENABLED below is decided at run
	/// time from KeyValues.
	/// </summary>
	public override bool IAP_ENABLED { get { return true; }}
	/// <summary>
	/// True only when KeyValues holds a UNITY_IAP entry exactly equal to "enabled"; a missing key
	/// or any other value, even "Enabled", gives false.
	/// </summary>
	public override bool UNITY_IAP_ENABLED { get { string value; return KeyValues.TryGetValue("UNITY_IAP", out value) && value == "enabled"; }}
	/// <summary>
	/// Kontagent and Adjust report disabled inside the Unity editor and enabled in player builds.
	/// </summary>
	public override bool KONTAGENT_ENABLED { get { return !UnityEngine.Application.isEditor; }}
	public override bool OTHERLEVELS_ENABLED { get { return true; } }
	public override bool ADJUST_ENABLED { get { return !Application.isEditor; }}
	/// <summary>
	/// Static rather than an override, and decided by the client platform: true only for iOS or
	/// Android, false for any other PlatformType.
	/// </summary>
	public static bool LEANPLUM_ENABLED { get { return DorveRo.Network.AuthenticationUtils.ClientPlatform == DorveRo.Network.PlatformType.Ios || DorveRo.Network.AuthenticationUtils.ClientPlatform == DorveRo.Network.PlatformType.Android; }}
	public override bool HELPSHIFT_ENABLED { get { return true; }}
	#endregion
	
	#region Assets
	/// <summary>
	/// Each get builds a new list, as does the sprite collection list below, so a caller may change
	/// the returned list without affecting later reads.
	/// </summary>
	public override List<string> FONT_DATA_REFERENCE_LOCATION { get { return new List<string>()
	{
		"placeholders/Comfortaa-BolddataRef",
		"placeholders/Comfortaa-RegulardataRef"
	}; } }
	public override List<string> SPRITE_COLLECTION_REFERENCE_LOCATION { get { return new List<string>()
	{
		"placeholders/DialogCollectionRef",
		"placeholders/MainViewCollectionRef",
		"placeholders/StoreCollectionRef",
		"placeholders/SystemCollectionRef"
    }; } }
    #endregion

    #region Google Play License Key

	public override string GOOGLEPLAY_LICENSE_KEY { get { return "YOUR_GOOGLEPLAY_LICENSE_KEY"; } }

    #endregion
    
	#region Kontagent Enabled/Production Environment

	/// <summary>
	/// Recomputed on every read from the network config's IsProd, so it follows the endpoint chosen
	/// in SlotsNetworkConfig rather than the build type.
	/// </summary>
	public override bool KONTAGENT_USE_PRODUCTION_VALUES { get { return ConfigManager.GetNetwork<SlotsNetworkConfig>().IsProd(); } }
	#endregion

	#region Kontagent API Keys
	public override string KONTAGENT_API_KEY_PROD_IOS_PHONE { get { return "YOUR_KONTAGENT_API_KEY_PROD_IOS_PHONE" ; } }

	public override string KONTAGENT_API_KEY_PROD_IOS_TABLET { get { return "YOUR_KONTAGENT_API_KEY_PROD_IOS_TABLET"; } }
		
	public override string KONTAGENT_API_KEY_PROD_ANDROID_PHONE { get { return "YOUR_KONTAGENT_API_KEY_PROD_ANDROID_PHONE"; } }

	public override string KONTAGENT_API_KEY_PROD_ANDROID_TABLET { get { return "YOUR_KONTAGENT_API_KEY_PROD_ANDROID_TABLET"; } }

	public override string KONTAGENT_API_KEY_PROD_AMAZON_PHONE { get { return "YOUR_KONTAGENT_API_KEY_PROD_AMAZON_PHONE"; } }

	public override string KONTAGENT_API_KEY_PROD_AMAZON_TABLET { get { return "YOUR_KONTAGENT_API_KEY_PROD_AMAZON_TABLET"; } }

	public override string KONTAGENT_API_KEY_PROD_FACEBOOK { get { return "YOUR_KONTAGENT_API_KEY_PROD_AMAZON_TABLET"; } }

	public override string KONTAGENT_API_KEY_DEV_IOS_PHONE { get { return "YOUR_KONTAGENT_API_KEY_DEV_IOS_PHONE" ; } }

	public override string KONTAGENT_API_KEY_DEV_IOS_TABLET { get { return "YOUR_KONTAGENT_API_KEY_DEV_IOS_TABLET"; } }
	
	public override string KONTAGENT_API_KEY_DEV_ANDROID_PHONE { get { return "YOUR_KONTAGENT_API_KEY_DEV_ANDROID_PHONE"; } }

	public override string KONTAGENT_API_KEY_DEV_ANDROID_TABLET { get { return "YOUR_KONTAGENT_API_KEY_DEV_ANDROID_TABLET"; } }

	public override string KONTAGENT_API_KEY_DEV_AMAZON_PHONE { get { return "YOUR_KONTAGENT_API_KEY_DEV_AMAZON_PHONE"; } }

	public override string KONTAGENT_API_KEY_DEV_AMAZON_TABLET { get { return "YOUR_KONTAGENT_API_KEY_DEV_AMAZON_TABLET"; } }

	public override string KONTAGENT_API_KEY_DEV_FACEBOOK { get { return "YOUR_KONTAGENT_API_KEY_DEV_AMAZON_TABLET"; } }
	#endregion

	#region Chartboost API Keys
	public override string CHARTBOOST_APP_ID_ITUNES { get { return "YOUR_CHARTBOOST_APP_ID_ITUNES"; } }

	public override string CHARTBOOST_APP_SIGNATURE_ITUNES { get { return "YOUR_CHARTBOOST_APP_SIGNATURE_ITUNES"; } }

	public override string CHARTBOOST_APP_ID_GOOGLEPLAY { get { return "YOUR_CHARTBOOST_APP_ID_GOOGLEPLAY"; } }

	public override string CHARTBOOST_APP_SIGNATURE_GOOGLEPLAY { get { return "YOUR_CHARTBOOST_APP_SIGNATURE_GOOGLEPLAY"; } }

	public override string CHARTBOOST_APP_ID_AMAZONAPPSTORE { get { return "YOUR_CHARTBOOST_APP_ID_AMAZONAPPSTORE"; } }

	public override string CHARTBOOST_APP_SIGNATURE_AMAZONAPPSTORE { get { return "YOUR_CHARTBOOST_APP_SIGNATURE_AMAZONAPPSTORE"; } }
	#endregion

	#region OtherLevels API Keys
	public override string OTHERLEVELS_SENDER_ID { get { return "YOUR_GCM_SENDER_ID"; } }
	public override string OTHERLEVELS_AUTH_KEY { get { return "YOUR_OTHERLEVELS_AUTH_KEY"; } }

	public override string OTHERLEVELS_APP_KEY_DEV { get { return "YOUR_OTHERLEVELS_APP_KEY_DEV"; } }
	public override string OTHERLEVELS_APP_KEY_QA { get { return "YOUR_OTHERLEVELS_APP_KEY_QA"; } }
	public override string OTHERLEVELS_APP_KEY_PROD { get { return "YOUR_OTHERLEVELS_APP_KEY_PROD"; } }
	
	public override string OTHERLEVELS_PUSH_CHAN_DEV { get { return "YOUR_OTHERLEVELS_PUSH_CHAN_DEV"; } }
	public override string OTHERLEVELS_PUSH_CHAN_QA { get { return "YOUR_OTHERLEVELS_PUSH_CHAN_QA"; } }
	public override string OTHERLEVELS_PUSH_CHAN_PROD { get { return "YOUR_OTHERLEVELS_PUSH_CHAN_PROD"; } }
	public override string OTHERLEVELS_DEFAULT_EVENT_LABEL { get { return "slot_game"; } }
	public override int ANDROID_NOTIF_ICON_BACKGROUND_COLOR { get { return 0xf47b30; } }
	#endregion

	#region Leanplum API Keys
	/// <summary>
	/// Same rule as KONTAGENT_USE_PRODUCTION_VALUES. LEANPLUM_APP_ID and LEANPLUM_ACCESS_KEY read
	/// it on each access, so both switch between their PROD and DEV strings together.
	/// </summary>
	public override bool LEANPLUM_USE_PRODUCTION_VALUES { get { return ConfigManager.GetNetwork<SlotsNetworkConfig>().IsProd(); } }
	public override string LEANPLUM_APP_ID
	{
		get
		{
			return LEANPLUM_USE_PRODUCTION_VALUES ? "YOUR_LEANPLUM_APP_ID_PROD" : "YOUR_LEANPLUM_APP_ID_DEV";
		}
	}

	public override string LEANPLUM_ACCESS_KEY
	{
		get
		{
			return LEANPLUM_USE_PRODUCTION_VALUES ? "YOUR_LEANPLUM_ACCESS_KEY_PROD" : "YOUR_LEANPLUM_ACCESS_KEY_DEV";
		}
	}
	public override string LEANPLUM_GCM_SENDER_ID { get { return "YOUR_GCM_SENDER_ID"; } }
	#endregion

	#region Adjust API Keys
	public override string ADJUST_APP_TOKEN_ITUNES { get { return "YOUR_ADJUST_APP_TOKEN_ITUNES"; } }

	public override string ADJUST_APP_TOKEN_GOOGLEPLAY { get { return "YOUR_ADJUST_APP_TOKEN_GOOGLEPLAY"; } }

	public override string ADJUST_APP_TOKEN_AMAZONAPPSTORE { get { return "YOUR_ADJUST_APP_TOKEN_AMAZONAPPSTORE"; } }
	#endregion

	#region AdColony API Keys
	public override string ADCOLONY_APPID_ITUNES { get { return "YOUR_ADCOLONY_APPID_ITUNES"; } }
	public override string ADCOLONY_ZONEID_ITUNES { get { return "YOUR_ADCOLONY_ZONEID_ITUNES"; } }
	public override string ADCOLONY_APPID_GOOGLEPLAY { get { return "YOUR_ADCOLONY_APPID_GOOGLEPLAY"; } }
	public override string ADCOLONY_ZONEID_GOOGLEPLAY { get { return "YOUR_ADCOLONY_ZONEID_GOOGLEPLAY"; } }
	#endregion

	#region Analytics
	public override Dictionary<DorveRo.Analytics.TrackingCommon, string> AdjustTokens
	{
		get
		{
			return AdjustToken_Value;
		}
	}
	#endregion

	#region ads

	/// <summary>
	/// Builds a new dictionary on each call with eight menu types as keys, each mapped to an empty
	/// card list. A lookup by any of these types therefore finds a list with no cards instead of a
	/// missing key.
	/// </summary>
	public override Dictionary<MenuCardAdvertising.MenuType, List<MenuAdvertisingCardConfig>> GetMenuCardConfig(bool pre)
    {
        if (pre)
        {
            return new Dictionary<MenuCardAdvertising.MenuType, List<MenuAdvertisingCardConfig>>
            {
                {
                    MenuCardAdvertising.MenuType.MAIN, new List<MenuAdvertisingCardConfig>
                    {
                    }
                    
                },
                {
                    MenuCardAdvertising.MenuType.GAMES, new List<MenuAdvertisingCardConfig>
                    {
                    }
                }
                ,
                {
                    MenuCardAdvertising.MenuType.REWARDS_PRICE, new List<MenuAdvertisingCardConfig>
                    {
                    }
                }
                ,
                {
                    MenuCardAdvertising.MenuType.REWARDS_PARTNERS, new List<MenuAdvertisingCardConfig>
                    {
                    }
                }
                ,
                {
                    MenuCardAdvertising.MenuType.REWARDS_DETAIL, new List<MenuAdvertisingCardConfig>
                    {
                    }
                }
                ,
                {
                    MenuCardAdvertising.MenuType.REWARDS_FEATURED, new List<MenuAdvertisingCardConfig>
                    {
                    }
                }
	              ,
	              {
		             MenuCardAdvertising.MenuType.REWARDS_CATEGORIES, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
	             ,
	              {
		             MenuCardAdvertising.MenuType.WALLET, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
            };
        }
        else
        {
            return new Dictionary<MenuCardAdvertising.MenuType, List<MenuAdvertisingCardConfig>>
            {
                {
                    MenuCardAdvertising.MenuType.MAIN, new List<MenuAdvertisingCardConfig>
                    {
                    }
                    
                },
                {
                    MenuCardAdvertising.MenuType.GAMES, new List<MenuAdvertisingCardConfig>
                    {
                    }
                }
	              ,
	              {
		             MenuCardAdvertising.MenuType.REWARDS_PRICE, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
	              ,
	              {
		             MenuCardAdvertising.MenuType.REWARDS_PARTNERS, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
	              ,
	              {
		             MenuCardAdvertising.MenuType.REWARDS_DETAIL, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
	              ,
	              {
		             MenuCardAdvertising.MenuType.REWARDS_FEATURED, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
	              ,
	              {
		             MenuCardAdvertising.MenuType.REWARDS_CATEGORIES, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
	             ,
	              {
		             MenuCardAdvertising.MenuType.WALLET, new List<MenuAdvertisingCardConfig>
		             {
		             }
	              }
            };
        }
    }
    #endregion

	#region Bundles

	/// <summary>
	/// These routes start with "/.." and are relative, so where they lead depends on the path they
	/// are appended to.
	/// </summary>
	public override string BUNDLES_MANIFEST_ROUTE { get { return "/../../../dev/backend/MyVegas.Mobile.Slots.WebApi/Content/"; } }

	public override string BUNDLES_LOCAL_MANIFEST_ROUTE { get { return "/_ABManifestLocal/"; } }
	public override string BUNDLES_LOCAL_CDN_ROUTE { get { return "/../../../dev/backend/MyVegas.Mobile.Slots.WebApi/LocalCDN"; } }

	/// <summary>
	/// The regular store and the vending store share the same "store" bundle.
	/// </summary>
	public override string BUNDLE_STORE_DEFAULT { get { return "store"; } }
	
	public override string BUNDLE_STORE_VENDING_DEFAULT { get { return "store"; } }

	public override string BUNDLE_REWARDS_PRICE_RANGE { get { return "_rewards/price"; } }

	/// <summary>
	/// Static, unlike the overrides around it, so it can be read without a config instance.
	/// </summary>
	public static string BUNDLE_GLOBAL_DECOR { get { return "_globalDecorations/decor"; } } 
	public static string BUNDLE_DATA_DRIVEN_CONFIGS { get { return "definitions"; } }

	/// <summary>
	/// GetBaseGameName maps the name first and the result is lowercased. For example, if it yields
	/// "WildAztec", the bundle is "_games/wildaztec".
	/// </summary>
	public override string GetBundleForGame(string gameName)
	{
		return "_games/" + GetBaseGameName(gameName).ToLower();
	}

	/// <summary>
	/// Game accumulators, game card downloads and journey card downloads all resolve to
	/// BUNDLE_MAIN, whatever argument is passed.
	/// </summary>
	public override string GetBundleForGameAccumulators()
	{
		return BUNDLE_MAIN;
	}

	/// <summary>
	/// Same path as GetBundleForGame, so a bonus game loads from its base game's bundle.
	/// </summary>
	public override string GetBundleForBonusGame(string gameName)
	{
		return "_games/" + GetBaseGameName(gameName).ToLower();
	}

	public override string GetBundleForGameCard(string gameName)
	{
		// Game cards use their own folder under _menus; for example, base name "RioDreams" gives
		// "_menus/_games/riodreams".
		return "_menus/_games/" + GetBaseGameName(gameName).ToLower();
	}

	public override string GetBundleForJourneyCard(string journeyName)
	{
		// Unlike the game methods, the journey name is only lowercased, with no base-name mapping;
		// a null name throws NullReferenceException.
		return "_menus/_journeys/" + journeyName.ToLower();
	}

	public override string GetBundleForGameCardDownload(string gameName)
	{
		return BUNDLE_MAIN;
	}

	public override string GetBundleForJourneyCardDownload(string journeyName)
	{
		return BUNDLE_MAIN;
	}
	
	public override string GetBundleForRewardCategoryCard(string categoryName)
	{
		// Only spaces are removed before lowercasing: "Hotel Stays" gives
		// "_rewards/_categories/hotelstays", while a tab or underscore would stay in the path.
		return "_rewards/_categories/" + categoryName.Replace(" ", string.Empty).ToLower();
	}

    public override string GetBundleForRewardsCrossPromoCard()
    {
        return "_rewards/crosspromo";
    }

	public override string GetBundleForBlackJackRewardsCrossPromoCard()
	{
		return "_rewards/blackjackcrosspromo";
	}

	/// <summary>
	/// The bundle comes from GetBundleForGame and so from the base game name. The subview path
	/// instead uses the full gameName with underscores removed and case kept, so "Lion_Festival"
	/// gives "prefabs/subviews/LionFestival".
	/// </summary>
	public override void GetBundleAndSubViewPathForGame(string gameName, out string bundleName, out string subViewPath)
	{
		bundleName = GetBundleForGame (gameName);
		string[] words = gameName.Split(new char []{'_'});
		subViewPath = "prefabs/subviews/" + string.Join(string.Empty, words);
	}

	public override string GetBundleForStore(string storeName)
	{
		// Store, promo blocker and promo banner bundles are the given name lowercased with no
		// folder prefix, so "Store" gives "store".
		return storeName.ToLower();
	}

	public override string GetBundleForPromoBlocker(string promoName)
	{
		return promoName.ToLower();
	}

	public override string GetBundleForPromoBanner(string promoName)
	{
		return promoName.ToLower();
	}
    #endregion
    #region store

    /// <summary>
    /// Each read goes through IAP_PRODUCTS_DEFAULT_VALUE, which builds a new 189-item list, so
    /// reading it in a loop repeats that work every time.
    /// </summary>
    public override List<DorveRo.Network.IapProduct> IAP_PRODUCTS_DEFAULT { get { return IAP_PRODUCTS_DEFAULT_VALUE; } }

    /// <summary>
    /// The fixed products are eight credit packs and one starter pack, in this order. They are
    /// copied before offers are appended, so this list itself stays unchanged.
    /// </summary>
    private readonly List<DorveRo.Network.IapProduct> IAP_PRODUCTS_DEFAULT_VALUE_STORE = new List<DorveRo.Network.IapProduct>
    {
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.9", DorveRo.Network.IapProductProductTypes.CREDITS, 80000, 60000, 0, 0, DorveRo.Network.IapProductDecorationTypes.BEST_VALUE, 59.99M, "$59.99", 59.99M, 59.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.8", DorveRo.Network.IapProductProductTypes.CREDITS, 2000, 2000, 0, 0, DorveRo.Network.IapProductDecorationTypes.BEST_VALUE, 2.99M, "$2.99", 2.99M, 2.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.6", DorveRo.Network.IapProductProductTypes.CREDITS, 200000, 100000, 100, 0, DorveRo.Network.IapProductDecorationTypes.BEST_VALUE, 99.99M, "$99.99", 99.99M, 99.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.5", DorveRo.Network.IapProductProductTypes.CREDITS, 60000, 40000, 50, 0, DorveRo.Network.IapProductDecorationTypes.NONE, 39.99M, "$39.99", 39.99M, 39.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.4", DorveRo.Network.IapProductProductTypes.CREDITS, 25000, 20000, 25, 0, DorveRo.Network.IapProductDecorationTypes.MOST_POPULAR, 19.99M, "$19.99", 19.99M, 19.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.3", DorveRo.Network.IapProductProductTypes.CREDITS, 10000, 10000, 10, 0, DorveRo.Network.IapProductDecorationTypes.NONE, 9.96M, "$9.99", 9.99M, 9.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.2", DorveRo.Network.IapProductProductTypes.CREDITS, 5000, 5000, 0, 0, DorveRo.Network.IapProductDecorationTypes.NONE, 4.99M, "$4.99", 4.99M, 4.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.credit.1", DorveRo.Network.IapProductProductTypes.CREDITS, 2000, 2000, 0, 0, DorveRo.Network.IapProductDecorationTypes.NONE, 1.99M, "$1.99", 1.99M, 1.99M, false, null),
        new DorveRo.Network.IapProduct("com.dorvero.mykonami.starterpack.1", DorveRo.Network.IapProductProductTypes.STARTER_PACK, 0, 0, 0, 0, DorveRo.Network.IapProductDecorationTypes.NONE, 0.99M, "$0.99", 0.99M, 0.99M, false, null),
    };

    private List<DorveRo.Network.IapProduct> IAP_PRODUCTS_DEFAULT_VALUE { get {
            List<DorveRo.Network.IapProduct> newList = new List<DorveRo.Network.IapProduct>(IAP_PRODUCTS_DEFAULT_VALUE_STORE);

            // Appends offer ids numbered step * 100 + major, with steps 0 to 9 and majors 1 to 19
            // skipping 7. That is 18 per step and 180 in all, on top of the nine fixed products
            // for 189. For example, step 2 and major 5 give offer.205, while offer.7, offer.107
            // and so on never appear.
            for (int step = 0; step < 10; step++)
            {
                for (int major = 1; major < 20; major++)
                {
                    if (major == 7)
                    {
                        continue;
                    }

                    // Offers use the single-argument IapProduct constructor, so every field except
                    // the id comes from that constructor.
                    newList.Add(new DorveRo.Network.IapProduct(("com.dorvero.mykonami.offer." + (step * 100 + major)).ToString()));
                }
            }
            return newList;
        } }
    #endregion

    #region OtherConfigValues
    public override string CURRENCY_NAME { get { return "Chips"; } }
	public override string PAGE_DOT_INDICATOR_CHARACTER {get {return ".";} }
	public override float PAGE_DOT_INDICATOR_SPACING {get {return 49.0f;} }

	public override float TOOLTIP_WIDTH_ADJUSTMENT {get {return 40.0f;} }
	public override float TOOLTIP_HEIGHT_ADJUSTMENT {get {return 20.0f;} }

	//Active orange button background gradient
	public override Color COLOR_BUTTON_ACTIVE_GRADIENT_TOP {get {return new Color(255.0f/255.0f,130.0f/255.0f,0.0f/255.0f,1.0f);} }
	/// <summary>
	/// This and the color above divide 0–255 channel values by 255 to fit Unity's 0–1 Color range;
	/// for example, 130/255 is about 0.51, and alpha is fully opaque.
	/// </summary>
	public override Color COLOR_BUTTON_ACTIVE_GRADIENT_BOTTOM{get {return new Color(200.0f/255.0f,60.0f/255.0f,0.0f/255.0f,1.0f);} }

	//Inactive button background gradient
	public override Color COLOR_BUTTON_INACTIVE_GRADIENT_TOP {get {return Util.col(0, 86, 119); } }
	public override Color COLOR_BUTTON_INACTIVE_GRADIENT_BOTTOM{get {return Util.col(5, 168, 222); } }
	/// <summary>
	/// Built from BUNDLE_STRING, so the link follows any change to the bundle id; the cross-promo
	/// link below has its target id written out instead.
	/// </summary>
	public override string AppStoreURL { get { string urlString = "market://details?id=" + BUNDLE_STRING; return urlString; } }
    public override string CrossPromoAppStoreURL { get { string urlString = "market://details?id=com.dorvero.myvegas.blackjack"; return urlString; } }

    #endregion

    #region Cheats

    public override bool CheatsAllowed()
	{
		// True only when the network config reports neither production nor stage, so cheats follow
		// the chosen endpoint rather than the build type.
		return !ConfigManager.GetNetwork<SlotsNetworkConfig>().IsProd() && !ConfigManager.GetNetwork<SlotsNetworkConfig>().IsStage();
	}

	#endregion
}
