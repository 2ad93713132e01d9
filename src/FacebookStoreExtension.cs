/*
 * Implements a Unity IAP store on top of Facebook Canvas payments. Initialize keeps the store
 * callback and subscribes to the product-list event; when products arrive they are reported back
 * as USD-priced descriptions and the handler unsubscribes itself. Purchase builds a product page
 * URL, opens the Facebook pay dialog and maps its result to success or a failure reason.
 * FinishTransaction and RetrieveProducts do nothing, so product data arrives only through that
 * event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using System.Linq;
using System.Diagnostics;
using DorveRo.Network;
using MiniJSON;

public class FacebookStoreExtension : AbstractStore
{
  private IStoreCallback callback;

  public override void Initialize(IStoreCallback callback)
  {
      this.callback = callback;
      EventManager.IapProductsRecieved += IAPProductsReceived;  // This event subscribes to iap products after the API call returns.
  }

  private void IAPProductsReceived(List<IapProduct> products)
  {
    // Unsubscribing first means only the first product list is reported to Unity IAP.
    EventManager.IapProductsRecieved -= IAPProductsReceived;

    List<ProductDescription> productDescriptions = products.Select(x => {
        // Title and description are left empty; the formatted price string and the numeric price
        // come from the product.
        return new ProductDescription(x.ProductId, new ProductMetadata(x.FormattedPrice, string.Empty, string.Empty, "USD", x.Price));
    }).ToList();

    callback.OnProductsRetrieved(productDescriptions);
  }

  public override void Purchase(ProductDefinition product, string developerPayload)
  {
      Trace.TraceInformation("Purchase: {0} - {1}", product.id, developerPayload);
      String productId = product.id;
      String productURL = "";
      if( UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer ||
         UnityEngine.Application.platform == RuntimePlatform.WebGLPlayer ) {
           // On Windows and WebGL the product's OGUrl is used, with "comapi" rewritten to
           // "com/api".
           productURL = UniversalIAPManager.GetInstance().GetIAPProductWithIdentifier(productId).OGUrl.Replace("comapi", "com/api");
      } else {
          String webplayer_path = "webplayer/facebook";
          productURL = ConfigManager.Network.GetWebPlayerUrl();
          // The web player URL is cut just after "webplayer/facebook", and "/iap/<lowercased
          // product id>.html" is appended: a product "Gold" ends in
          // webplayer/facebook/iap/gold.html.
          productURL = productURL.Substring(0, productURL.IndexOf( webplayer_path) + webplayer_path.Length);
          productURL = productURL + "/iap/" + productId.ToLower() + ".html";
      }
      Trace.TraceInformation("ProductURL: {0}", productURL);

      FB.Canvas.Pay(
            productURL,  // product URL
            "purchaseitem",  // action type
            1, // quantity
            null,  // quantity_min
            null,  // quantity_max
            null,  // request id (use default)
            null,  // pricepoints_id (use default)
            null,  // test_currency
            // callback methods
            delegate(IPayResult response) {
                Trace.TraceInformation("Response: " + Json.Serialize(response));
                // Checks run in order: cancellation, then an error string, then a non-empty
                // signed_request; anything else counts as a missing receipt.
                if (response.Cancelled) {
                    callback.OnPurchaseFailed(new PurchaseFailureDescription(product.id, PurchaseFailureReason.UserCancelled, "User Canceled"));
                } else if (!string.IsNullOrEmpty(response.Error)) {
                    callback.OnPurchaseFailed(new PurchaseFailureDescription(productId, PurchaseFailureReason.Unknown, response.Error));
                } else if (response.ResultDictionary.ContainsKey("signed_request") && !string.IsNullOrEmpty((string) response.ResultDictionary [ "signed_request" ])) {
                    // The signed_request becomes the receipt and the raw result is passed as the
                    // transaction identifier.
                    callback.OnPurchaseSucceeded(productId, (string) response.ResultDictionary["signed_request"], response.RawResult);
                } else {
                    callback.OnPurchaseFailed(new PurchaseFailureDescription(productId, PurchaseFailureReason.SignatureInvalid, "Receipt missing for productID[" + productId + "]"));
                }
                return;
            }
        );

  }

  public override void FinishTransaction(ProductDefinition product, string transactionId)
  {
  }

  public override void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
  {
  }
}
