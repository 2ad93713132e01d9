/*
 * Wraps Unity IAP. Initialize takes a consumer and a purchasing module, and products are added
 * between BeginAddProducts and EndAddProducts, which reports success or an
 * InitializationFailureReason. Products are then bought by id and pending purchases consumed.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace DorveRo.Purchasing
{
    public interface IUnityIAP
    {
        void Initialize(IUnityIAPConsumer consumer, IPurchasingModule customPurchasingModule);
        void BeginAddProducts();
        void ConsumePendingPurchase(Product product);
        void AddProduct(string id, string storeProductId, ProductType type);
        void EndAddProducts(Action onInitializeSuccess, Action<InitializationFailureReason> onInitializeFail = null);
        void BuyProduct(String productId);
        bool IsInitialized();
    }
}
