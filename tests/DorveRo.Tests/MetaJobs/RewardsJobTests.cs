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
    
        [Fact]
        public void Too_little_loyalty_stops_at_the_insufficient_loyalty_dialog_before_any_request()
        {
            // The dialog of the "main" bundle, which the player build serves from Resources.
            GameObject prefab = PlayerLoop.NewPrefab("InsufficientLoyaltyDialog");
            new GameObject("Body").transform.parent = prefab.transform;
            prefab.AddComponent<InsufficientLoyaltyDialog>();
            PlayerLoop.AddResource("Bundles/main/prefabs/Dialogs/InsufficientLoyaltyDialog", prefab);
            EffectsManager.GetInstance<SlotsEffectsManager>();   // as the scene has it

            IAvailableRewardDetails details = null;
            DotNetMobileServer.GetInstance().Rewards_GetDetailsForReward(101, d => details = d, () => { });
            Assert.True(game.RunUntil(() => details != null));
            game.Player.Loyalty = (long)details.Value - 1;
            PlayerProgressManager.GetInstance().SetLoyaltyBalance(details.Value - 1);

            // The reward dialog as its prefab holds it: the selected reward and its buy button.
            var shell = new GameObject("RewardPurchaseDialogShell");
            shell.SetActive(false);
            RewardPurchaseDialogShell dialog = shell.AddComponent<RewardPurchaseDialogShell>();
            bool cleared = false;
            typeof(RewardPurchaseDialogShell).GetField("m_selectedRewardDetails", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, details);
            typeof(RewardPurchaseDialogShell).GetField("m_clearSelectedRewardCallback", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, (System.Action)(() => cleared = true));
            BaseButton buy = new GameObject("BuyButton").AddComponent<BaseButton>();
            typeof(RewardPurchaseDialogShell).GetMethod("OnRewardPurchaseDialogPurchasePressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { buy });

            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog is InsufficientLoyaltyDialog));
            Assert.True(cleared);
            Assert.Empty(game.Player.PurchasedRewards);
            Assert.Equal((long)details.Value - 1, game.Player.Loyalty);
        }
    }
}
