/*
 * Describes promotional cards and where they go in a menu's card list. MenuAdvertisingCardConfig
 * holds one card's prefab, text, tracking and click action, and Create works out the click action
 * and the snipe flag from the arguments. MenuCardAdvertising keeps lists of these cards per menu
 * type, split into cards placed before and after the menu's own entries.
 * CreateCardConfigDictionaryWithMenuAdvertisingCardConfig combines both lists with the menu
 * entries into one index-keyed dictionary of CardConfig.
 */
using System.Collections.Generic;
using DorveRo.Analytics;
using UnityEngine;

public class MenuAdvertisingCardConfig {
	public static Color MENU_GRAY = new Color(0.388235294f, 0.388235294f, 0.388235294f);
	public static Color MENU_BLUE = new Color(0f, 0.603921569f, 0.890196078f);

	public enum ButtonType {
		NONE,
		LAUNCH_BROWSER,
		LAUNCH_DIALOG
	} // ButtonType

	public string assetBundle;
	public string cardPrefabBundle;
	public string cardPrefab;
	public TrackingCommon trackEvent;
	public string st2Value;
	public string mainText;
	/// <summary>
	/// Both text colours stay MENU_GRAY unless Create is given a value for them.
	/// </summary>
	public Color mainTextColor = MENU_GRAY;
	public string secondaryText;
	public Color secondaryTextColor = MENU_GRAY;
	public bool useSnipe;
	public string snipeMessage;
	public ButtonType buttonAction;
	public string dialogBundle;
	public string dialogPrefab;
	public string browserURL;

	public MenuAdvertisingCardConfig() {}

	public MenuAdvertisingCardConfig(
			string assetBundle, 
			string cardPrefabBundle, 
			string cardPrefab, 
			TrackingCommon eventName, 
			string st2Value, 
			string mainText = null, 
			Color? mainTextColor = null,
			string secondaryText = null, 
			Color? secondaryTextColor = null,
			string snipeMessage = null, 
			string dialogBundle = null, 
			string dialogPrefab = null, 
			string browserURL = null
			) {
		// All values go through Create, so the optional arguments default the same way whether the
		// card is built here or set up again later.
		Create(assetBundle, cardPrefabBundle, cardPrefab, eventName, st2Value, mainText,mainTextColor, secondaryText, secondaryTextColor, snipeMessage, dialogBundle, dialogPrefab, browserURL);
	}

	public void Create(
			string assetBundle, 
			string cardPrefabBundle, 
			string cardPrefab, 
			TrackingCommon eventName, 
			string st2Value, 
			string mainText,
			Color? mainTextColor,
			string secondaryText,
			Color? secondaryTextColor,
			string snipeMessage,
			string dialogBundle, 
			string dialogPrefab, 
			string browserURL) {

		this.assetBundle = assetBundle;
		this.cardPrefabBundle = cardPrefabBundle;
		this.cardPrefab = cardPrefab;
		this.trackEvent = eventName;
		this.st2Value = st2Value;
		this.mainText = mainText;

		if(mainTextColor.HasValue)
		{
			this.mainTextColor = mainTextColor.Value;
		}

		this.secondaryText = secondaryText;

		if(secondaryTextColor.HasValue)
		{
			this.secondaryTextColor = secondaryTextColor.Value;
		}

		// Any non-null snipe message turns the snipe on, even an empty string.
		useSnipe = (snipeMessage != null);
		this.snipeMessage = snipeMessage;

		this.dialogBundle = dialogBundle;
		this.dialogPrefab = dialogPrefab;
		this.browserURL = browserURL;

		// A dialog needs both its bundle and its prefab, and it wins over a browser URL; with
		// neither, the button does nothing.
		if (dialogBundle != null && dialogPrefab != null) {
			buttonAction = ButtonType.LAUNCH_DIALOG;
		} else if (!string.IsNullOrEmpty(browserURL)) {
			buttonAction = ButtonType.LAUNCH_BROWSER;
		} else {
			buttonAction = ButtonType.NONE;
		}
	}
}

public class MenuCardAdvertising {
	public enum MenuType {
		MAIN,
		GAMES,
		REWARDS_PARTNERS,
		REWARDS_FEATURED,
		REWARDS_CATEGORIES,
		REWARDS_PRICE,
		REWARDS_DETAIL,
		WALLET
	} // MenuType

	public enum InjectionPoint {
		FIRST,
		LAST
	}

	/// <summary>
	/// Loaded from config each time a MenuCardAdvertising is constructed.
	/// </summary>
	public static Dictionary<MenuType,List<MenuAdvertisingCardConfig>> defaultPreMenuAdvertisingCardConfig = null;
	public static Dictionary<MenuType,List<MenuAdvertisingCardConfig>> defaultPostMenuAdvertisingCardConfig = null;

	protected Dictionary<MenuType,List<MenuAdvertisingCardConfig>> preMenuAdvertisingCardConfig = new Dictionary<MenuType, List<MenuAdvertisingCardConfig>>();
	protected Dictionary<MenuType, List<MenuAdvertisingCardConfig>> postMenuAdvertisingCardConfig = new Dictionary<MenuType, List<MenuAdvertisingCardConfig>>();

	public MenuCardAdvertising() {
		defaultPreMenuAdvertisingCardConfig = ConfigManager.Config.GetMenuCardConfig(true);
		defaultPostMenuAdvertisingCardConfig = ConfigManager.Config.GetMenuCardConfig(false);

		// These fields and the static fields now refer to the same dictionaries, so
		// AddMenuCardAdvertising changes what the statics hold as well.
		preMenuAdvertisingCardConfig = defaultPreMenuAdvertisingCardConfig;
		postMenuAdvertisingCardConfig = defaultPostMenuAdvertisingCardConfig;
	}

	/// <summary>
	/// Creates the menu type's list on first use; the method always returns true.
	/// </summary>
	public bool AddMenuCardAdvertising(MenuAdvertisingCardConfig config, MenuType menuType, InjectionPoint location) {
		Dictionary<MenuType, List<MenuAdvertisingCardConfig>> currAdvertising;
		if (location == InjectionPoint.FIRST) {
			currAdvertising = preMenuAdvertisingCardConfig;
		} else {
			currAdvertising = postMenuAdvertisingCardConfig;
		}

		if (currAdvertising.ContainsKey(menuType)) {
			currAdvertising[menuType].Add(config);
		} else {
			List<MenuAdvertisingCardConfig> listConfig = new List<MenuAdvertisingCardConfig>();
			listConfig.Add(config);
			currAdvertising.Add(menuType, listConfig);
		}

		return true;
	}

	/// <summary>
	/// Sums the before and after lists and counts a missing menu type as zero.
	/// </summary>
	public int GetNumberMenuCardAdEntries(MenuType menuType) {
		int numberAddedToServer = 0;
		if (preMenuAdvertisingCardConfig.ContainsKey(menuType)) {
			numberAddedToServer += preMenuAdvertisingCardConfig[menuType].Count;
		}
		if (postMenuAdvertisingCardConfig.ContainsKey(menuType)) {
			numberAddedToServer += postMenuAdvertisingCardConfig[menuType].Count;
		}
		return numberAddedToServer;
	}

	/// <summary>
	/// Keys run from 0 with no gaps: before-cards, then menu entries, then after-cards. For
	/// example, 2 before-cards, 5 entries and 1 after-card give keys 0–1, 2–6 and 7.
	/// </summary>
	public Dictionary<int, CardConfig> CreateCardConfigDictionaryWithMenuAdvertisingCardConfig<T>(IList<T> menuEntries, MenuType menuType) {
		Dictionary<int, CardConfig> cardConfigs = new Dictionary<int, CardConfig>();
		List<MenuAdvertisingCardConfig> preMenuAdvertisingConfigs = GetMenuAdvertisingCardConfigByMenuType(menuType, InjectionPoint.FIRST);
		for (int i = 0; i < preMenuAdvertisingConfigs.Count; i++) {
			// Ad cards get their own prefab, the config as ButtonTag and true as the last
			// argument; menu entries get null prefab fields and false.
			cardConfigs.Add(i, new CardConfig(preMenuAdvertisingConfigs[i].cardPrefabBundle, preMenuAdvertisingConfigs[i].cardPrefab, null, preMenuAdvertisingConfigs[i], true));
		}

		int currPostion = cardConfigs.Count;
		for (int i = currPostion; i < menuEntries.Count + currPostion; i++) {
			cardConfigs.Add(i, new CardConfig(null, null, null, menuEntries[i - currPostion], false));
		}

		List<MenuAdvertisingCardConfig> postMenuAdvertisingConfigs = GetMenuAdvertisingCardConfigByMenuType(menuType, InjectionPoint.LAST);
		currPostion = cardConfigs.Count;
		for (int i = currPostion; i < postMenuAdvertisingConfigs.Count + currPostion; i++) {
			cardConfigs.Add(i, new CardConfig(postMenuAdvertisingConfigs[i - currPostion].cardPrefabBundle, postMenuAdvertisingConfigs[i - currPostion].cardPrefab, null, postMenuAdvertisingConfigs[i - currPostion], true));
		}

		return cardConfigs;
	}

	/// <summary>
	/// Reads the dictionary directly, so a menu type with no list for that position throws
	/// KeyNotFoundException; the default case is reached only for undefined enum values.
	/// </summary>
	public List<MenuAdvertisingCardConfig> GetMenuAdvertisingCardConfigByMenuType(MenuType menuType, InjectionPoint firstOrLast) {
		switch (firstOrLast) {
			case InjectionPoint.FIRST:
				return preMenuAdvertisingCardConfig[menuType];
			case InjectionPoint.LAST:
				return postMenuAdvertisingCardConfig[menuType];
			default:
				return new List<MenuAdvertisingCardConfig>();
		} // switch
	} // GetMenuAdvertisingCardConfigByMenuType
} // MenuCardAdvertising
