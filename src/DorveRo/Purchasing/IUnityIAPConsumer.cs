/*
 * Receives Unity IAP results: the product list, completed and recovered purchases (each with a
 * callback to signal that consumption is done), and failures with their reason.
 */
using System;
using UnityEngine.Purchasing;

namespace DorveRo.Purchasing
{
    public interface IUnityIAPConsumer
    {
        void OnReceiveProducts(ProductCollection productCollection);
        void OnPurchaseComplete(Product product, Action onConsumptionComplete, bool isAttemptedForceRecovery = false);
        void OnPurchaseRecovered(Product product, Action onConsumptionComplete);
        void OnPurchaseFailure(Product product, PurchaseFailureReason error);
    }
}
