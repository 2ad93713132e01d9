using System;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Purchases;
using DorveRo.Network;
using IapProduct = DorveRo.Network.IapProduct;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// Each public method only builds a request and wraps it in a Transaction. The Transaction is
    /// returned to the caller, who decides when to run it.
    /// </summary>
    public class PurchaseController : ApiController
    {
        public PurchaseController(string path) : base(path)
        {
        }

        /// <summary>
        /// Requests all information about the available Bundles for the user.
        /// 
        /// Used for showing all available bundles in the game. This is the same information that is available at 
        /// the /purchase-bundles url for the website.
        /// </summary>
        public Transaction<StoreBundles> GetBundles(IapProduct.PurchaseBundlesType bundlesType = IapProduct.PurchaseBundlesType.Normal)
        {
            // Every bundle type requests the same "bundles/store" path, whatever bundlesType is.
            RequestBuilder request = RequestBuilder.Get(GetPath("bundles/store"));
            // The bundle, offer and store-validation calls pass Bootstrap.Instance.StartUp along
            // with the request.
            return new Transaction<StoreBundles>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// Requests all information about offer bundles for the user.
        ///
        /// Used for showing all available offer bundles in the game. This is the same information
        /// that is available at the /purchase-offer-bundles url for the website.
        /// </summary>
        public Transaction<OfferBundles> GetOffer()
        {
            RequestBuilder request = RequestBuilder.Get(GetPath("bundles/offer"));
            return new Transaction<OfferBundles>(request, Bootstrap.Instance.StartUp);
        }

        public Transaction<AllPurchaseBundles> GetAllBundles()
        {
            RequestBuilder request = RequestBuilder.Get(GetPath("bundles/all"));
            return new Transaction<AllPurchaseBundles>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// Validates a purchase from a user on IAP Purchase processors.
        /// </summary>
        public Transaction<PurchaseResponse> PostPurchase(IJsonSerializable purchaseRequest)
        {
            string endpoint;
            // The concrete request type alone chooses the store path. A request that matches none
            // of the three types never reaches the server.
            if (purchaseRequest is PurchaseRequestApple)
            {
                endpoint = "apple";
            }
            else if (purchaseRequest is PurchaseRequestGoogle)
            {
                endpoint = "google";
            }
            else if (purchaseRequest is PurchaseRequestAmazon)
            {
                endpoint = "amazon";
            }
            else
            {
                // Any other IJsonSerializable is rejected here with the runtime type in the
                // message. A null request throws from the GetType call instead.
                throw new ArgumentException("Invalid purchase request type: " + purchaseRequest.GetType());
            }

            RequestBuilder request = RequestBuilder.Post(GetPath(endpoint), purchaseRequest);
            return new Transaction<PurchaseResponse>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// Validates a purchase from a user on Facebook store.
        /// </summary>
        public Transaction<PurchaseResponse> PostPurchase(string purchaseReceipt)
        {
            // Facebook receipts arrive as a raw string rather than a typed request, so they go
            // through this overload and not the type switch.
            RequestBuilder request = RequestBuilder.Post(GetPath("facebook"), purchaseReceipt);
            return new Transaction<PurchaseResponse>(request, Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// Validates a purchase from a user on Ios.
        /// </summary>

        public Transaction<PurchasePackageSpin> PostSpinPurchase(PurchaseSpinRequestApple purchaseRequest)
        {
            // The spin purchase overloads are chosen at compile time from the static request type.
            // Each one posts to its own store-specific path.
            RequestBuilder request = RequestBuilder.Post(GetPath("PurchaseSpinApple"), purchaseRequest);
            return new Transaction<PurchasePackageSpin>(request, Bootstrap.Instance.StartUp);
        }

        public Transaction<PurchasePackageSpin> PostSpinPurchase(PurchaseSpinRequestGoogle purchaseRequest)
        {
            RequestBuilder request = RequestBuilder.Post(GetPath("PurchaseSpinGoogle"), purchaseRequest);
            return new Transaction<PurchasePackageSpin>(request, Bootstrap.Instance.StartUp);
        }

        public Transaction<PurchasePackageSpin> PostSpinPurchase(PurchaseSpinRequestAmazon purchaseRequest)
        {
            RequestBuilder request = RequestBuilder.Post(GetPath("PurchaseSpinAmazon"), purchaseRequest);
            return new Transaction<PurchasePackageSpin>(request, Bootstrap.Instance.StartUp);
        }

        public Transaction<PurchasePackageSpin> GetPendingPurchaseSpin()
        {
            // This is a POST even though the method name reads as a fetch.
            RequestBuilder request = RequestBuilder.Post(GetPath("PendingPurchaseSpin"));
            return new Transaction<PurchasePackageSpin>(request, Bootstrap.Instance.StartUp);
        }

        public Transaction<DorveRo.Network.Models.Common> ClaimPurchaseSpin()
        {
            // The reply carries only the common response model, with no spin package data.
            RequestBuilder request = RequestBuilder.Post(GetPath("ClaimPurchaseSpin"));
            return new Transaction<DorveRo.Network.Models.Common>(request, Bootstrap.Instance.StartUp);
        }
    }
}
