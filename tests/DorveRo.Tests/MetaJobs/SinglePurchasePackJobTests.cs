/*
 * Sets up an Android game whose server starts a level 2 player with no purchases in the SPPDeco3
 * promo's "on" group, then checks the single purchase pack it offers. The test first waits for the
 * store listing and the IAP setup, then reads the pack's product, its decoration and its time
 * left. It then opens the pack's dialog from the Home view's top bar, answers the store's purchase
 * with a paid receipt, and checks that the server credits the pack and the client's balance
 * follows.
 */
using System.Collections.Generic;
using DorveRo.Network;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class SinglePurchasePackJobTests : System.IDisposable
    {
        readonly Game game = new Game(before: server =>
        {
            // Experience at the start of level 2 makes the player exactly level 2.
            server.State.NewPlayerExperience = GameServer.Player.ExperienceBegin(2);   // a level 2 player, who never paid
            server.State.Promos.Add(new { Id = "SPPDeco3", Group = "on", Duration = "02:00:00", Enabled = "true" });
        }, platform: RuntimePlatform.Android);

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void A_level_2_player_in_the_pack_promo_is_offered_the_first_payer_bundle_and_a_paid_buy_from_its_dialog_credits_it()
        {
            bool listed = false;
            // The callback only sets a flag; the next line waits for both the listing and the IAP
            // initialization before the pack is read.
            UniversalIAPManager.GetInstance().GetAppStoreInfo(() => listed = true);
            Assert.True(game.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            SinglePurchasePackController packs = DorveRo.Network.Singleton<SinglePurchasePackController>.Instance;
            SPPOption offer = packs.GetSinglePurchasePackProduct();
            Assert.True(offer.Active);
            Assert.Equal(IapProductDecorationTypes.FIRST_PAYER_NONMON, offer.Product.DecorationType);
            Assert.InRange(packs.GetTimeRemaining().TotalMinutes, 9, 10);
            // The pack's product is not among the store's purchasable products, so the dialog is
            // the way to buy it.
            Assert.DoesNotContain(offer.Product, UniversalIAPManager.GetInstance().GetStorePurchasableProducts());

            // The pack's dialog (the store bundle's) from the Home view's top bar's deal button; its buy button, paid by the store.
            game.ToHome();
            // Each pack dialog the Home view opens by itself is closed, and the loop waits until
            // it is no longer active, so the dialog found below is the one the meter opens.
            while (DialogManager.GetInstance().activeDialog is SinglePurchasePackDialog shown)   // the Home view's own offer of it, closed
            {
                Home.Press(shown.closeButton.GetComponent<BaseButton>());
                Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog != shown));
            }
            SinglePurchasePackDialog dialog = null;
            Home.Press(UnityEngine.Object.FindObjectOfType<SinglePurchaseMeter>().BodyObject.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as SinglePurchasePackDialog) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            long credits = game.Player.Credits;
            Home.Press(dialog.BuyButtonObject.GetComponent<BaseButton>());
            // The purchase is completed only once the fake store is waiting on this product.
            Assert.True(game.RunUntil(() => FakeStore.AwaitsAnswerForTest(offer.Product.ProductId)));
            // The store's payload is a JSON object holding the server's paid receipt under "json"
            // and a signature.
            string payload = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "json", GameServer.StandInServer.PaidReceiptForTest(6) }, { "signature", "test-signature" } });
            FakeStore.CompletePurchaseForTest(offer.Product.ProductId, payload);

            // Credits must rise by exactly the product's CreditsTotal.
            Assert.True(game.RunUntil(() => game.Player.Credits == credits + offer.Product.CreditsTotal));
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog is BonusPurchaseDialog));   // the bundle's bonus wheel
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == game.Player.Credits));
        }
    }
}
