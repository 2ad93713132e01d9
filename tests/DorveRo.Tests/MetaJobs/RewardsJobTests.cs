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
            Facebook.Unity.FB.LogOut();   // the SDK's session outlives the game; the next test starts signed out
        }

        static void Press(Component dialog, string button)
        {
            dialog.transform.Find(button).GetComponent<BaseButton>().ChangeState(BaseButton.ButtonStateEnum.Pressed);
        }

        /// <summary>
        /// The player signs in to Facebook: the game links the account (credentials answered) and connects again, its
        /// loyalty then the server's.
        /// </summary>
        internal static void SignIn(Game game)
        {
            NetworkManager network = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance as NetworkManager;
            bool reconnected = false;
            EventManager.AccountAuthenticated += () => reconnected = network.CredentialsResponse != null;
            DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.Login();
            Assert.True(game.RunUntil(() => reconnected && network.IsConnected && PlayerProgressManager.GetInstance().loyaltyBalance == game.Player.Loyalty));
        }

        IAvailableReward Cheapest()
        {
            bool ready = false;
            RewardsManager.GetInstance().RewardsViewDataReady += () => ready = true;
            RewardsManager.GetInstance().FetchRewardsData(null, false);
            Assert.True(game.RunUntil(() => ready));
            return RewardsManager.GetInstance().GetRewardsListSortedByPrice().OrderBy(r => r.Value).First();
        }

        /// <summary>The reward picked in the rewards view: its details asked, its purchase dialog (the "main" bundle's) shown, its terms accepted.</summary>
        RewardPurchaseDialogShell Open(IAvailableReward reward, System.Action cleared)
        {
            IAvailableRewardDetails details = null;
            DotNetMobileServer.GetInstance().Rewards_GetDetailsForReward(reward.Id, d => details = d, () => { });
            Assert.True(game.RunUntil(() => details != null));
            RewardPurchaseDialogShell dialog = null;
            DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Rewards/RewardPurchaseDialogShell", d => (dialog = (RewardPurchaseDialogShell)d).SetSelectedRewardDetails(reward, details, cleared));
            Assert.True(game.RunUntil(() => dialog != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            PlayerLoop.RunFrames(2);   // its Start (the buttons' handlers)
            typeof(CheckboxBase).GetMethod("ToggleCheckbox", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog.GetComponentInChildren<GameObjectCheckbox>(), null);
            return dialog;
        }

        [Fact]
        public void Buy_with_too_little_loyalty_shows_the_insufficient_loyalty_dialog_before_anything_else()
        {
            IAvailableReward reward = Cheapest();
            bool cleared = false;
            RewardPurchaseDialogShell dialog = Open(reward, () => cleared = true);
            BaseButton buy = dialog.transform.Find("Body/RewardPurchaseShell/BuyButton").GetComponent<BaseButton>();

            PlayerProgressManager.GetInstance().SetLoyaltyBalance(reward.Value - 1);
            buy.ChangeState(BaseButton.ButtonStateEnum.Pressed);
            Assert.True(game.RunUntil(() => Object.FindObjectOfType<InsufficientLoyaltyDialog>() != null));
            Assert.True(cleared);

            // Exactly enough loyalty passes the client's check, on to the Facebook login the purchase needs.
            cleared = false;
            PlayerProgressManager.GetInstance().SetLoyaltyBalance(reward.Value);
            buy.ChangeState(BaseButton.ButtonStateEnum.Up);
            buy.ChangeState(BaseButton.ButtonStateEnum.Pressed);
            PlayerLoop.RunFrames(5);
            Assert.False(cleared);
            Assert.Single(Object.FindObjectsOfType<InsufficientLoyaltyDialog>());
            Assert.Equal("Rewards", DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.LastFacebookConnectLocation);
        }

        /// <summary>The card of the Home view with the title, pressed.</summary>
        static void PressHomeCard(HomeView home, string title)
        {
            Home.Press(home.GetComponentsInChildren<HomeCardV2>().Single(c => c.transform.Find("Title").GetComponent<tk2dTextMesh>().text == title).GetComponent<BaseButton>());
        }

        [Fact]
        public void Rewards_are_browsed_redeemed_with_loyalty_kept_in_the_wallet_and_cancelled_with_a_refund()
        {
            HomeView home = game.ToHome();   // the lobby with its top bar, whose meters the purchase and the refund reset and roll up
            SignIn(game);

            // The Home view's rewards card opens the rewards view with the server's partners; a partner's card shows its rewards.
            PressHomeCard(home, "REWARDS");
            RewardPropertyCard partner = null;
            Assert.True(game.RunUntil(() => Home.Screen is RewardsView && (partner = Home.Screen.GetComponentInChildren<RewardPropertyCard>()) != null
                && partner.GetComponent<BaseButton>().Tag != null && GuiWidgetManager.GetInstance().IsInputEnabled()), "the rewards view showed no partner");
            int partnerId = ((DorveRo.MyVegas.Mobile.Network.Models.RewardPropertyData)partner.GetComponent<BaseButton>().Tag).Id;
            Home.Press(partner.GetComponent<BaseButton>());
            BaseButton pick = null;
            Assert.True(game.RunUntil(() => GuiWidgetManager.GetInstance().IsInputEnabled() && (pick = Home.Screen.GetComponentsInChildren<RewardPreviewCard>()
                .Select(c => Home.Button(c, "BuyButton")).Where(b => b.Tag != null).OrderBy(b => ((IAvailableReward)b.Tag).Value).FirstOrDefault()) != null), "the partner showed no rewards");
            IAvailableReward reward = (IAvailableReward)pick.Tag;
            Assert.Equal(partnerId, reward.PropertyId);
            game.Player.Loyalty = (long)reward.Value + 100;
            PlayerProgressManager.GetInstance().SetLoyaltyBalance(reward.Value + 100);

            // The reward's card opens its purchase dialog: terms accepted, Next, the contact form filled in, Buy sends the purchase.
            Home.Press(pick);
            RewardPurchaseDialogShell dialog = null;
            Assert.True(game.RunUntil(() => (dialog = Object.FindObjectOfType<RewardPurchaseDialogShell>()) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            PlayerLoop.RunFrames(2);   // its Start (the buttons' handlers)
            typeof(CheckboxBase).GetMethod("ToggleCheckbox", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog.GetComponentInChildren<GameObjectCheckbox>(), null);
            Press(dialog, "Body/RewardDescAndTermsOverviewShell/NP-nextButton");
            const string form = "Body/InnerTextScrollArea/Slider/anchor/ui/RewardUserDataEntryContent/";
            foreach (var (field, value) in new[] { ("NP-firstNameInputText", "Ann"), ("NP-lastNameInputText", "Lee"), ("NP-emailInputText", "ann@example.test") })
                dialog.transform.Find(form + field).GetComponent<InputTextfield>().Text = value;
            Press(dialog, "Body/RewardPurchaseShell/BuyButton");
            Assert.True(game.RunUntil(() => game.Player.PurchasedRewards.Any()));
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().loyaltyBalance == 100));
            Assert.Equal(100, game.Player.Loyalty);
            Assert.Equal("ann@example.test", RewardsManager.GetInstance().EmailPlayerPref);

            // The confirmation's wallet button opens the wallet view, the pending reward's card its dialog.
            BaseButton toWallet = dialog.transform.Find("Body/PurchaseConfirmedShell/NP-walletButton").GetComponent<BaseButton>();
            Assert.True(game.RunUntil(() => toWallet.gameObject.activeInHierarchy && GuiWidgetManager.GetInstance().IsInputEnabled()));
            Home.Press(toWallet);
            RewardPreviewCard held = null;
            Assert.True(game.RunUntil(() => Home.Screen is RewardsWalletView && (held = Home.Screen.GetComponentInChildren<RewardPreviewCard>()) != null
                && GuiWidgetManager.GetInstance().IsInputEnabled()), "the wallet view showed no reward");
            IPurchasedReward bought = (IPurchasedReward)Home.Button(held, "BuyButton").Tag;
            Assert.Equal(reward.Value, bought.Cost);
            Home.Press(Home.Button(held, "BuyButton"));
            ViewPurchasedRewardDialog view = null;
            Assert.True(game.RunUntil(() => (view = Object.FindObjectOfType<ViewPurchasedRewardDialog>()) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));

            // Its cancel link opens the cancel dialog with the reward; its OK sends the cancel and takes the refund.
            HyperLinkText link = view.transform.Find("Body/InnerTextScrollArea/Slider/anchor/ui/CancelRewardBlock").GetComponentInChildren<HyperLinkText>();
            Assert.True(link.gameObject.activeInHierarchy);
            typeof(HyperLinkText).GetMethod("OpenLink", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, null);
            CancelRewardDialog cancel = null;
            Assert.True(game.RunUntil(() => (cancel = Object.FindObjectOfType<CancelRewardDialog>()) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            Press(cancel, "Body/NP-okButton");
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().loyaltyBalance == 100 + reward.Value));
            Assert.Equal(100 + (long)reward.Value, game.Player.Loyalty);
        }
    }
}
