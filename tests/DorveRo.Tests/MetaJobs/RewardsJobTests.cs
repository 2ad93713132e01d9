using System.Linq;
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

        /// <summary>A finger put down on the widget and lifted over it (at its collider's centre, as its camera sees it).</summary>
        internal static void Touch(GuiWidgetBase widget)
        {
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Vector2 at = widget.viewCamera.WorldToScreenPoint(widget.GetComponent<Collider>().bounds.center);
                PlayerLoop.Touches.Add(new UnityEngine.Touch { fingerId = 1, position = at, phase = phase });
                PlayerLoop.RunFrame();
                PlayerLoop.Touches.Clear();
            }
        }

        [Fact]
        public void Buy_with_too_little_loyalty_shows_the_insufficient_loyalty_dialog_before_anything_else()
        {
            IAvailableReward reward = null;
            RewardPurchaseDialogShell dialog = PickCheapestReward(game.ToHome(), r => reward = r);
            BaseButton buy = dialog.transform.Find("Body/RewardPurchaseShell/BuyButton").GetComponent<BaseButton>();

            PlayerProgressManager.GetInstance().SetLoyaltyBalance(reward.Value - 1);
            Home.Press(buy);
            Assert.True(game.RunUntil(() => Object.FindObjectOfType<InsufficientLoyaltyDialog>() != null));

            // Exactly enough loyalty passes the client's check, on to the Facebook login the purchase needs.
            PlayerProgressManager.GetInstance().SetLoyaltyBalance(reward.Value);
            Home.Press(buy);
            PlayerLoop.RunFrames(5);
            Assert.Single(Object.FindObjectsOfType<InsufficientLoyaltyDialog>());
            Assert.Equal("Rewards", DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.LastFacebookConnectLocation);
        }

        /// <summary>The card of the Home view with the title, pressed.</summary>
        static void PressHomeCard(HomeView home, string title)
        {
            Home.Press(home.GetComponentsInChildren<HomeCardV2>().Single(c => c.transform.Find("Title").GetComponent<tk2dTextMesh>().text == title).GetComponent<BaseButton>());
        }

        /// <summary>
        /// The Home view's rewards card opens the rewards view with the server's partners; a partner's card shows its
        /// rewards; the cheapest one's card (before its press, <paramref name="picked"/>) opens its purchase dialog, whose
        /// terms are accepted with a touch of their checkbox.
        /// </summary>
        RewardPurchaseDialogShell PickCheapestReward(HomeView home, System.Action<IAvailableReward> picked)
        {
            PressHomeCard(home, "REWARDS");
            RewardPropertyCard partner = null;
            Assert.True(game.RunUntil(() => Home.Screen is RewardsView && (partner = Home.Screen.GetComponentInChildren<RewardPropertyCard>()) != null
                && partner.GetComponent<BaseButton>().Tag != null && GuiWidgetManager.GetInstance().IsInputEnabled()), "the rewards view showed no partner");
            int partnerId = ((DorveRo.MyVegas.Mobile.Network.Models.RewardPropertyData)partner.GetComponent<BaseButton>().Tag).Id;
            Home.Press(partner.GetComponent<BaseButton>());
            BaseButton pick = null;
            Assert.True(game.RunUntil(() => GuiWidgetManager.GetInstance().IsInputEnabled() && (pick = Home.Screen.GetComponentsInChildren<RewardPreviewCard>()
                .Select(c => Home.Button(c, "BuyButton")).Where(b => b.Tag != null).OrderBy(b => ((IAvailableReward)b.Tag).Value).FirstOrDefault()) != null), "the partner showed no rewards");
            Assert.Equal(partnerId, ((IAvailableReward)pick.Tag).PropertyId);
            picked((IAvailableReward)pick.Tag);

            Home.Press(pick);
            RewardPurchaseDialogShell dialog = null;
            // Shown once its opening has paused the game and grown to its size.
            Assert.True(game.RunUntil(() => (dialog = Object.FindObjectOfType<RewardPurchaseDialogShell>()) != null && Time.timeScale == 0
                && dialog.BodyObject.transform.localScale == Vector3.one && GuiWidgetManager.GetInstance().IsInputEnabled()), "the reward's dialog was not shown");
            GameObjectCheckbox terms = dialog.GetComponentInChildren<GameObjectCheckbox>();
            Touch(terms);
            Assert.True(terms.IsChecked);
            return dialog;
        }

        [Fact]
        public void Every_partner_card_gets_its_partner_though_the_partner_images_fail_to_load()
        {
            // The stand-in serves no partner art, so each card's image downloads fail; the cards are built one after
            // another, each once the one before it is prepared.
            PressHomeCard(game.ToHome(), "REWARDS");
            RewardPropertyCard[] partners = null;
            Assert.True(game.RunUntil(() => Home.Screen is RewardsView && (partners = Home.Screen.GetComponentsInChildren<RewardPropertyCard>()).Length == 2
                && partners.All(p => p.prepared && p.GetComponent<BaseButton>().Tag != null)), "a partner card was never prepared");
        }

        [Fact]
        public void Rewards_are_browsed_redeemed_with_loyalty_kept_in_the_wallet_and_cancelled_with_a_refund()
        {
            HomeView home = game.ToHome();   // the lobby with its top bar, whose meters the purchase and the refund reset and roll up
            SignIn(game);

            // The Home view's rewards card, a partner's card, the cheapest reward's card: its purchase dialog, the terms
            // accepted; Next, the contact form filled in, Buy sends the purchase.
            IAvailableReward reward = null;
            RewardPurchaseDialogShell dialog = PickCheapestReward(home, r =>
            {
                reward = r;
                game.Player.Loyalty = (long)r.Value + 100;
                PlayerProgressManager.GetInstance().SetLoyaltyBalance(r.Value + 100);
            });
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
            // Shown once its opening has paused the game and shown its scrolling text (the link moves with the text's scroll).
            Assert.True(game.RunUntil(() => Time.timeScale == 0 && link.gameObject.activeInHierarchy), "the cancel link was not shown");
            Touch(link);
            CancelRewardDialog cancel = null;
            Assert.True(game.RunUntil(() => (cancel = Object.FindObjectOfType<CancelRewardDialog>()) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            Press(cancel, "Body/NP-okButton");
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().loyaltyBalance == 100 + reward.Value));
            Assert.Equal(100 + (long)reward.Value, game.Player.Loyalty);
        }
    }
}
