/*
 * Loads reward catalogue data from the server, caches it and serves it to the UI. FetchRewardsData
 * starts a chain: property data is fetched first, and its success callback requests the available
 * rewards and, if Facebook is logged in, partner purchase restrictions. The rewards callback
 * indexes every reward by property, category and price bracket and sorts each list.
 * CheckForRewardsViewDataReady runs after both the rewards and the restrictions callbacks, and it
 * raises RewardsViewDataReady once properties, rewards and any needed restrictions are all
 * present. The purchased-rewards wallet is fetched on demand, and the player's purchase name and
 * email are kept in PlayerPrefs and mirrored in fields.
 */
using System;
using System.Collections.Generic;
using DorveRo.MyVegas.Rewards;
using DorveRo.Network;
using UnityEngine;

public class RewardsManager : Manager
{
    /// <summary>
    /// The bracket bounds come from GetLowPriceOfRange, which is inclusive, and
    /// GetUpperPriceOfRange, which GetPriceBracketForValue treats as exclusive.
    /// </summary>
    public enum RewardPriceBracketEnum
    {
        Range0To10k = 0,
        Range10kTo20k = 1,
        Range20kTo50k = 2,
        Range50kPlus = 3,
    };

    /// <summary>
    /// Both events start with an empty delegate, so they can be raised without a null check even
    /// when nothing has subscribed.
    /// </summary>
    public event RewardsViewDataReadyHandler RewardsViewDataReady = delegate { };
    public delegate void RewardsViewDataReadyHandler();

    public event PurchasedRewardsDataReadyHandler PurchasedRewardsDataReady = delegate { };
    public delegate void PurchasedRewardsDataReadyHandler();

    private List<IRewardPropertyData> m_rewardProperties = new List<IRewardPropertyData>();
    private List<IAvailableReward> m_rewards = new List<IAvailableReward>();
    /// <summary>
    /// Maps PropertyId to that property's rewards. A list is created only when its first reward is
    /// added, so every stored list holds at least one entry.
    /// </summary>
    private Dictionary<int, List<IAvailableReward>> m_rewardsByProperty = new Dictionary<int, List<IAvailableReward>>();
    private List<RewardCategoryData> m_rewardCategories = new List<RewardCategoryData>();
    /// <summary>
    /// Keyed by CategoryId. m_rewardCategories holds the matching RewardCategoryData, one for each
    /// key.
    /// </summary>
    private Dictionary<RewardCategoryData.RewardCategory, List<IAvailableReward>> m_rewardsByCategory = new Dictionary<RewardCategoryData.RewardCategory, List<IAvailableReward>>();
    private List<IAvailableReward> m_featuredRewards = new List<IAvailableReward>();

    // Price-bracketed lists are also price sorted (the same as regular full reward lists)
    private Dictionary<RewardPriceBracketEnum, List<IAvailableReward>> m_priceBracketedRewardLists = new Dictionary<RewardsManager.RewardPriceBracketEnum, List<IAvailableReward>>();

    // Restrictions are fetched from the server with facebook login is present
    // The server checks the user's FB identity and cross-references it with IDs assigned by the partner
    // Then it builds a list of rewards that are "restricted" (partner controlled access) for the user
    private bool m_restrictionsLoaded = false;
    /// <summary>
    /// Keyed by PartnerName and filled only by the restrictions callback.
    /// </summary>
    private Dictionary<string, RewardRestrictionBase> m_rewardPartnerPurchaseRestrictions = new Dictionary<string, RewardRestrictionBase>();

    /// <summary>
    /// These fields hold the purchase contact details loaded in Start. Each is an empty string when
    /// nothing is saved and null after ClearUserRewardPurchaseInfoFromPlayerPrefs.
    /// </summary>
    private string m_firstNamePlayerPref = null;
    private string m_lastNamePlayerPref = null;
    private string m_emailPlayerPref = null;

    public string FirstNamePlayerPref { get { return m_firstNamePlayerPref; } }
    public string LastNamePlayerPref { get { return m_lastNamePlayerPref; } }
    public string EmailPlayerPref { get { return m_emailPlayerPref; } }

    private Wallet m_wallet = null;

    private Vector2? currentLocation = null;

    private bool FacebookLoggedIn = false;

    /// <summary>
    /// Creates an empty wallet on first access if no purchased-rewards fetch has finished yet, so
    /// this property never returns null.
    /// </summary>
    public Wallet Wallet { get { if (m_wallet == null) m_wallet = WalletFactory.create(new List<IPurchasedReward>()); return m_wallet; } }

    private static RewardsManager instance;

    /// <summary>
    /// Price range data
    /// </summary>
    public static int GetLowPriceOfRange(RewardPriceBracketEnum range)
    {
        switch (range)
        {
            case RewardPriceBracketEnum.Range0To10k: { return 0; } // the lowest of the low
            case RewardPriceBracketEnum.Range10kTo20k: { return 10000; }
            case RewardPriceBracketEnum.Range20kTo50k: { return 20000; }
            case RewardPriceBracketEnum.Range50kPlus: { return 50000; }
            default:
            {
                PSLog.LogError("RewardsManager::LowPriceOfRange() - This part of range not defined!");
                return 0;
            }
        }
    }

    public static int GetUpperPriceOfRange(RewardPriceBracketEnum range)
    {
        switch (range)
        {
            case RewardPriceBracketEnum.Range0To10k: { return 10000; }
            case RewardPriceBracketEnum.Range10kTo20k: { return 20000; }
            case RewardPriceBracketEnum.Range20kTo50k: { return 50000; }
            case RewardPriceBracketEnum.Range50kPlus: { return int.MaxValue; } // the highest of the high
            default:
            {
                PSLog.LogError("RewardsManager::UpperPriceOfRange() - This part of range not defined!");
                return 0;
            }
        }
    }

    /// <summary>
    /// Checks the brackets in order, each with an inclusive low bound and an exclusive high bound.
    /// So 9999 gives Range0To10k, 10000 gives Range10kTo20k and 50000 gives Range50kPlus. A
    /// negative cost matches no bracket, and neither does int.MaxValue, because the top bound
    /// excludes it. Such a cost is logged and falls back to Range50kPlus.
    /// </summary>
    public static RewardPriceBracketEnum GetPriceBracketForValue(int cost)
    {
        if (cost >= GetLowPriceOfRange(RewardPriceBracketEnum.Range0To10k) && cost < GetUpperPriceOfRange(RewardPriceBracketEnum.Range0To10k))
            return RewardPriceBracketEnum.Range0To10k;
        if (cost >= GetLowPriceOfRange(RewardPriceBracketEnum.Range10kTo20k) && cost < GetUpperPriceOfRange(RewardPriceBracketEnum.Range10kTo20k))
            return RewardPriceBracketEnum.Range10kTo20k;
        if (cost >= GetLowPriceOfRange(RewardPriceBracketEnum.Range20kTo50k) && cost < GetUpperPriceOfRange(RewardPriceBracketEnum.Range20kTo50k))
            return RewardPriceBracketEnum.Range20kTo50k;
        if (cost >= GetLowPriceOfRange(RewardPriceBracketEnum.Range50kPlus) && cost < GetUpperPriceOfRange(RewardPriceBracketEnum.Range50kPlus))
            return RewardPriceBracketEnum.Range50kPlus;
        PSLog.LogError("RewardsManager::GetPriceBracketForValue() - cost " + cost + " is in some invalid range!");
        return RewardPriceBracketEnum.Range50kPlus;
    }

    /// <summary>
    /// Returns sprite names, which differ from the display text of GetPriceBracketString. An
    /// unknown bracket logs a warning and falls back to the "50k" sprite.
    /// </summary>
    public static string GetPriceRangeBracketSpriteName(RewardPriceBracketEnum priceBracket)
    {
        switch (priceBracket)
        {
            case RewardPriceBracketEnum.Range0To10k: { return "0-10k"; }
            case RewardPriceBracketEnum.Range10kTo20k: { return "10-20k"; }
            case RewardPriceBracketEnum.Range20kTo50k: { return "20-50k"; }
            case RewardPriceBracketEnum.Range50kPlus: { return "50k"; }
            default:
                {
                    PSLog.LogWarning("RewardsManager::GetPriceBracketString() - No sprite exists for this price bracket!");
                    return "50k";
                }
        }
    }

    /// <summary>
    /// An unknown bracket logs an error and returns an empty string.
    /// </summary>
    public static string GetPriceBracketString(RewardPriceBracketEnum priceBracket)
    {
        switch (priceBracket)
        {
            case RewardPriceBracketEnum.Range0To10k: { return "0-10K"; }
            case RewardPriceBracketEnum.Range10kTo20k: { return "10K-20K"; }
            case RewardPriceBracketEnum.Range20kTo50k: { return "20K-50K"; }
            case RewardPriceBracketEnum.Range50kPlus: { return "50K+"; }
            default:
                {
                    PSLog.LogError("RewardsManager::GetPriceBracketString() - No string defined for this price bracket!");
                    return string.Empty;
                }
        }
    }

    public static RewardsManager GetInstance()
    {
        return GetInstance<RewardsManager>(ref instance);
    }

    /// <summary>
    /// Reads the saved contact details before any caller can query them, then subscribes to the
    /// network failure events. OnDestroy removes the same two handlers.
    /// </summary>
    private void Start()
    {
        GetUserRewardPurchaseInfoFromPlayerPrefs();

        NetworkManager.Instance.OnFatalFailure += NetworkFailureHandler;
        NetworkManager.Instance.OnMultipleDeviceActivity += NetworkFailureHandler;
    }

    private void OnDestroy()
    {
        NetworkManager.Instance.OnFatalFailure -= NetworkFailureHandler;
        NetworkManager.Instance.OnMultipleDeviceActivity -= NetworkFailureHandler;
    }

    private void NetworkFailureHandler()
    {
    }

    protected void RequestRewardsPropertyDataFromServer()
    {
        // Clearing the list first means CheckForRewardsViewDataReady sees no properties, and so
        // cannot fire, until this request's callback has run.
        m_rewardProperties.Clear();

        // If this call fails, only an error is logged: neither the rewards request nor the
        // restrictions request is made.
        DotNetMobileServer.GetInstance().Rewards_GetPropertyData(currentLocation,
            (rewards) => {
                foreach (IRewardPropertyData data in rewards)
                {
                    // A property with a null or empty property or logo image URL is logged and
                    // dropped, so it never appears in GetPropertyList or GetProperty.
                    if ((data.PropertyImageUrl == null)
                        || (data.LogoImageUrl == null)
                        || (data.PropertyImageUrl == string.Empty)
                        || (data.LogoImageUrl == string.Empty))
                    {
                        // we should remove these kinds of properties 
                        PSLog.LogWarning("RewardProperty Data received from the server has bad links for property:" + data.Id, false, false);
                    }
                    else
                    {
                        m_rewardProperties.Add(data);
                    }
                }

                // Rewards are requested only after properties have arrived. This request resets
                // m_restrictionsLoaded, which is why the restrictions request is started after it.
                RequestRewardsViewDataFromServer(currentLocation);

                if (FacebookLoggedIn)
                    RequestRewardPartnerRestrictions();
            },
            () => {
                PSLog.LogError("Reward Property fetch from server failed.");
            }
        );
    }

    /// <summary>
    /// Empties every derived index and marks restrictions as not loaded before the async request.
    /// This keeps data from an earlier fetch from satisfying the readiness check.
    /// </summary>
    protected void RequestRewardsViewDataFromServer(Vector2? currentLocation)
    {
        m_rewards.Clear();
        m_featuredRewards.Clear();
        m_rewardsByProperty.Clear();
        m_rewardsByCategory.Clear();
        m_rewardCategories.Clear();
        m_priceBracketedRewardLists.Clear();
        m_restrictionsLoaded = false;

        DotNetMobileServer.GetInstance().Rewards_GetAvailable(currentLocation,
            OnRewardsListFetchSuccess,
            OnRewardsListFetchFailure
        );
    }

    /// <summary>
    /// Builds every index in one pass: all rewards go into m_rewards, featured ones also into
    /// m_featuredRewards, and each reward into its property, category and price-bracket list. All
    /// the lists are sorted afterwards rather than on insert.
    /// </summary>
    private void OnRewardsListFetchSuccess(IList<IAvailableReward> fullRewardList)
    {
        RewardCategoryData newCategoryData = null;
        foreach (IAvailableReward reward in fullRewardList)
        {
            m_rewards.Add(reward);
            if (reward.Featured == true)
            {
                m_featuredRewards.Add(reward);
            }

            if (!m_rewardsByProperty.ContainsKey(reward.PropertyId))
            {
                m_rewardsByProperty.Add(reward.PropertyId, new List<IAvailableReward>());
            }
            m_rewardsByProperty[reward.PropertyId].Add(reward);

            // sort by category (reward's TypeId)
            newCategoryData = new RewardCategoryData(reward.TypeId);
            // Only the first RewardCategoryData built for a given CategoryId is kept, so the
            // category list has one entry per distinct id.
            if (!m_rewardsByCategory.ContainsKey(newCategoryData.CategoryId))
            {
                m_rewardsByCategory.Add(newCategoryData.CategoryId, new List<IAvailableReward>());
                m_rewardCategories.Add(newCategoryData);
            }
            m_rewardsByCategory[newCategoryData.CategoryId].Add(reward);

            // sort by price bracket (reward's Value)
            RewardPriceBracketEnum priceBracket = GetPriceBracketForValue((int)reward.Value);
            // Value is cast to int before bracketing. For example, a reward worth 25000 goes into
            // the Range20kTo50k list, and that bracket's key exists only if at least one reward
            // falls in it.
            if (!m_priceBracketedRewardLists.ContainsKey(priceBracket))
            {
                m_priceBracketedRewardLists.Add(priceBracket, new List<IAvailableReward>());
            }
            m_priceBracketedRewardLists[priceBracket].Add(reward);
        }

        // sort the full rewards lists

        m_rewards.Sort(SortRewardsByPrice);
        m_featuredRewards.Sort(SortRewardsByPrice);

        foreach (List<IAvailableReward> rewardList in m_rewardsByProperty.Values)
        {
            rewardList.Sort(SortRewardsByPrice);
        }

        foreach (List<IAvailableReward> rewardList in m_rewardsByCategory.Values)
        {
            rewardList.Sort(SortRewardsByPrice);
        }

        // sort the category - separate from above since it's ordered by categoryID which already has been sorted properly
        m_rewardCategories.Sort(SortRewardCategoryByDefinedOrder);

        // sort the price bracket reward lists

        foreach (List<IAvailableReward> rewardList in m_priceBracketedRewardLists.Values)
        {
            rewardList.Sort(SortRewardsByPrice);
        }

        // If Facebook is logged in and restrictions have not arrived yet, this check does nothing,
        // and the restrictions callback raises the event later.
        CheckForRewardsViewDataReady();
    }

    private void OnRewardsListFetchFailure()
    {
        PSLog.LogError("Rewards List failed to retrieve from server.");
    }

    protected void RequestRewardPartnerRestrictions()
    {
        // The map is emptied before the request, so GetPurchaseRestrictionsForPartner returns null
        // for every partner until the response arrives.
        m_rewardPartnerPurchaseRestrictions.Clear();

        DotNetMobileServer.GetInstance().Rewards_GetRewardPartnerRestrictions(
            OnPartnerRewardRestrictionsFetchSuccess,
            OnPartnerRewardRestrictionsFetchFailure
        );
    }

    private void OnPartnerRewardRestrictionsFetchSuccess(IList<RewardRestrictionBase> partnerRewardRestrictions)
    {
        // Dictionary.Add throws if two restrictions share a PartnerName, so each partner must
        // appear only once in the response.
        m_restrictionsLoaded = true;

        // Populate the map from partner name to the restrictions for that user
        foreach (RewardRestrictionBase rr in partnerRewardRestrictions)
            m_rewardPartnerPurchaseRestrictions.Add(rr.PartnerName, rr);

        CheckForRewardsViewDataReady(); // we call this so we don't have to keep track of any orders/dependencies across all the async requests
    }

    /// <summary>
    /// m_restrictionsLoaded stays false, so while Facebook is logged in RewardsViewDataReady is not
    /// raised for this fetch.
    /// </summary>
    private void OnPartnerRewardRestrictionsFetchFailure()
    {
        m_restrictionsLoaded = false;

        PSLog.LogError("Rewards List failed to retrieve from server.");
    }

    /// <summary>
    /// Called from both async success paths, and whichever finishes last finds every condition met.
    /// When Facebook is not logged in, the restriction condition always passes. An empty property
    /// or reward response means the event is never raised.
    /// </summary>
    private void CheckForRewardsViewDataReady()
    {
        bool isFacebookDataGood = !FacebookLoggedIn || (FacebookLoggedIn && m_restrictionsLoaded);
        bool isPropertiesReturned = (m_rewardProperties.Count > 0);
        bool isRewardsReturned = (m_rewards.Count > 0) && (m_rewardsByProperty.Count > 0);

        if (isFacebookDataGood &&
            isPropertiesReturned &&
            isRewardsReturned)
        {
            RewardsViewDataReady();
        }
    }

    /// <summary>
    /// Sorting Utilities
    /// </summary>
    private static int SortRewardsByPrice(IAvailableReward lhs, IAvailableReward rhs)
    {
        // The order is: nulls first, then JalteRia rewards before others, then featured before
        // non-featured, then ascending Value, then Name. For example, a non-featured JalteRia
        // reward at 30000 comes before a featured non-JalteRia reward at 500.
        if (lhs == null)
        {
            if (rhs == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (rhs == null)
        {
            return 1;
        }

        // show the JalteRia rewards first
        if (lhs.IsJalteRiaReward() && !rhs.IsJalteRiaReward())
        {
            return -1;
        }
        if (!lhs.IsJalteRiaReward() && rhs.IsJalteRiaReward())
        {
            return 1;
        }

        // show the featured rewards second

        if (lhs.Featured && !rhs.Featured)
        {
            return -1;
        }
        if (!lhs.Featured && rhs.Featured)
        {
            return 1;
        }

        // Rewards with equal value are ordered by name, which keeps lists with many same-priced
        // rewards in a fixed order.
        int result = lhs.Value.CompareTo(rhs.Value);
        if (result == 0)
        {
            return lhs.Name.CompareTo(rhs.Name);
        }
        else
        {
            return result;
        }
    }

    /// <summary>
    /// Uses RewardCategoryData's own CompareTo and falls back to CategoryName only when that
    /// comparison reports the two as equal.
    /// </summary>
    private static int SortRewardCategoryByDefinedOrder(RewardCategoryData lhs, RewardCategoryData rhs)
    {
        if (lhs == null)
        {
            if (rhs == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (rhs == null)
        {
            return 1;
        }

        int result = lhs.CompareTo(rhs);
        if (result != 0)
        {
            return result;
        }

        return lhs.CategoryName.CompareTo(rhs.CategoryName);
    }

    /// <summary>
    /// Orders categories alphabetically by CategoryName but forces "Other" to the end, with nulls
    /// first.
    /// </summary>
    private static int SortRewardCategoryDataByName(RewardCategoryData lhs, RewardCategoryData rhs)
    {
        if (lhs == null)
        {
            if (rhs == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if (rhs == null)
        {
            return 1;
        }

        // show the "Other" defined category at the end
        if (lhs.CategoryName == "Other" && rhs.CategoryName != "Other")
        {
            return 1;
        }
        if (rhs.CategoryName == "Other" && lhs.CategoryName != "Other")
        {
            return -1;
        }

        return lhs.CategoryName.CompareTo(rhs.CategoryName);
    }

    /// <summary>
    /// Request list from server and store it internally.
    /// </summary>
    public void FetchRewardsData(Vector2? loc, bool facebookLoggedIn)
    {
        // The callbacks of this fetch read these fields rather than taking them as arguments, so a
        // later call changes what any pending callbacks use.
        this.currentLocation = loc;
        this.FacebookLoggedIn = facebookLoggedIn;

        RequestRewardsPropertyDataFromServer();
    }

    /// <summary>
    /// Accessors that return our store-bought state
    /// </summary>
    public List<IAvailableReward> GetRewardsListSortedByPrice()
    {
        // Returns the internal list itself, sorted by SortRewardsByPrice, so a caller that changes
        // it changes the manager's data.
        return m_rewards;
    }

    public List<IAvailableReward> GetFeaturedRewardList()
    {
        return m_featuredRewards;
    }

    /// <summary>
    /// Returns null, not an empty list, for a property with no available rewards.
    /// </summary>
    public List<IAvailableReward> GetRewardsForProperty(int propertyId)
    {
        if (m_rewardsByProperty.ContainsKey(propertyId))
        {
            return m_rewardsByProperty[propertyId];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// With the default of true, it returns a new list holding only properties that have at least
    /// one available reward. With false, it returns the internal list itself.
    /// </summary>
    public List<IRewardPropertyData> GetPropertyList(bool partnersWithAvailableRewardsOnly = true)
    {
        if (partnersWithAvailableRewardsOnly == false)
        {
            return m_rewardProperties;
        }

        List<IRewardPropertyData> results = new List<IRewardPropertyData>();
        foreach (IRewardPropertyData property in m_rewardProperties)
        {
            if (m_rewardsByProperty.ContainsKey(property.Id)
                && m_rewardsByProperty[property.Id].Count > 0)
            {
                results.Add(property);
            }
        }

        return results;
    }

    public IRewardPropertyData GetProperty(int propertyId)
    {
        // Returns null for an unknown id, because Find yields the default value of the interface
        // type.
        return m_rewardProperties.Find(x => x.Id == propertyId);
    }

    public List<IAvailableReward> GetRewardsForCategory(RewardCategoryData.RewardCategory categoryId)
    {
        if (m_rewardsByCategory.ContainsKey(categoryId))
        {
            return m_rewardsByCategory[categoryId];
        }
        else
        {
            return null;
        }
    }

    public List<RewardCategoryData> GetCategoryList()
    {
        return m_rewardCategories;
    }

    // Bracket ranges are 0-10K, 10K-20K, 20K-50K, 50K+ and each reward falls into one of them.
    public List<IAvailableReward> GetRewardsForPriceBracket(RewardPriceBracketEnum priceBracket)
    {
        // A bracket with no rewards has no entry, so this returns null rather than an empty list.
        if (m_priceBracketedRewardLists.ContainsKey(priceBracket))
        {
            return m_priceBracketedRewardLists[priceBracket];
        }
        else
        {
            return null;
        }
    }

    // You may have a rewardId or propertyId but not know the name if you're creating the data slide unit
    public string GetPropertyNameById(int propertyId)
    {
        // Reading index 0 is safe because property lists exist only once a reward has been added.
        // A property with no rewards gives "<undefined>".
        if (m_rewardsByProperty.ContainsKey(propertyId))
        {
            return m_rewardsByProperty[propertyId][0].PropertyName;
        }

        return "<undefined>";
    }

    public RewardRestrictionBase GetPurchaseRestrictionsForPartner(string partnerName)
    {
        // Returns null when the partner has no restriction, and also before restrictions have been
        // fetched or when Facebook is not logged in.
        if (m_rewardPartnerPurchaseRestrictions.ContainsKey(partnerName))
        {
            return m_rewardPartnerPurchaseRestrictions[partnerName];
        }
        return null;
    }

    /// <summary>
    /// Wallet/Reward Purchase
    /// </summary>
    public bool IsWaitingOnRewardsWalletRequest { get { return m_isWaitingOnRewardWalletRequest; } }
    private bool m_isWaitingOnRewardWalletRequest = false;

    /// <summary>
    /// The waiting flag stays true until one of the two callbacks clears it.
    /// </summary>
    public void RequestRewardsWalletFromServer()
    {
        // We are about to hit the rewards purchase flow
        m_isWaitingOnRewardWalletRequest = true;

        DotNetMobileServer.GetInstance().Rewards_GetPurchasedRewards(
            OnPurchasedFetchSuccess,
            OnPurchasedFetchFailure
        );
    }

    /// <summary>
    /// Replaces any earlier wallet with one built from the response, clears the flag and then
    /// notifies listeners.
    /// </summary>
    private void OnPurchasedFetchSuccess(IList<IPurchasedReward> fullRewardList)
    {
        m_wallet = WalletFactory.create(fullRewardList);

        m_isWaitingOnRewardWalletRequest = false;

        PurchasedRewardsDataReady();
    }

    private void OnPurchasedFetchFailure()
    {
        // The wallet becomes empty and the flag is cleared, but PurchasedRewardsDataReady is not
        // raised, so its listeners get no notification of the failure.
        m_wallet = WalletFactory.create(new List<IPurchasedReward>());  // Just send an empty list

        m_isWaitingOnRewardWalletRequest = false;
    }

    /// <summary>
    /// PlayerPrefs-based system for storage of user's reward info
    /// </summary>
    public void StoreUserRewardPurchaseInfoInPlayerPrefs(string firstName, string lastName, string email)
    {
        // PlayerPrefs.Save writes the values to storage right away. The fields are updated as
        // well, so the getters show the new values without a reload.
        PlayerPrefs.SetString(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_FIRST_NAME, firstName);
        PlayerPrefs.SetString(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_LAST_NAME, lastName);
        PlayerPrefs.SetString(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_EMAIL, email);
        PlayerPrefs.Save();

        m_firstNamePlayerPref = firstName;
        m_lastNamePlayerPref = lastName;
        m_emailPlayerPref = email;
    }

    public void ClearUserRewardPurchaseInfoFromPlayerPrefs()
    {
        // After this, the fields are null, so IsUserRewardPurchaseInfoStored returns false until
        // new details are stored.
        PlayerPrefs.DeleteKey(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_FIRST_NAME);
        PlayerPrefs.DeleteKey(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_LAST_NAME);
        PlayerPrefs.DeleteKey(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_EMAIL);
        PlayerPrefs.Save();

        m_firstNamePlayerPref = null;
        m_lastNamePlayerPref = null;
        m_emailPlayerPref = null;
    }

    private void GetUserRewardPurchaseInfoFromPlayerPrefs()
    {
        // A missing key reads as an empty string, which IsUserRewardPurchaseInfoStored treats the
        // same as not stored.
        m_firstNamePlayerPref = PlayerPrefs.GetString(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_FIRST_NAME, string.Empty);
        m_lastNamePlayerPref = PlayerPrefs.GetString(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_LAST_NAME, string.Empty);
        m_emailPlayerPref = PlayerPrefs.GetString(ConfigManager.Config.PLAYER_PREFS_REWARD_INFO_EMAIL, string.Empty);
    }

    public bool IsUserRewardPurchaseInfoStored()
    {
        // All three values must be non-null and non-empty. For example, a saved first and last
        // name with an empty email returns false.
        return ((m_firstNamePlayerPref != null) && (string.Empty != m_firstNamePlayerPref)
            && (m_lastNamePlayerPref != null) && (string.Empty != m_lastNamePlayerPref)
            && (m_emailPlayerPref != null) && (string.Empty != m_emailPlayerPref));
    }
}
