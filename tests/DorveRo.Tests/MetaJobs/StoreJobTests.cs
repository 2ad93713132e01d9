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
        }

        List<IapProduct> OpenStore()
        {
            UniversalIAPManager store = UniversalIAPManager.GetInstance();
            bool listed = false;
            store.GetAppStoreInfo(() => listed = true);
            Assert.True(game.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            return store.GetStorePurchasableProducts();
        }

        [Fact]
        public void The_store_lists_the_servers_bundles_and_an_unpaid_purchase_gives_no_chips()
        {
            List<IapProduct> products = OpenStore();
            Assert.Contains(products, p => p.ProductId.EndsWith(".3"));
            Assert.EndsWith(".offer.9", UniversalIAPManager.GetInstance().GetSingleOfferProduct().ProductId);   // the single offer, from Purchase/bundles/offer
            IapProduct product = products.First(p => p.ProductId.EndsWith(".2"));

            long credits = game.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;
            bool bought = false;
            IAPPurchaser.BuyCredits(product, null, () => bought = true);
            Assert.True(game.RunUntil(() => AlertManager.GetInstance().activeDialog is Alert && !(AlertManager.GetInstance().activeDialog is WaitingAlert)));
            Assert.False(bought);
            Assert.Equal(credits, game.Player.Credits);
            Assert.Equal(clientCredits, PlayerProgressManager.GetInstance().creditsBalance);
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
            IapProduct product = OpenStore().First(p => p.ProductId.EndsWith(".3"));
            long credits = game.Player.Credits;
            IAPPurchaser.BuyCredits(product);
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
