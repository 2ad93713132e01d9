// Stand-in for Unity IAP (UnityEngine.Purchasing): the store behind the stand-in. There is no payment
// service: every purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) on the next frame. Products are
// described with their id as title and no price (the game then keeps its server prices).
// Only a test's own call can make a purchase paid: FakeStore.CompletePurchaseForTest(productId); nothing in
// the stand-in or the game's start calls it. Called while the game's purchase of that product waits for its
// answer (the same frame as InitiatePurchase; AwaitsAnswerForTest tells), it answers that purchase as paid instead. A paid purchase
// stays pending (its receipt comes back with the products on the next initialization) until the game
// confirms it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine.Purchasing.Extension;
using VendorStandIns;

namespace UnityEngine.Purchasing
{
    public class FakeStore : IStore
    {
        public const string Name = "fake";

        private sealed class Pending
        {
            public string productId;
            public string transactionId;
            public string payload;
        }

        // unfinished (paid, not yet confirmed) purchases, kept for the whole run like a store account
        private static readonly List<Pending> pending = new List<Pending>();
        private static FakeStore current;

        private IStoreCallback callback;
        private readonly HashSet<string> known = new HashSet<string>();
        // purchases asked for and not yet answered
        private readonly HashSet<string> inFlight = new HashSet<string>();

        public void Initialize(IStoreCallback callback)
        {
            this.callback = callback;
            current = this;
        }

        public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
        {
            var descriptions = new List<ProductDescription>();
            foreach (ProductDefinition p in products)
            {
                known.Add(p.storeSpecificId);
                Pending open;
                lock (pending)
                    open = pending.FirstOrDefault(x => x.productId == p.storeSpecificId);
                var metadata = new ProductMetadata("", p.id, "", "USD", 0m);
                descriptions.Add(open != null
                    ? new ProductDescription(p.storeSpecificId, metadata, open.payload, open.transactionId)
                    : new ProductDescription(p.storeSpecificId, metadata));
            }
            IStoreCallback cb = callback;
            VendorDispatcher.Post(() => cb.OnProductsRetrieved(descriptions));
        }

        public void Purchase(ProductDefinition product, string developerPayload)
        {
            VendorLog.Write("Unity IAP", "Purchase " + product.storeSpecificId + ": no payment service, the answer is unpaid");
            IStoreCallback cb = callback;
            string id = product.storeSpecificId;
            inFlight.Add(id);
            VendorDispatcher.Post(() =>
            {
                if (inFlight.Remove(id))
                    cb.OnPurchaseFailed(new PurchaseFailureDescription(id, PurchaseFailureReason.PaymentDeclined, "No payment service in the stand-in store"));
            });
        }

        public void FinishTransaction(ProductDefinition product, string transactionId)
        {
            lock (pending)
                pending.RemoveAll(x => x.transactionId == transactionId);
            VendorLog.Write("Unity IAP", "FinishTransaction " + (product != null ? product.storeSpecificId : "?") + " " + transactionId);
        }

        /// <summary>
        /// FOR TESTS ONLY: the store reports a paid purchase of productId (its store-specific id) to the game,
        /// as if the player had paid, with 'payload' as the store's receipt payload (a Google-Play-like JSON
        /// by default). A purchase of that product still waiting for its answer gets this one instead of
        /// "unpaid"; otherwise the game sees a purchase it did not start (a recovered one). Returns the
        /// transaction id. Needs an initialized store that knows the product.
        /// </summary>
        public static string CompletePurchaseForTest(string productId, string payload = null)
        {
            FakeStore store = current;
            if (store == null || store.callback == null)
                throw new InvalidOperationException("FakeStore: Unity IAP is not initialized");
            if (!store.known.Contains(productId))
                throw new ArgumentException("FakeStore: unknown product " + productId, "productId");
            string transactionId = "fake." + Guid.NewGuid().ToString("N");
            if (payload == null)
            {
                var purchase = new Dictionary<string, object>
                {
                    { "orderId", transactionId },
                    { "productId", productId },
                    { "purchaseTime", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds },
                    { "purchaseState", 0L },
                    { "purchaseToken", Guid.NewGuid().ToString("N") },
                };
                payload = MiniJSON.Json.Serialize(new Dictionary<string, object>
                {
                    { "json", MiniJSON.Json.Serialize(purchase) },
                    { "signature", "" },
                });
            }
            lock (pending)
                pending.Add(new Pending { productId = productId, transactionId = transactionId, payload = payload });
            store.inFlight.Remove(productId);
            store.callback.OnPurchaseSucceeded(productId, payload, transactionId);
            return transactionId;
        }

        /// <summary>
        /// FOR TESTS ONLY: the game's purchase of productId waits for the store's answer (which
        /// CompletePurchaseForTest may then give as paid).
        /// </summary>
        public static bool AwaitsAnswerForTest(string productId)
        {
            return current != null && current.inFlight.Contains(productId);
        }

        /// <summary>FOR TESTS ONLY: a fresh device's store: no pending purchase, no initialized store.</summary>
        public static void ResetForTest()
        {
            lock (pending)
                pending.Clear();
            current = null;
        }

        /// <summary>The unified receipt Unity IAP gives the game: Store, TransactionID and the store's Payload.</summary>
        internal static string UnifiedReceipt(string store, string transactionId, string payload)
        {
            return MiniJSON.Json.Serialize(new Dictionary<string, object>
            {
                { "Store", store },
                { "TransactionID", transactionId },
                { "Payload", payload },
            });
        }
    }
}
