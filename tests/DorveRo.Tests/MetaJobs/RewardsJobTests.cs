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
            GameObject prefab = PlayerLoop.NewPrefab("RewardPurchaseDialogShell");
            const string ui = "Body/InnerTextScrollArea/Slider/anchor/ui/", overview = ui + "RewardDescAndTermsOverviewContent/CenteredAnchor/Content/";
            System.Type text = typeof(tk2dTextMesh), link = typeof(HyperLinkText), button = typeof(ScalingButton), input = typeof(InputTextfield);
            foreach (var (path, part) in new (string, System.Type)[] {
                ("Body/SharedShell/RewardNameText", text), ("Body/SharedShell/RewardLocationText", text), ("Body/SharedShell/RewardImage/RewardImagePlane", null),
                ("Body/InnerTextScrollArea/Slider/collider", typeof(BoxCollider)), ("Body/InnerTextScrollArea/Slider", typeof(Slider)), ("Body/InnerTextScrollArea/InnerTextBackground", null),
                ("Body/RewardDescAndTermsOverviewShell/AcceptTerms/NP-acceptTermsCheckbox", typeof(GameObjectCheckbox)),
                ("Body/RewardDescAndTermsOverviewShell/LevelLockInfo/VIPIcon", typeof(tk2dSprite)), ("Body/RewardDescAndTermsOverviewShell/LevelLockInfo/VIPIcon", typeof(VIPIcon)),
                ("Body/RewardDescAndTermsOverviewShell/LevelLockInfo/NextButtonLockIcon", typeof(tk2dSprite)), ("Body/RewardDescAndTermsOverviewShell/LevelLockInfo/BuyButtonLockIcon", typeof(tk2dSprite)),
                ("Body/RewardDescAndTermsOverviewShell/NP-nextButton", button), ("Body/RewardDescAndTermsOverviewShell/SoldOutButton", button), ("Body/RewardPurchaseShell/BuyButton", button),
                ("Body/PurchaseConfirmedShell/NP-walletButton", button), ("Body/RewardFullDescAndTermsShell/NP-backButton", button),
                (overview + "Description/RewardShortDescText", text), (overview + "Description/NP-fullRewardDescLink", link), (overview + "Redemption/RedemptionPeriodText", text),
                (overview + "RewardTerms/NP-rewardTermsAndCondLink", link), (ui + "RewardDescAndTermsOverviewContent", typeof(RewardDescAndTermsOverviewContent)),
                (ui + "RewardUserDataEntryContent/NP-emailInputText", input), (ui + "RewardUserDataEntryContent/NP-firstNameInputText", input),
                (ui + "RewardUserDataEntryContent/NP-lastNameInputText", input), (ui + "RewardUserDataEntryContent", typeof(RewardUserDataEntryContent)),
                (ui + "RewardPurchaseConfirmedContent/CodeText", text), (ui + "RewardPurchaseConfirmedContent/ExpirationText", text), (ui + "RewardPurchaseConfirmedContent", typeof(RewardPurchaseConfirmedContent)),
                (ui + "RewardFullDescContent/FullRewardDescText", text), (ui + "RewardFullDescContent/NP-moreInfoLink", link), (ui + "RewardFullDescContent/MoreInfoText", text),
                (ui + "RewardFullDescContent", typeof(RewardFullDescContent)), (ui + "RewardTermsContent/RewardTermsText", text),
                (ui + "RewardTermsContent/NP-myVEGASTermsAndCondLink", link), (ui + "RewardTermsContent", typeof(RewardTermsContent)) })
            {
                GameObject child = SlotJobs.SlotGame.Child(prefab, path);
                if (part == link) SlotJobs.SlotGame.Child(child, "text").AddComponent<tk2dTextMesh>();
                Component added = part != null ? child.AddComponent(part) : null;
                FieldInfo slider = part?.GetField("m_parentShellSlider", BindingFlags.NonPublic | BindingFlags.Instance);   // the prefab's link to its scroller
                if (slider != null) slider.SetValue(added, prefab.transform.Find("Body/InnerTextScrollArea/Slider").GetComponent<Slider>());
            }
            prefab.AddComponent<RewardPurchaseDialogShell>();
            PlayerLoop.AddResource("Bundles/main/prefabs/Rewards/RewardPurchaseDialogShell", prefab);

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
                var meter = (Meter)SlotJobs.SlotGame.Child(nav, kind.Name).AddComponent(kind);
                meter.meterRollUp = meter.gameObject.AddComponent<RollUpTextField>();
                meter.meterBezierTarget = SlotJobs.SlotGame.Child(meter.gameObject, "BezierTarget");
                typeof(Meter).GetField("meterButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(meter, meter.gameObject.AddComponent<ScalingButton>());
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
