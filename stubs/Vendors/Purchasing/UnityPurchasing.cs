// Stand-in for Unity IAP (UnityEngine.Purchasing): ConfigurationBuilder, StandardPurchasingModule and
// UnityPurchasing.Initialize. Initialize configures the modules, then talks to the store: the stand-in
// store (FakeStore) unless a module of the game registered a store of its own. The controller it hands to
// OnInitialized holds the products asked for, with the store's metadata; purchases go to the store and its
// answers come back through IStoreListener (ProcessPurchase / OnPurchaseFailed).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine.Purchasing.Extension;
using VendorStandIns;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly List<IPurchasingModule> modules = new List<IPurchasingModule>();
        private readonly HashSet<ProductDefinition> definitions = new HashSet<ProductDefinition>();

        private ConfigurationBuilder(IEnumerable<IPurchasingModule> modules)
        {
            this.modules.AddRange(modules.Where(m => m != null));
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            var all = new List<IPurchasingModule> { first };
            if (rest != null)
                all.AddRange(rest);
            return new ConfigurationBuilder(all);
        }

        public HashSet<ProductDefinition> products { get { return definitions; } }

        internal IList<IPurchasingModule> Modules { get { return modules; } }

        /// <summary>
        /// Products can only be added in bulk here. Unity IAP's builder also has AddProduct for a
        /// single id and type.
        /// </summary>
        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            foreach (ProductDefinition p in products)
                definitions.Add(p);
            return this;
        }
    }

    /// <summary>The platform stores module; in the stand-in it registers the stand-in store.</summary>
    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
                instance = new StandardPurchasingModule();
            return instance;
        }

        public override void Configure()
        {
            RegisterStore(FakeStore.Name, new FakeStore());
        }
    }

    public abstract class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
                throw new ArgumentNullException("listener");
            if (builder == null)
                throw new ArgumentNullException("builder");
            var binder = new StoreBinder();
            foreach (IPurchasingModule module in builder.Modules)
                module.Configure(binder);
            IStore store = binder.Chosen ?? new FakeStore();
            VendorLog.Write("Unity IAP", "Initialize with " + builder.products.Count + " products, store " + store.GetType().Name);
            new PurchasingController(listener, store, builder.products.ToList()).Start();
        }

        private sealed class StoreBinder : IPurchasingBinder
        {
            private IStore fake;
            private IStore custom;

            public IStore Chosen { get { return custom ?? fake; } }

            public void RegisterStore(string name, IStore store)
            {
                if (store == null)
                    return;
                if (store is FakeStore)
                    fake = store;
                else
                    custom = store; // a store the game registers for its platform wins
            }
        }
    }

    internal sealed class PurchasingController : IStoreController, IExtensionProvider, IStoreCallback
    {
        private readonly IStoreListener listener;
        private readonly IStore store;
        private readonly List<ProductDefinition> definitions;
        private ProductCollection collection;
        private bool initialized;

        public PurchasingController(IStoreListener listener, IStore store, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            this.store = store;
            this.definitions = definitions;
            collection = new ProductCollection(definitions.Select(d => new Product(d, new ProductMetadata("", "", "", "", 0m))).ToArray());
        }

        public void Start()
        {
            store.Initialize(this);
            store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(definitions));
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
                return;
            if (!product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            store.Purchase(product.definition, null);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product == null || string.IsNullOrEmpty(product.transactionID))
                return;
            string transactionId = product.transactionID;
            product.receipt = null;
            product.transactionID = null;
            store.FinishTransaction(product.definition, transactionId);
        }

        public void OnProductsRetrieved(List<ProductDescription> descriptions)
        {
            foreach (ProductDescription d in descriptions)
            {
                Product p = collection.WithStoreSpecificID(d.storeSpecificId);
                if (p == null)
                    continue;
                p.metadata = d.metadata;
                p.availableToPurchase = true;
                if (!string.IsNullOrEmpty(d.receipt))
                {
                    p.receipt = FakeStore.UnifiedReceipt(StoreName, d.transactionId, d.receipt);
                    p.transactionID = d.transactionId;
                }
            }
            if (initialized)
                return;
            if (!collection.all.Any(p => p.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            initialized = true;
            listener.OnInitialized(this, this);
        }

        public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
        {
            Product p = collection.WithStoreSpecificID(storeSpecificId);
            if (p == null)
            {
                Debug.LogWarning("Unity IAP: purchase of unknown product " + storeSpecificId);
                return;
            }
            p.receipt = FakeStore.UnifiedReceipt(StoreName, transactionIdentifier, receipt);
            p.transactionID = transactionIdentifier;
            PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(p));
            if (result == PurchaseProcessingResult.Complete)
                ConfirmPendingPurchase(p);
        }

        public void OnPurchaseFailed(PurchaseFailureDescription desc)
        {
            Product p = collection.WithStoreSpecificID(desc.productId) ?? collection.WithID(desc.productId);
            if (p == null)
            {
                Debug.LogWarning("Unity IAP: failed purchase of unknown product " + desc.productId);
                return;
            }
            listener.OnPurchaseFailed(p, desc.reason);
        }

        /// <summary>
        /// The binder drops the name passed to RegisterStore, so a store the game registers is
        /// named by its class name in receipts. Unity IAP puts the registered store name in the
        /// receipt's Store field.
        /// </summary>
        private string StoreName { get { return store is FakeStore ? FakeStore.Name : store.GetType().Name; } }
    }
}
