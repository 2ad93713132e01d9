using System.Linq;
using System.Reflection;
using DorveRo.MyVegas.Rewards;
using DorveRo.Network;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class RewardsJobTests : System.IDisposable
    {
        readonly Game game = new Game();

        public void Dispose()
        {
            game.Dispose();
        }

        static IPurchasedReward Only(Wallet wallet, string section)
        {
            return Assert.Single(wallet.getSectionByName(section).rewards);
        }

        [Fact]
        public void Rewards_are_browsed_redeemed_with_loyalty_kept_in_the_wallet_and_cancelled_with_a_refund()
        {
            RewardsManager rewards = RewardsManager.GetInstance();
            bool ready = false;
            rewards.RewardsViewDataReady += () => ready = true;
            rewards.FetchRewardsData(null, false);
            Assert.True(game.RunUntil(() => ready));
            IAvailableReward reward = rewards.GetRewardsListSortedByPrice().OrderBy(r => r.Value).First();
            Assert.NotEmpty(rewards.GetPropertyList());

            game.Player.Loyalty = (long)reward.Value + 100;
            IPurchasedReward bought = null;
            DotNetMobileServer.GetInstance().Rewards_PurchaseReward(reward.Id, "Ann", "Lee", "ann@example.test", r => bought = r, e => false);
            Assert.True(game.RunUntil(() => bought != null));
            Assert.Equal(100, game.Player.Loyalty);
            Assert.Equal(reward.Value, bought.Cost);

            bool walletReady = false;
            rewards.PurchasedRewardsDataReady += () => walletReady = true;
            rewards.RequestRewardsWalletFromServer();
            Assert.True(game.RunUntil(() => walletReady));
            Assert.Equal(bought.TransactionId, Only(rewards.Wallet, "REWARDS_WALLET_PENDING").TransactionId);

            decimal refund = 0;
            DotNetMobileServer.GetInstance().Rewards_CancelReward(bought.TransactionId, r => refund = r, limit => { });
            Assert.True(game.RunUntil(() => refund > 0));
            Assert.Equal(reward.Value, refund);
            Assert.Equal(100 + (long)reward.Value, game.Player.Loyalty);
        }
    }
}
