using System;
using System.Linq;
using DorveRo.Network;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class FundsJobTests : IDisposable
    {
        Game lobby;
        SlotGame game;

        public void Dispose()
        {
            lobby?.Dispose();
            // The platform is static, so without this reset the Android switch would carry into
            // later tests.
            PlayerLoop.Platform = RuntimePlatform.LinuxPlayer;
        }

        /// <summary>The lobby, then MayanChief opened from it.</summary>
        void Open(Action<GameServer.StandInServer> before = null)
        {
            lobby = new Game(before: before);
            game = SlotGame.Open(lobby, "MayanChief");
        }

        static void Press(GameObject button)
        {
            Home.Press(button.GetComponent<ScalingButton>());
        }

        /// <summary>A player of the low funds pricing group in a game, on the store of a phone (Google Play), its
        /// bundles listed first; gives the credit bundles.</summary>
        IapProduct[] OpenLowFundsPricingGroupOnAPhone()
        {
            // The promo entry in the server state, added before the start, places the player in
            // the low funds pricing group.
            Open(server => server.State.Promos.Add(new { Id = "LowFundsPricingTest2", Group = "New" }));
            PlayerLoop.Platform = RuntimePlatform.Android;
            bool listed = false;
            UniversalIAPManager.GetInstance().GetAppStoreInfo(() => listed = true);
            // Waits for both the store info callback and Unity IAP initialisation, so the product
            // list is filled before it is read.
            Assert.True(lobby.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            // Keeps only the credit bundles, in the store's order; the bundle tests rely on that
            // order, taking Last as the largest and indices 1 and 2 as neighbours.
            return UniversalIAPManager.GetInstance().GetStorePurchasableProducts().Where(p => p.ProductType.Equals(IapProductProductTypes.CREDITS)).ToArray();
        }

        [Fact]
        public void A_spin_the_balance_cannot_pay_sends_no_spin_and_the_insufficient_funds_dialogs_reduce_bet_lowers_the_bet_to_the_balance()
        {
            Open();
            long experience = lobby.Player.Experience;
            long credits = lobby.Player.Credits;
            game.Popsicle.OnBetLinePlus();
            // The spin cost at the lowest bet; Reduce Bet is expected to bring the cost down to
            // exactly this.
            long minimum = game.Popsicle.GetMinimumBet() * 30;
            // Guards the setup: the raised bet must cost more than the balance set on the next
            // line.
            Assert.True(game.View.GetSpinCost() > minimum);
            PlayerProgressManager.GetInstance().SetCreditsBalance(minimum);   // the player has lost down to a minimum bet's spin

            game.Spin();
            InsufficientFundsDialog dialog = null;
            Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as InsufficientFundsDialog) != null), "no funds dialog");
            // Extra frames give a late spin request time to show up before the checks that none
            // was sent.
            PlayerLoop.RunFrames(60);
            // No result, no experience and unchanged server and client credits all show that the
            // spin never reached the server.
            Assert.Null(game.View.mostRecentResult);
            Assert.Equal(experience, lobby.Player.Experience);
            Assert.Equal(credits, lobby.Player.Credits);
            Assert.Equal(minimum, PlayerProgressManager.GetInstance().creditsBalance);

            Transform reduceBet = dialog.transform.Find("Body/Base/NP-actionButton");
            Assert.Equal("Reduce Bet", reduceBet.Find("Text").GetComponent<tk2dTextMesh>().text);   // the high roller's dialog
            Press(reduceBet.gameObject);
            // The bet drops as soon as Reduce Bet is pressed, before the dialog has finished
            // closing.
            Assert.Equal(minimum, game.View.GetSpinCost());
            Assert.True(lobby.RunUntil(() => dialog == null), "the dialog did not close");
        }

        [Fact]
        public void A_player_of_the_low_funds_pricing_group_short_of_a_spin_is_offered_the_largest_bundle_whose_buy_goes_unpaid_and_close_closes()
        {
            IapProduct largest = OpenLowFundsPricingGroupOnAPhone().Last();

            // One credit short of the spin, which sends this player to the low funds dialog.
            PlayerProgressManager.GetInstance().SetCreditsBalance(game.View.GetSpinCost() - 1);
            game.Spin();
            LowFundsDialog dialog = null;
            Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as LowFundsDialog) != null && dialog.TotalBundleCost.text == largest.FormattedPrice), "no bundle offered");
            Assert.Equal(Util.formatNumber(largest.CreditsTotal), dialog.TotalBundleAmount.text);

            // Buy: the store answers unpaid, so no chips; the dialog stays.
            long credits = lobby.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;
            Press(dialog.buyButton.gameObject);
            // Waits for an Alert that is not the WaitingAlert, i.e. the purchase's result after
            // the wait.
            Assert.True(lobby.RunUntil(() => AlertManager.GetInstance().activeDialog is Alert && !(AlertManager.GetInstance().activeDialog is WaitingAlert)), "the unpaid purchase showed no alert");
            Assert.Equal(credits, lobby.Player.Credits);
            Assert.Equal(clientCredits, PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Same(dialog, DialogManager.GetInstance().activeDialog);

            Press(dialog.closeButton);
            Assert.True(lobby.RunUntil(() => dialog == null), "the dialog did not close");
            Assert.Null(DialogManager.GetInstance().activeDialog);
        }

        [Fact]
        public void A_buyer_short_of_a_spin_is_offered_the_bundle_below_the_first_one_that_reaches_the_last_purchase()
        {
            IapProduct[] credits = OpenLowFundsPricingGroupOnAPhone();
            // The last purchase lies between the second and third bundles.
            PlayerPrefs.SetString("LastPurchase", ((credits[1].BaseCredits + credits[2].BaseCredits) / 2).ToString());

            PlayerProgressManager.GetInstance().SetCreditsBalance(game.View.GetSpinCost() - 1);
            game.Spin();
            LowFundsDialog dialog = null;
            // The wait accepts any listed price, so a wrong bundle fails on the next assert, which
            // shows the values, rather than timing out here.
            Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as LowFundsDialog) != null && credits.Any(c => c.FormattedPrice == dialog.TotalBundleCost.text)), "no bundle offered");
            Assert.Equal(credits[1].FormattedPrice, dialog.TotalBundleCost.text);
        }
    }
}
