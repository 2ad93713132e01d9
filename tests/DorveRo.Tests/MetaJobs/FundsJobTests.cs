using System;
using System.Linq;
using System.Reflection;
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
            PlayerLoop.Platform = RuntimePlatform.LinuxPlayer;
        }

        /// <summary>
        /// The lobby, with what the player build holds beside the scene: the view controller and alerts (Resources),
        /// and the store bundle's funds dialog, its parts built in code; then MayanChief opened from it.
        /// </summary>
        void Open(string name, string dialog, Action<GameObject, GameObject> parts, Action<GameServer.StandInServer> before = null)
        {
            lobby = new Game(before: before, scene: () =>
            {
                PlayerLoop.AddResource("Bundles/AssetManifest-Android", new TextAsset("{\"meta\":{},\"bundles\":{\"main\":{\"type\":\"resource\"},\"definitions\":{\"type\":\"resource\"},\"store\":{\"type\":\"resource\"}},\"configs\":{}}"));
                PlayerLoop.AddResource("Prefabs/Views/ViewController", Prefab("ViewController", typeof(ViewController)));
                PlayerLoop.AddResource("Prefabs/Alerts/WaitingAlert", Prefab("WaitingAlert", typeof(WaitingAlert)));
                PlayerLoop.AddResource("Prefabs/Alerts/GenericAlert", Prefab("GenericAlert", typeof(Alert)));
                GameObject prefab = PlayerLoop.NewPrefab(dialog);
                GameObject body = Child(prefab, "Body");
                Child(body, "NP-titleText", typeof(tk2dTextMesh));
                Child(body, "NP-messageText", typeof(tk2dTextMesh));
                Child(body, "NP-closeButton", typeof(ScalingButton));
                parts(prefab, body);
                PlayerLoop.AddResource("Bundles/store/prefabs/Dialogs/" + dialog, prefab);
            });
            game = new SlotGame(lobby, "MayanChief", typeof(MayanChiefSlotsSubView), 30, 0);
        }

        static GameObject Prefab(string name, Type component)
        {
            GameObject prefab = PlayerLoop.NewPrefab(name);
            Child(prefab, "Body/NP-messageText", typeof(tk2dTextMesh));
            prefab.AddComponent(component);
            return prefab;
        }

        static GameObject Child(GameObject parent, string path, Type component = null)
        {
            GameObject child = SlotGame.Child(parent, path);
            if (component != null) child.AddComponent(component);
            return child;
        }

        static void Press(GameObject button)
        {
            typeof(BaseButton).GetMethod("ButtonPressed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button.GetComponent<ScalingButton>(), new object[] { true, true });
        }

        [Fact]
        public void A_spin_the_balance_cannot_pay_sends_no_spin_and_the_insufficient_funds_dialogs_reduce_bet_lowers_the_bet_to_the_balance()
        {
            Open("funds", "InsufficientFundsDialog", (prefab, body) =>
            {
                Child(body, "Base/NP-visitStoreButton", typeof(ScalingButton));
                Child(body, "Base/NP-visitStoreButton/TimerAlertBanner/AlertCountText", typeof(tk2dTextMesh));
                Child(body, "Base/NP-visitStoreButton/TimerAlertBanner", typeof(TimerAlertBanner));
                Child(body, "Base/NP-askFriends", typeof(ScalingButton));
                Child(body, "Base/NP-actionButton", typeof(ScalingButton));
                Child(body, "Base/NP-actionButton/Text", typeof(tk2dTextMesh));
                Child(body, "Base/callToActionText", typeof(tk2dTextMesh));
                prefab.AddComponent<InsufficientFundsDialog>().currencyStacks = Child(prefab, "CurrencyStacks");
            });
            long experience = lobby.Player.Experience;
            long credits = lobby.Player.Credits;
            game.Popsicle.OnBetLinePlus();
            long minimum = game.Popsicle.GetMinimumBet() * 30;
            Assert.True(game.View.GetSpinCost() > minimum);
            PlayerProgressManager.GetInstance().SetCreditsBalance(minimum);   // the player has lost down to a minimum bet's spin

            game.SpinController.SpinButtonPressed();
            InsufficientFundsDialog dialog = null;
            Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as InsufficientFundsDialog) != null), "no funds dialog");
            PlayerLoop.RunFrames(60);
            Assert.Null(game.View.mostRecentResult);
            Assert.Equal(experience, lobby.Player.Experience);
            Assert.Equal(credits, lobby.Player.Credits);
            Assert.Equal(minimum, PlayerProgressManager.GetInstance().creditsBalance);

            Transform reduceBet = dialog.transform.Find("Body/Base/NP-actionButton");
            Assert.Equal("Reduce Bet", reduceBet.Find("Text").GetComponent<tk2dTextMesh>().text);   // the high roller's dialog
            Press(reduceBet.gameObject);
            Assert.Equal(minimum, game.View.GetSpinCost());
            Assert.True(lobby.RunUntil(() => dialog == null), "the dialog did not close");
        }

        [Fact]
        public void A_player_of_the_low_funds_pricing_group_short_of_a_spin_is_offered_the_largest_bundle_whose_buy_goes_unpaid_and_close_closes()
        {
            Open("lowfunds", "LowFundsDialog", (prefab, body) =>
            {
                LowFundsDialog parts = prefab.AddComponent<LowFundsDialog>();
                parts.visitStoreButton = Child(body, "VisitStore", typeof(ScalingButton)).GetComponent<ScalingButton>();
                parts.buyButton = Child(body, "Bundle/Buy", typeof(ScalingButton)).GetComponent<ScalingButton>();
                parts.BundleGameObject = Child(body, "Bundle");
                parts.BaseBundleAmount = Child(body, "Bundle/Base", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
                parts.BonusPercentage = Child(body, "Bundle/Bonus", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
                parts.TotalBundleAmount = Child(body, "Bundle/Total", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
                parts.TotalBundleCost = Child(body, "Bundle/Cost", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
            }, server => server.State.Promos.Add(new { Id = "LowFundsPricingTest2", Group = "New" }));
            // The store of a phone (Google Play), its bundles listed first.
            PlayerLoop.Platform = RuntimePlatform.Android;
            bool listed = false;
            UniversalIAPManager.GetInstance().GetAppStoreInfo(() => listed = true);
            Assert.True(lobby.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            IapProduct largest = UniversalIAPManager.GetInstance().GetStorePurchasableProducts().Last(p => p.ProductType.Equals(IapProductProductTypes.CREDITS));

            PlayerProgressManager.GetInstance().SetCreditsBalance(game.View.GetSpinCost() - 1);
            game.SpinController.SpinButtonPressed();
            LowFundsDialog dialog = null;
            Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as LowFundsDialog) != null && dialog.TotalBundleCost.text == largest.FormattedPrice), "no bundle offered");
            Assert.Equal(Util.formatNumber(largest.CreditsTotal), dialog.TotalBundleAmount.text);

            // Buy: the store answers unpaid, so no chips; the dialog stays.
            long credits = lobby.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;
            Press(dialog.buyButton.gameObject);
            Assert.True(lobby.RunUntil(() => AlertManager.GetInstance().activeDialog is Alert && !(AlertManager.GetInstance().activeDialog is WaitingAlert)), "the unpaid purchase showed no alert");
            Assert.Equal(credits, lobby.Player.Credits);
            Assert.Equal(clientCredits, PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Same(dialog, DialogManager.GetInstance().activeDialog);

            Press(dialog.closeButton);
            Assert.True(lobby.RunUntil(() => dialog == null), "the dialog did not close");
            Assert.Null(DialogManager.GetInstance().activeDialog);
        }
    }
}
