/*
 * Groups a player's purchased rewards into named sections for display. WalletFactory.create builds
 * a Wallet with four sections (pending, redeemed, expired, refunded) and files each reward by its
 * status flags. It then sorts every section with the highest TransactionId first and selects the
 * pending section as currentSection. A WalletSection holds its own rewards list and can turn it
 * into CardConfig entries keyed by position.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.MyVegas.Rewards
{
  public class Wallet
  {
    private List<WalletSection> sections = new List<WalletSection>();
    public WalletSection currentSection;

    public Wallet()
    {
    }

    public void addSection(WalletSection section)
    {
      sections.Add(section);
    }

    /// <summary>
    /// Returns the first section whose name matches exactly. When none matches it returns a new,
    /// empty section named "Null" rather than null, so callers can still read rewards or call
    /// isEmpty.
    /// </summary>
    public WalletSection getSectionByName(string name)
    {
      foreach (WalletSection currentSection in sections)
      {
        if (currentSection.name.Equals(name))
        {
          return currentSection;
        }
      }
      return new WalletSection("Null");
    }
  }

  public static class WalletFactory
  {
    public static Wallet create(IList<IPurchasedReward> fullRewardList)
    {
      Wallet wallet = new Wallet();

      WalletSection reservedSection = new WalletSection("REWARDS_WALLET_PENDING");
      wallet.addSection(reservedSection);
      WalletSection redeemedSection = new WalletSection("REWARDS_WALLET_REDEEMED");
      wallet.addSection(redeemedSection);
      WalletSection expiredSection = new WalletSection("REWARDS_WALLET_EXPIRED");
      wallet.addSection(expiredSection);
      WalletSection refundedSection = new WalletSection("REWARDS_WALLET_REFUNDED");
      wallet.addSection(refundedSection);

      // Get rewards and fill out their sections
      foreach (IPurchasedReward reward in fullRewardList)
      {
        // Let's filter things out
        if (reward.IsReserved)
        {
          // The status checks are independent, so a reward with several flags set is added to each
          // matching section, and one with none set is left out of the wallet.
          reservedSection.rewards.Add(reward);
        }
        if (reward.IsRedeemed)
        {
          redeemedSection.rewards.Add(reward);
        }
        if (reward.IsExpired)
        {
          expiredSection.rewards.Add(reward);
        }
        // Canceled rewards share the refunded section with refunded ones.
        if (reward.IsRefunded || reward.IsCanceled)
        {
          refundedSection.rewards.Add(reward);
        }
      }

      // Let's sort each section
      reservedSection.rewards.Sort(SortByTransactionID);      
      redeemedSection.rewards.Sort(SortByTransactionID);
      expiredSection.rewards.Sort(SortByTransactionID);
      refundedSection.rewards.Sort(SortByTransactionID);

      // Set current section to reservedSection as the default
      wallet.currentSection = reservedSection;

      return wallet;
    }

    /// <summary>
    /// Puts nulls first, then orders by TransactionId descending (42 comes before 17), then by Name
    /// ascending when the ids are equal.
    /// </summary>
    private static int SortByTransactionID(IPurchasedReward lhs, IPurchasedReward rhs)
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

      int result = rhs.TransactionId.CompareTo(lhs.TransactionId);
      if (result == 0)
      {
        return lhs.Name.CompareTo(rhs.Name);
      }
      else
      {
        return result;
      }
    }
  }

  public class WalletSection
  {
    public string name;
    public List<IPurchasedReward> rewards = new List<IPurchasedReward>();

    public WalletSection(string name)
    {
      this.name = name;
    }

    // SECTION as CardConfig for streams.
    public Dictionary<int, CardConfig> asCardConfig()
    {
      Dictionary<int, CardConfig> rewardCardsConfig = new Dictionary<int, CardConfig>();

      for (int i = 0; i < rewards.Count; i++)
      {
        // Keys run from 0 to Count-1 in the section's current order. Only the reward argument of
        // each CardConfig is filled.
        rewardCardsConfig.Add(i, new CardConfig(null, null, null, rewards[i] as IPurchasedReward, false));
      }

      return rewardCardsConfig;
    }

    public bool isEmpty()
    {
      return rewards.Count <= 0;
    }
  }
}
