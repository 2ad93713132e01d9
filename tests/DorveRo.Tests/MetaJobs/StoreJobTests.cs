using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class StoreJobTests : System.IDisposable
    {
        readonly Game game = new Game(platform: RuntimePlatform.Android);   // the store of a phone (Google Play)

        public void Dispose()
        {
            game.Dispose();
            Facebook.Unity.FB.LogOut();   // the SDK's session outlives the game; the next test starts signed out
        }

        List<IapProduct> OpenStore()
        {
            UniversalIAPManager store = UniversalIAPManager.GetInstance();
            bool listed = false;
            store.GetAppStoreInfo(() => listed = true);
            Assert.True(game.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            return store.GetStorePurchasableProducts();
        }

        /// <summary>A finger on the button, once it is on screen and takes input.</summary>
        internal static void Tap(Game game, BaseButton button)
        {
            Assert.True(game.RunUntil(() => button.gameObject.activeInHierarchy && button.IsAcceptingInput && GuiWidgetManager.GetInstance().IsInputEnabled()), button.name + " takes no input");
            RewardsJobTests.Touch(button);
        }

        /// <summary>The store dialog opened by a finger on the button given (the chip meter's, the Home view's STORE card), its list of bundles filled.</summary>
        internal static StoreDialog OpenStoreDialog(Game game, BaseButton button)
        {
            Tap(game, button);
            StoreDialog store = null;
            Assert.True(game.RunUntil(() => (store = DialogManager.GetInstance().activeDialog as StoreDialog) != null
                && store.GetComponentsInChildren<ScalingButton>().Any(b => b.Tag is IapProduct) && GuiWidgetManager.GetInstance().IsInputEnabled()), "the store did not list its bundles (shown: " + DialogManager.GetInstance().activeDialog + ")");
            return store;
        }

        /// <summary>The buy button of the store's bundle whose product id ends so.</summary>
        internal static ScalingButton BuyButton(StoreDialog store, string productIdEnd)
        {
            return store.GetComponentsInChildren<ScalingButton>().Single(b => b.Tag is IapProduct p && p.ProductId.EndsWith(productIdEnd));
        }

        [Fact]
        public void The_chip_meters_buy_opens_the_stores_bundles_whose_buy_is_unpaid_by_default_and_paid_credits_the_bundle_and_offers_the_gift_whose_connect_signs_in_to_Facebook()
        {
            game.ToHome();
            StoreDialog store = OpenStoreDialog(game, UnityEngine.Object.FindObjectOfType<ChipMeter>().transform.Find("Button").GetComponent<BaseButton>());
            List<IapProduct> products = UniversalIAPManager.GetInstance().GetStorePurchasableProducts();
            Assert.Equal(products.Count(p => p.ProductType == IapProductProductTypes.CREDITS), store.GetComponentsInChildren<ScalingButton>().Count(b => b.Tag is IapProduct));
            Assert.EndsWith(".offer.9", UniversalIAPManager.GetInstance().GetSingleOfferProduct().ProductId);   // the single offer, from Purchase/bundles/offer, not in the list
            IapProduct product = products.First(p => p.ProductId.EndsWith(".2"));

            // Unpaid (the store stand-in's answer): an alert, no chips.
            long credits = game.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;
            Tap(game, BuyButton(store, ".2"));
            Alert alert = null;
            Assert.True(game.RunUntil(() => (alert = AlertManager.GetInstance().activeDialog as Alert) != null && !(alert is WaitingAlert)));
            PlayerLoop.RunFrames(30);
            Assert.Equal(credits, game.Player.Credits);
            Assert.Equal(clientCredits, PlayerProgressManager.GetInstance().creditsBalance);
            Tap(game, alert.okButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => AlertManager.GetInstance().activeDialog == null));

            // Paid (the test's own call): the bundle credited, the top bar's meter at the server's chips, then the gift offer.
            Assert.Same(store, DialogManager.GetInstance().activeDialog);
            Tap(game, BuyButton(store, ".2"));
            Assert.True(game.RunUntil(() => FakeStore.AwaitsAnswerForTest(product.ProductId)));
            FakeStore.CompletePurchaseForTest(product.ProductId, PaidPayload(2));
            SuccessfulChipPurchaseDialog celebration = null;
            Assert.True(game.RunUntil(() => (celebration = DialogManager.GetInstance().activeDialog as SuccessfulChipPurchaseDialog) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            Assert.Equal(credits + product.CreditsTotal, game.Player.Credits);
            Tap(game, celebration.okButton.GetComponent<BaseButton>());
            RollUpTextField meter = UnityEngine.Object.FindObjectOfType<ChipMeter>().meterRollUp;
            Assert.True(game.RunUntil(() => meter.displayedValue == game.Player.Credits), "the chip meter does not show the server's chips");

            // The player is not on Facebook: the offer is the connect dialog with the gift's chips (the gift dialog hidden
            // beneath it); its connect signs in and takes both away.
            Dialog connect = null;
            string chips = game.Server.State.Gifts.Values.Single().ToString("#,##0");
            Assert.True(game.RunUntil(() => (connect = DialogManager.GetInstance().activeDialog) != null && connect.GetType().Name == "SendGiftNotConnectedDialog"
                && connect.BodyObject.transform.localScale == Vector3.one && connect.transform.Find("Body/ChipAmountText").GetComponent<tk2dTextMesh>().text == chips), "no gift offer");
            var gift = connect.transform.parent.GetComponentsInChildren<DorveRo.MyVegas.Mobile.Meta.Social.Views.SendGiftDialog>(true).Single();
            Tap(game, connect.transform.Find("Body/ConnectButton").GetComponent<BaseButton>());
            NetworkManager network = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance as NetworkManager;
            Assert.True(game.RunUntil(() => DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.IsLoggedIn
                && network.CredentialsResponse != null && network.IsConnected), "not signed in to Facebook");
            Assert.False(DialogManager.GetInstance().IsDialogInList(gift) || DialogManager.GetInstance().IsDialogInList(connect), "the gift offer is left open");
        }
    
        [Fact]
        public void A_purchase_paid_outside_the_game_is_recovered_when_bought_again_and_credited_once()
        {
            IapProduct product = OpenStore().First(p => p.ProductId.EndsWith(".3"));
            long credits = game.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;

            // The store reports a paid purchase the game did not start (a Google Play receipt that the backend pays).
            string payload = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "json", GameServer.StandInServer.PaidReceiptForTest(3) }, { "signature", "test-signature" } });
            FakeStore.CompletePurchaseForTest(product.ProductId, payload);
            Assert.True(game.RunUntil(() => UniversalIAPManager.GetInstance().outstandingRecoveredPurchases.ContainsKey(product.ProductId)));
            Assert.Equal(credits, game.Player.Credits);

            // Buying that product again redeems the outstanding purchase instead of charging anew.
            bool bought = false;
            IAPPurchaser.BuyCredits(product, null, () => bought = true);
            Assert.True(game.RunUntil(() => game.Player.Credits == credits + product.CreditsTotal));
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == clientCredits + product.CreditsTotal));
            PlayerLoop.RunFrames(60);
            Assert.Equal(credits + product.CreditsTotal, game.Player.Credits);
            Assert.Empty(UniversalIAPManager.GetInstance().outstandingRecoveredPurchases);
            Assert.True(game.RunUntil(() => bought));   // the bonus wheel of the bundle (the store bundle's dialog) opened
        }
    
        static string PaidPayload(int bundleId)
        {
            return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "json", GameServer.StandInServer.PaidReceiptForTest(bundleId) }, { "signature", "test-signature" } });
        }

        [Fact]
        public void A_paid_bundle_opens_the_bonus_wheel_whose_buy_button_buys_the_spin_that_the_server_spins_and_OK_credits()
        {
            // The store from the Home view's STORE card; its bundle with a bonus spin, bought and paid.
            StoreDialog store = OpenStoreDialog(game, game.ToHome().GetComponentsInChildren<HomeCardV2>().Single(c => c.transform.Find("Title").GetComponent<tk2dTextMesh>().text == "STORE").GetComponent<BaseButton>());
            IapProduct product = (IapProduct)BuyButton(store, ".3").Tag;
            long credits = game.Player.Credits;
            Tap(game, BuyButton(store, ".3"));
            Assert.True(game.RunUntil(() => FakeStore.AwaitsAnswerForTest(product.ProductId)));
            FakeStore.CompletePurchaseForTest(product.ProductId, PaidPayload(3));

            // The bonus wheel dialog (the store bundle's) that the paid bundle opens; its buy button, paid by the store.
            BonusPurchaseDialog dialog = null;
            Assert.True(game.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as BonusPurchaseDialog) != null
                && dialog.transform.Find("Body/PreSpin/maxMultiplierText").GetComponent<tk2dTextMesh>().text?.EndsWith("x") == true));   // its wheel built, its top multiplier shown
            Assert.Equal(credits + product.CreditsTotal, game.Player.Credits);
            DorveRo.MyVegas.Mobile.Network.Models.PurchasePackageSpin spun = null;
            EventManager.SpinPurchaseCompleted += (id, package) => spun = package;
            game.Server.State.Random = new System.Random(20261213);   // the server's wheel draw, seeded: a multiplier above 1 (one wedge in ten gains nothing)
            Home.Press(dialog.transform.Find("Body/PreSpin/BuyButton").GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => FakeStore.AwaitsAnswerForTest(product.ProductId)));
            FakeStore.CompletePurchaseForTest(product.ProductId, PaidPayload(3));
            Assert.True(game.RunUntil(() => spun != null));
            Assert.True(spun.PurchaseWheelResult.SpinMultiplier >= 1);
            Assert.Equal(credits + product.CreditsTotal + (long)spun.PurchaseWheelResult.SpinCreditsGained, game.Player.Credits);

            // The wheel stops on the server's multiplier; the summary's OK takes the chips into the balance.
            BaseButton ok = dialog.okButton.GetComponent<BaseButton>();
            Assert.True(game.RunUntil(() => ok.gameObject.activeInHierarchy && ok.IsEnabled));
            Assert.True(PlayerProgressManager.GetInstance().creditsBalance < game.Player.Credits);
            ok.ChangeState(BaseButton.ButtonStateEnum.Pressed);
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == game.Player.Credits));
        }
    }
}
