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
        readonly Game game = new Game();

        public StoreJobTests()
        {
            // The alerts of the player build (Resources), plain: a dialog with its body.
            foreach (string alert in new[] { "WaitingAlert", "GenericAlert" })
            {
                GameObject prefab = PlayerLoop.NewPrefab(alert);
                new GameObject("Body").transform.parent = prefab.transform;
                if (alert == "WaitingAlert") prefab.AddComponent<WaitingAlert>(); else prefab.AddComponent<Alert>();
                PlayerLoop.AddResource("Prefabs/Alerts/" + alert, prefab);
            }
            // As the lobby has them: the global event manager (it keeps the network event handler), the effects manager.
            GlobalEventManager.GetInstance();
            EffectsManager.GetInstance<SlotsEffectsManager>();
        }

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void The_store_lists_the_servers_bundles_and_an_unpaid_purchase_gives_no_chips()
        {
            UniversalIAPManager store = UniversalIAPManager.GetInstance();
            bool listed = false;
            store.GetAppStoreInfo(() => listed = true);
            Assert.True(game.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            List<IapProduct> products = store.GetStorePurchasableProducts();
            Assert.Contains(products, p => p.ProductId.EndsWith(".3"));

            long credits = game.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;
            bool bought = false;
            IAPPurchaser.BuyCredits(products.First(p => p.ProductId.EndsWith(".3")), null, () => bought = true);
            Assert.True(game.RunUntil(() => AlertManager.GetInstance().activeDialog is Alert && !(AlertManager.GetInstance().activeDialog is WaitingAlert)));
            Assert.False(bought);
            Assert.Equal(credits, game.Player.Credits);
            Assert.Equal(clientCredits, PlayerProgressManager.GetInstance().creditsBalance);
        }
    }
}
