/*
 * Holds the player's account identity, level, currency balances and promo-group memberships, and
 * gates spending on those balances. Awake subscribes to level, loyalty, VIP and Facebook logout
 * events and resets progress, and Init later stores session, account, economy and promo data.
 * Balance changes go through UpdateBalances or SetBalances, which raise OnBalanceUpdate.
 * SpendCredits and SpendTokens check funds and share the willShowInsufficientFunds flag, so a new
 * low-funds prompt is not started while one is pending. Properties tagged IsHelpshiftMetaData are
 * gathered by reflection for support metadata, and promo lookups pick which low-funds dialog
 * appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DorveRo.Helpshift;
using DorveRo.Network.Models;
using DorveRo.Segmentation;
using DorveRo.Social;
using UnityEngine;


public abstract class PlayerProgressManagerBase : Manager 
{
	/// <summary>
	/// Tagged properties are picked up by ExtractHelpshiftMetaData, so adding or removing the
	/// attribute changes what it returns.
	/// </summary>
	[IsHelpshiftMetaData] public string accountId { get; protected set; }
	[IsHelpshiftMetaData] public string sessionId { get; protected set; }
	[IsHelpshiftMetaData] public string accountSupportCode { get; protected set; }
	[IsHelpshiftMetaData] public int economyVersion { get; protected set; }
	[IsHelpshiftMetaData] public int currentLevel { get; protected set; }
	/// <summary>
	/// startingLevel and startfbLevel are zeroed in Awake and otherwise set only by
	/// UpdateUserLevel.
	/// </summary>
	[IsHelpshiftMetaData] public int startingLevel { get; private set; }
	[IsHelpshiftMetaData] public int startfbLevel { get; private set; }
	abstract public Unlocks Unlocks { get; protected set; }
	public LevelInfo levelInfo { get; protected set; }
	[IsHelpshiftMetaData] public decimal creditsBalance { get; protected set; }
	[IsHelpshiftMetaData] public decimal experienceBalance { get; protected set; }
	[IsHelpshiftMetaData] public decimal loyaltyBalance { get; protected set; }
	public LoyaltyAccumulator loyaltyAccumulatorBalance { get; protected set; }
	[IsHelpshiftMetaData] public bool loyaltyIsAvailable { get; protected set; }
	[IsHelpshiftMetaData] public decimal tokenBalance { get; protected set; }
	[IsHelpshiftMetaData] public decimal VipValue { get; protected set; }
	public List<IPromo> promos { get; private set; }
	public bool ratingBonusCollected { get; set; }
	
	public bool firstSessionSpin { get; set; }
	
	protected static PlayerProgressManagerBase instance;
	
	/// <summary>
	/// Set while a low-funds prompt is pending and cleared by the prompt callback; while it is
	/// true, further failed spends skip the prompt.
	/// </summary>
	private bool willShowInsufficientFunds = false;
	
	public event System.Action OnBalanceUpdate;
	
	public static PlayerProgressManagerBase GetInstance()
	{
		return GetInstance<PlayerProgressManager, PlayerProgressManagerBase>(ref instance);
	}
	
	protected PlayerProgressManagerBase() : base()
	{
		
	}
	
	void Awake()
	{
		// Event subscriptions happen here, so level, loyalty and VIP updates reach this object
		// once it wakes.
		EventManager.LoyaltyAccumulator += OnLoyaltyAccumulator;
		EventManager.UpdatedUserLevel += UpdateUserLevel;
		DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogout += OnFacebookGameServerLogout;
		EventManager.UpdateVipValue += OnUpdateVipValue;
		
		startingLevel = 0;
		startfbLevel = 0;

		ResetGameProgress();
	}
	
	public abstract void SetLevelInfo(LevelInfo info);
	
	public virtual void Reset()
	{
		ResetGameProgress();
	}
	
	/// <summary>
	/// Promo helpers below read the list stored here, so Init must run before them;
	/// SetAccountSupportCode also writes the code to PlayerPrefs.
	/// </summary>
	public virtual void Init(string sessionId, string accountId, string accountSupportCode, int economyVersion, List<IPromo> promoGroups, bool rateBonusCollected) 
	{
		SetSessionId(sessionId);
		SetAccountId(accountId);
		SetAccountSupportCode(accountSupportCode);
		SetEconomyVersion(economyVersion);
		SetPromoGroups(promoGroups);
		ratingBonusCollected = rateBonusCollected;
		
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
		LeanplumManager.Instance.SetUserAttribute(LeanplumManager.UserAttribute.FacebookConnected, FacebookManager.Instance.IsLoggedIn);
		}
	}
	
	private void OnUpdateVipValue(decimal newValue)
	{
		VipValue = newValue;
	}

	/// <summary>
	/// This method inspects the object architecture looking at properties tagged with 
	/// IsHelpshiftMetaDataAttribute. When one is found, it's added as a KeyValue pair 
	/// to a List and returned as a method result
	/// </summary>
	/// <returns>A List of the KeyValue pairs on the object</returns>
	public List<KeyValuePair<string, object>> ExtractHelpshiftMetaData()
	{
		List<KeyValuePair<string, object>> metaData = new List<KeyValuePair<string, object>>();
		
		PlayerProgressManagerBase playerProgressManagerBase;
		playerProgressManagerBase = GetInstance();
		
		// Reads the public properties of the base type of the singleton's runtime type;
		// GetProperties includes inherited ones, so properties tagged here are found when that
		// base type derives from this class.
		PropertyInfo[] properties = playerProgressManagerBase.GetType().BaseType.GetProperties();
		string keyName = string.Empty;
		object keyValue = null;
		foreach (PropertyInfo property in properties)
		{
			foreach(var attr in property.GetCustomAttributes(false)) // "inherit=false" should NOT be changed - the custom attributes applied
																 // to the *instances* should never inherit
			{
				if (attr is IsHelpshiftMetaDataAttribute)
				{
					keyValue = property.GetValue(playerProgressManagerBase, null);
					keyName = property.Name;
	                    
					//Helpshift:
				    //According to the Helpshift documentation, the value must be an Object;
				    //As a result, adding certain primitive values (or even some objects) will cause problems.
				    //To be safe, all values are stored boxed as Objects.
					metaData.Add(new KeyValuePair<string, object>(keyName, keyValue));
				}
			}
		}

		return metaData;
	}

	public virtual void ResetAccount()
	{
		// ClearNonPersistentPrefs keeps only its ten tracked keys, so the stored support code and
		// the low-funds dialog counter are deleted too.
		PersistentPlayerPrefsManager.GetInstance().ClearNonPersistentPrefs();
		ResetGameProgress();
	}
	
	protected virtual void ResetGameProgress()
	{
		firstSessionSpin = false;
	}
	
	protected virtual void SetAccountId(string accountId)
	{
		this.accountId = accountId;
	}
	
	protected virtual void SetSessionId(string sessionId)
	{
		this.sessionId = sessionId;
	}
	
	protected virtual void SetAccountSupportCode(string accountSupportCode)
	{
		this.accountSupportCode = accountSupportCode;
		
		// GetAccountSupportCode reads this stored copy rather than the property, so the two can
		// differ: after ResetAccount wipes PlayerPrefs the getter returns an empty string while
		// the property keeps the old code.
		PlayerPrefs.SetString("ACCOUNT_SUPPORT_CODE", accountSupportCode);
	}
	
	public virtual string GetAccountSupportCode()
	{
		return PlayerPrefs.GetString("ACCOUNT_SUPPORT_CODE", string.Empty);
	}
	
	protected virtual void SetEconomyVersion(int version)
	{
		economyVersion = version;
	}
	
	public virtual int GetEconomyVersion()
	{
		return economyVersion;
	}
	
	/// <summary>
	/// Example: a first call with 5 sets startingLevel to 5, and a later call with 7 while logged
	/// in to Facebook sets startfbLevel to 7. A first call with 0 leaves startingLevel at 0, so the
	/// next call is still treated as the first.
	/// </summary>
	public virtual void UpdateUserLevel(int currentLevel)
	{
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
		LeanplumManager.Instance.SetUserAttribute(LeanplumManager.UserAttribute.Level, (long)currentLevel);
		}
		this.currentLevel = currentLevel;
		
		if (startingLevel == 0)
		{
			startingLevel = currentLevel;
		}
		else if (FacebookManager.Instance.IsLoggedIn)
		{
			startfbLevel = currentLevel;
		}	
	}
	
	public virtual void UpdatePlayerLevel(int level)
	{
		// Re-applies the current levelInfo through the subclass's SetLevelInfo and copies its
		// Level, then asks for a VIP display refresh.
		SetLevelInfo(levelInfo);
		currentLevel = levelInfo.Level;
		EventManager.OnUpdateVipDisplay();
	}

	public virtual void UpdateBalances(Balances balances)
	{
		SetBalances(balances.Credits, balances.Loyalty, balances.Experience, balances.Premium);
	}
	
	/// <summary>
	/// Each nonzero delta is added, and the result is clamped at zero with a warning; e.g. 100
	/// credits with a delta of -150 gives -50, logs, and ends at 0. OnBalanceUpdate fires even when
	/// every delta is zero.
	/// </summary>
	public virtual void UpdateBalances(decimal creditsDelta, decimal loyaltyDelta, decimal experienceDelta, decimal tokenDelta)
	{
		if (creditsDelta != 0)
		{
			creditsBalance += creditsDelta;
			if (creditsBalance < 0)
			{
				PSLog.LogWarning(this, "Attempt to update credits balance lower than zero!");
				creditsBalance = 0;
			}
		}

		if (loyaltyDelta != 0)
		{
			loyaltyBalance += loyaltyDelta;
			if (loyaltyBalance < 0)
			{
				PSLog.LogWarning(this, "Attempt to update loyalty balance lower than zero!");
				loyaltyBalance = 0;
			}
		}
		
		if (experienceDelta != 0)
		{
			experienceBalance += experienceDelta;
			if (experienceBalance < 0)
			{
				PSLog.LogWarning(this, "Attempt to update experience balance lower than zero!");
				experienceBalance = 0;
			}
		}
		
		if (tokenDelta != 0)
		{
			tokenBalance += tokenDelta;
			if (tokenBalance < 0)
			{
				PSLog.LogWarning(this, "Attempt to update token balance lower than zero!");
				tokenBalance = 0;
			}
		}
		
		if (OnBalanceUpdate != null)
		{
			OnBalanceUpdate();
		}
	}
	
	/// <summary>
	/// Negative arguments leave that balance unchanged, so -1 works as keep-current, while zero is
	/// accepted. OnBalanceUpdate fires regardless.
	/// </summary>
	public virtual void SetBalances(decimal credits, decimal loyalty, decimal experience, decimal tokens)
	{
		if (credits >= 0)
		{
			creditsBalance = credits;
		}
		
		if (loyalty >= 0)
		{
			loyaltyBalance = loyalty;
		}
		
		if (experience >= 0)
		{
			experienceBalance = experience;
		}
		
		if (tokens >= 0)
		{
			tokenBalance = tokens;
		}
		
		if (OnBalanceUpdate != null)
		{
			OnBalanceUpdate();
		}
	}
	
	/// <summary>
	/// Unlike SetBalances, these single setters do not raise OnBalanceUpdate; only the experience
	/// setter triggers a display update.
	/// </summary>
	public virtual void SetCreditsBalance(decimal credits)
	{
		if (credits >= 0)
		{
			creditsBalance = credits;
		}
	}
	
	public virtual void SetLoyaltyBalance(decimal loyalty)
	{
		if (loyalty >= 0)
		{
			loyaltyBalance = loyalty;
		}
	}
	
	public virtual void SetExperienceBalance(decimal experience)
	{
		if (experience >= 0)
		{
			experienceBalance = experience;
			EventManager.OnUpdateVipDisplay();
		}
	}
	
	public virtual void SetTokenBalance(decimal tokens)
	{
		if (tokens >= 0)
		{
			tokenBalance = tokens;
		}
	}

	protected virtual void OnLoyaltyAccumulator(LoyaltyAccumulator accumulator, bool loyaltyAvailable)
	{
		loyaltyAccumulatorBalance = accumulator;
		loyaltyIsAvailable = loyaltyAvailable;
	}

	public virtual bool HasEnoughCredits(decimal creditsNeeded)
	{
		// Equal amounts pass: needing 100 with a balance of 100 returns true.
		if (creditsNeeded > creditsBalance)
		{
			return false;
		}
		
		return true;
	}
	
	public virtual bool HasEnoughTokens(decimal tokensNeeded)
	{
		if (tokensNeeded > tokenBalance)
		{
			return false;
		}
		
		return true;
	}
	
	protected virtual void ShowLowFundsDialog(bool canReduceBet = false, System.Action onReduceBet = null)
	{
		
		int maxSLMLowFundsDialogShowCount = 0;
        // A missing promo or a value that doesn't parse leaves the limit at 0, which disables the
        // SLM branch below.
        int.TryParse(GetPromoGroupValue("ShowSLMMaxLimitGroupTest", "0"), out maxSLMLowFundsDialogShowCount);
		
		// Special behavior for MLMABTest in conjunction with LowFundsCTATest (don't override LowFundsCTATest)
		if((IsInPromoGroupOfSubstringPromoID("MLMABTest", "LowFundMLM") || IsInPromoGroupOfSubstringPromoID("MLMABTest", "LowFundHybrid"))
			&& (tokenBalance>5 && tokenBalance<100))
		{
			
			if(IsInPromoGroupOfSubstringPromoID("MLMABTest", "LowFundMLM"))
			{
				DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/InsufficientFundsMLMDialog");
			}
			else if(IsInPromoGroupOfSubstringPromoID("MLMABTest", "LowFundHybrid"))
			{
				DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/InsufficientHybridMLMDialog");
			}
			else
			{
				PSLog.LogWarning("MLMABTest: No Valid Group Found");
			}
		}
		else if(PlayerPrefs.GetInt("LowfundMLMDialogShown", 0) < maxSLMLowFundsDialogShowCount && tokenBalance >= 5 && IsInPromoGroup("LowFundsSLMBlockerTest", "ShowSLMLowFunds"))
		{
			// The count is incremented and saved before the dialog is requested, so each attempt
			// uses up one of the allowed showings.
			PlayerPrefs.SetInt("LowfundMLMDialogShown", PlayerPrefs.GetInt("LowfundMLMDialogShown", 0) + 1);
			PlayerPrefs.Save();
			DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/InsufficientFundsMLMDialog");
		}
		else if(IsInPromoGroupOfSubstringPromoID("LowFundsPricingTest2", "New"))
		{
			DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/LowFundsDialog");
		}
		else
		{
			// Only this default dialog receives canReduceBet and onReduceBet, through the callback
			// run on the created dialog object.
			DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), "prefabs/Dialogs/InsufficientFundsDialog", (d) => { d.GetComponent<InsufficientFundsDialog>().SetHighRoller(canReduceBet, onReduceBet); });
		}
	}
	
	protected virtual void ShowTokenLowFundsDialog(bool canReduceBet = false, System.Action onReduceBet = null)
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForStore("main"), "prefabs/Dialogs/MLMEducationDialog");
	}
	
	/// <summary>
	/// With useCallback true, nothing is deducted on success, so the caller must deduct. On failure
	/// the caller receives showMethod through dialogDisplayCallback and must invoke it, true to
	/// show the dialog or false to skip it, because only that call clears
	/// willShowInsufficientFunds; until then later failures show no prompt.
	/// </summary>
	public virtual bool SpendCredits(ref System.Action<bool> dialogDisplayCallback, decimal creditsNeeded, bool canReduceBet = false, System.Action onReduceBet = null, bool useCallback = false, bool rollupDisplay = true, bool playRollUpSound = true, bool showInsufficientFunds = true)
	{
		if (HasEnoughCredits(creditsNeeded))
		{
			if (!useCallback)
			{
			SetCreditsBalance(creditsBalance - creditsNeeded);
			EventManager.OnUpdateChipDisplay(rollupDisplay, playRollUpSound);
			}
			
			return true;
		}
		else if (!willShowInsufficientFunds && showInsufficientFunds)
		{
			willShowInsufficientFunds = true;
			
			System.Action<bool> showMethod = (show) => 
			{
				if (show)
				{
					ShowLowFundsDialog(canReduceBet, onReduceBet);
				}
				
				willShowInsufficientFunds = false;
			};
			
			if (useCallback)
			{
				dialogDisplayCallback = showMethod;
			}
			else
			{
				showMethod(true);
			}
		}
		
		return false;
	}
	
	public virtual bool SpendTokens(decimal tokensNeeded, bool rollupDisplay = true, bool playRollUpSound = true, bool showInsufficientFunds = true)
	{
		if (HasEnoughTokens(tokensNeeded))
		{
			SetTokenBalance(tokenBalance - tokensNeeded);
			EventManager.OnUpdateTokenDisplay(rollupDisplay, playRollUpSound);
			
			return true;
		}
		else if (!willShowInsufficientFunds && showInsufficientFunds)
		{
			// The callback here only clears the flag again, so the failure path leaves
			// willShowInsufficientFunds false and shows no dialog.
			willShowInsufficientFunds = true;
			
			System.Action<bool> showMethod = (show) => 
			{				
				willShowInsufficientFunds = false;
			};
			
			showMethod(true);
		}
		
		return false;
	}
		
	protected virtual void SetPromoGroups(List<IPromo> groups)
	{
		promos = groups;
	}
	
	public virtual List<IPromo> GetPromoGroups()
	{
		// Never returns null, so callers can enumerate the result before Init has run.
		return (promos == null) ? new List<IPromo>() : promos;
	}
	
	//Utility function that determines whether the player is a member of a certain 'promoGroup' for a certain 'promoID'
	public virtual bool IsInPromoGroup(string promoID, string promoGroup)
	{
		// Id matches ignoring case, but the group must match exactly. promos must be non-null,
		// since Any throws on a null source.
		return promos.Any(x => promoID.Equals(x.Id, StringComparison.OrdinalIgnoreCase) && x.Group == promoGroup);		
	}
	
	public virtual bool IsInPromoGroupOfSubstringPromoID(string promoID, string promoGroup)
	{
		// Substring match on the lower-cased Id: MLMABTest matches any promo whose Id contains it,
		// such as mlmabtest_v2.
		return promos.Any(x => x.Id.ToLower().Contains(promoID.ToLower()) && x.Group == promoGroup);		
	}
	
	public virtual string GetPromoGroupValue(string promoID, string defaultValue)
	{
		// Single throws if more than one promo has this Id, so Ids must be unique here; the group
		// name itself is returned as the value.
		var result = promos.Where(x => promoID.Equals(x.Id, StringComparison.OrdinalIgnoreCase));
		
		if (result.Count() > 0)
		{
			return result.Single().Group;
		}
		
		return defaultValue;
	}

	protected virtual string TranslateGameNameToServerName(string gameName)
	{
		return gameName.ToLower();
	}
	
	protected virtual void OnFacebookGameServerLogout()
	{
	}
}
