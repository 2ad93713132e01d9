using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;


namespace DorveRo.Purchasing {
  /// <summary>
  /// Products are registered between BeginAddProducts and EndAddProducts, buys go through
  /// BuyProduct, and store callbacks are forwarded to the consumer.
  /// </summary>
  public class UnityIAPManager : Singleton<IUnityIAP, UnityIAPManager>, IStoreListener, IUnityIAP {
    public UnityIAPManager() {}
    public void Initialize(IUnityIAPConsumer consumer, IPurchasingModule customPurchasingModule) {
      if (consumer == null) { throw new ArgumentNullException("consumer"); }

      // Starts an empty list, so a purchase begun before a re-initialize is handled as a recovery
      // afterwards.
      sessionPurchases = new List<string>();
      this.consumer = consumer;
      this.customPurchasingModule = customPurchasingModule;
    }

    public void RecoverTransactions() {

    }

    public void BeginAddProducts() {
      if (consumer == null) { throw new InvalidOperationException("Must call Initialize first"); }

      // Each call starts a new product list and drops the controller, so IsInitialized is false
      // until the store calls OnInitialized again.
      products = new List<ProductDefinition>();

      // cancel existing purchase controller
      controller = null;
      // Callbacks registered by an earlier EndAddProducts are dropped here and never fire.
      onInitializeSucceeded = null;
      onInitializeFailed = null;

      // StandardPurchasingModule configuration for google/apple
      var platformModule = StandardPurchasingModule.Instance();

      builder = ConfigurationBuilder.Instance(customPurchasingModule, platformModule);
    }

    public void AddProduct(string id, string storeProductId, ProductType type) {
      if (builder == null) { throw new InvalidOperationException("Must call BeginAddProducts first"); }

      products.Add(new ProductDefinition(id, storeProductId, ProductType.Consumable));
    }

    public void EndAddProducts(Action onSuccess, Action<InitializationFailureReason> onFailure = null) {
      // When already initialized, onSuccess runs immediately and the collected products are not
      // sent to the store.
      if (IsInitialized()) {
        onSuccess.Invoke();
        return;
      }

      // start init if not already in progress
      onInitializeSucceeded = onSuccess;
      onInitializeFailed = onFailure;

      // Requires BeginAddProducts first. Because builder is cleared below, a second call without a
      // new Begin fails here unless initialization has already succeeded.
      builder.AddProducts(products);
      UnityPurchasing.Initialize(this, builder);
      builder = null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
      this.extensions = extensions;
      this.controller = controller;

      // The consumer receives the product list before onSuccess runs.
      consumer.OnReceiveProducts(controller.products);

      // Success clears the failure callback, and failure clears the success one, so at most one
      // fires per attempt.
      onInitializeFailed = null;
      if (onInitializeSucceeded != null) {
        // wait a frame to ensure that the waiting coroutine has fully yielded after the web request (items & purchase) before we try to restart it
        StartCoroutine(WaitFrame(onInitializeSucceeded));
      }
      onInitializeSucceeded = null;

      Trace.TraceInformation("UnityIAPManager initialized successfully");
    }

    System.Collections.IEnumerator WaitFrame(Action onComplete) {
      yield return null;
      onComplete.Invoke();
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
      onInitializeSucceeded = null;

      if (onInitializeFailed != null) {
        onInitializeFailed.Invoke(error);
        onInitializeFailed = null;
      }

      Trace.TraceError("UnityIAPManager intialization failed: {0}", error);
    }

    public void BuyProduct(string productId) {
      if (controller == null) {
        Trace.TraceError("Buy product {0} failed - not initialized", productId);
        return;
      }

      try {
        // find our product based on the product id given
        var product = controller.products.WithID(productId);

        // make sure the product exists and it's available for purchase
        if (product != null && product.availableToPurchase) {
          Trace.TraceInformation("Purchasing productId {0}, storeId {1}", product.definition.id, product.definition.storeSpecificId);

          // add to session purchases since this is a legit purchase
          sessionPurchases.Add(product.definition.storeSpecificId);

          // buy the product
          controller.InitiatePurchase(product);
        }
        else {
          Trace.TraceError("Buy product {0} failed - product not found or is not available for purchase", productId);
        }
      }
      catch (Exception e) {
        Trace.TraceError("Buy product {0} failed - exception during purchase: {1}", productId, e);
      }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason error) {
      // A failed buy is removed so a later delivery of the same store id is treated as a recovery.
      if (sessionPurchases.Contains(product.definition.storeSpecificId)) {
        sessionPurchases.Remove(product.definition.storeSpecificId);
      }

      Trace.TraceError("Buy product {0} failed: {1}", product.definition.id, error);
      consumer.OnPurchaseFailure(product, error);
    }

    /// <summary>
    /// It is MANDATORY to call ConfirmPendingPurchase AFTER any server verification (this is the payment ticket)
    /// Failure to do so will result in a user paying TWICE for their purchase (Android only - iOS is fine)
    /// </summary>
    /// <param name="product">The product which is being recovered AFTER verification</param>
    public void ConsumePendingPurchase(Product product) {
      Action<string> log = (string x) => { Trace.TraceInformation("UniversalIAPManager :PendingPurchaseRecovery: " + x); };
      log("CONFIRMING PURCHASE WITH CONTROLLER: " + product.definition.storeSpecificId + " :: " + product.receipt);
      controller.ConfirmPendingPurchase(product);
    }

    public bool IsInitialized() {
      Trace.TraceInformation("checking if initialized: {0},{1}", controller != null, extensions != null);
      return controller != null && extensions != null;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEventArgs) {
      var product = purchaseEventArgs.purchasedProduct;
      // Pending keeps the purchase open with the store until ConsumePendingPurchase confirms it.
      var returnValue = PurchaseProcessingResult.Pending;

      // callback to finish purchases, either successfully consumed in unity or via calling ConfirmPendingPurchase
      // allow some magic to occur if we are synchronously processing when the callback is triggered
      bool isSync = true;
      // If the consumer calls this before its handler returns, the purchase is reported as
      // Complete in the return value. Any later call confirms through the controller instead.
      Action confirmCallback = () => {
        if (isSync) {
          returnValue = PurchaseProcessingResult.Complete;
        }
        else {
          ConsumePendingPurchase(product);
        }
      };

      // differentiate between session and recovery purchases to prevent accidental message popups
      if (sessionPurchases.Contains(product.definition.storeSpecificId)) {
        Trace.TraceInformation("Buy product {0} succeeded, recipt: {1} : {2}", product.definition.id, product.hasReceipt, product.receipt);
        // Remove drops only one entry, so two outstanding buys of the same product each match one
        // delivery.
        sessionPurchases.Remove(product.definition.storeSpecificId);

        // process the purchase
        consumer.OnPurchaseComplete(product, confirmCallback, isAttemptedForceRecovery: false);
      }
      else {
        Trace.TraceInformation("Recovery of product {0} succeeded, recipt: {1} : {2}", product.definition.id, product.hasReceipt, product.receipt);
        consumer.OnPurchaseRecovered(product, confirmCallback);
      }

      // all purchases process asynchronously in actual purchase flow, synchronously in error flow if an error occurs before completion
      isSync = false;
      return returnValue;
    }

    private IUnityIAPConsumer consumer;
    private IStoreController controller;
    private IExtensionProvider extensions;
    private ConfigurationBuilder builder;
    private Action onInitializeSucceeded;
    private Action<InitializationFailureReason> onInitializeFailed;
    private List<ProductDefinition> products;
    private List<string> sessionPurchases;
    private IPurchasingModule customPurchasingModule;
  }
}
