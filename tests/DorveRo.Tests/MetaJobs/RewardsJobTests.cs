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

            // The reward dialog of the "main" bundle (served from Resources), its parts as its Awake looks them up.
            const string ui = "Body/InnerTextScrollArea/Slider/anchor/ui/";
            PlayerLoop.AddResource("Bundles/main/prefabs/Rewards/RewardPurchaseDialogShell", Meta.RewardsTests.PurchaseDialogPrefab());

            GameObject waiting = PlayerLoop.NewPrefab("WaitingAlert");   // the player build's (Resources)
            SlotJobs.SlotGame.Child(waiting, "Body/NP-messageText").AddComponent<tk2dTextMesh>();
            waiting.AddComponent<WaitingAlert>();
            PlayerLoop.AddResource("Prefabs/Alerts/WaitingAlert", waiting);

            // The lobby's top bar with its meters (the "main" bundle's widget), which the purchase and the refund reset and roll up.
            var nav = new GameObject("TopNav");
            nav.SetActive(false);
            TopNavController topNav = nav.AddComponent<TopNavController>();
            typeof(TopNavController).GetField("backButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(topNav, nav.AddComponent<ScalingSpriteButton>());
            foreach (System.Type kind in new[] { typeof(LoyaltyMeter), typeof(ChipMeter), typeof(TokenMeter), typeof(XPMeter) })
            {
                Meter meter = MegaLuckyJobTests.HudMeter(SlotJobs.SlotGame.Child(nav, kind.Name), kind);
                if (meter is XPMeter xp)
                {
                    foreach (string sprite in new[] { "ProgressBarBG", "ProgressFill/MainFill" }) SlotJobs.SlotGame.Child(meter.gameObject, "Bar/" + sprite).AddComponent<tk2dSlicedSprite>();
                    SlotJobs.SlotGame.Child(meter.gameObject, "Bar/ProgressFill/RightEndCap").AddComponent<tk2dClippedSprite>();
                    xp.progressBar = meter.transform.Find("Bar").gameObject.AddComponent<ProgressBarController>();
                }
                typeof(TopNavController).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).First(f => f.FieldType == kind).SetValue(topNav, meter);
            }
            nav.SetActive(true);

            // The player signed in to Facebook, with loyalty enough; the reward picked in the rewards view (as it opens the dialog).
            DorveRo.Social.IFacebookManager facebook = DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance;
            bool signedIn = false;
            facebook.OnLogin += () => signedIn = true;
            facebook.Login();
            Assert.True(game.RunUntil(() => signedIn && game.Player.FacebookToken != null && PlayerProgressManager.GetInstance().loyaltyBalance == game.Player.Loyalty));   // its session started again
            game.Player.Loyalty = (long)reward.Value + 100;
            PlayerProgressManager.GetInstance().SetLoyaltyBalance(reward.Value + 100);
            IAvailableRewardDetails details = null;
            DotNetMobileServer.GetInstance().Rewards_GetDetailsForReward(reward.Id, d => details = d, () => { });
            Assert.True(game.RunUntil(() => details != null));
            RewardPurchaseDialogShell dialog = null;
            DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Rewards/RewardPurchaseDialogShell", d => (dialog = (RewardPurchaseDialogShell)d).SetSelectedRewardDetails(reward, details, () => { }));
            Assert.True(game.RunUntil(() => dialog != null));
            PlayerLoop.RunFrames(5);

            // The contact form filled in, and Buy pressed: the client's check passes and the dialog sends the purchase.
            foreach (var (field, value) in new[] { ("NP-firstNameInputText", "Ann"), ("NP-lastNameInputText", "Lee"), ("NP-emailInputText", "ann@example.test") })
                dialog.transform.Find(ui + "RewardUserDataEntryContent/" + field).GetComponent<InputTextfield>().Text = value;
            typeof(RewardPurchaseDialogShell).GetMethod("OnRewardPurchaseDialogPurchasePressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { dialog.transform.Find("Body/RewardPurchaseShell/BuyButton").GetComponent<ScalingButton>() });
            Assert.True(game.RunUntil(() => game.Player.PurchasedRewards.Any()));
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().loyaltyBalance == 100));
            Assert.Equal(100, game.Player.Loyalty);
            Assert.Equal("ann@example.test", RewardsManager.GetInstance().EmailPlayerPref);

            bool walletReady = false;
            rewards.PurchasedRewardsDataReady += () => walletReady = true;
            rewards.RequestRewardsWalletFromServer();
            Assert.True(game.RunUntil(() => walletReady));
            IPurchasedReward bought = Only(rewards.Wallet, "REWARDS_WALLET_PENDING");
            Assert.Equal(reward.Value, bought.Cost);

            // The wallet's cancel link opens the cancel dialog with the reward; its OK sends the cancel and takes the refund.
            GameObject cancelPrefab = PlayerLoop.NewPrefab("CancelRewardDialog");
            foreach (string part in new[] { "NP-okButton", "NP-cancelButton", "NP-closeButton" })
                SlotJobs.SlotGame.Child(cancelPrefab, "Body/" + part).AddComponent<ScalingButton>();
            SlotJobs.SlotGame.Child(cancelPrefab, "Body/NP-messageText").AddComponent<tk2dTextMesh>();
            cancelPrefab.AddComponent<CancelRewardDialog>();
            PlayerLoop.AddResource("Bundles/main/prefabs/Dialogs/CancelRewardDialog", cancelPrefab);
            CancelRewardDialog cancel = null;
            DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/CancelRewardDialog", d => (cancel = d.GetComponent<CancelRewardDialog>()).SetReward(bought), DialogManager.DialogTagEnum.None, null, false);
            Assert.True(game.RunUntil(() => cancel != null));
            cancel.OnOk();
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().loyaltyBalance == 100 + reward.Value));
            Assert.Equal(100 + (long)reward.Value, game.Player.Loyalty);
        }
    }
}
