/*
 * Wraps the shared UnityIAPManager: the constructor initializes it with a consumer and an optional
 * custom module, the Products setter stores the catalogue and registers it, and BuyProduct buys by
 * product id, registering first when the list has changed and IAP is not initialized.
 * isProductConfigDirty tracks whether the current list has been registered since it was last set.
 * The adapter also keeps one spin token per product id and maps the current store type to a Unity
 * IAP store name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DorveRo.Network;
using DorveRo.Purchasing;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityIAPAdapter
{
    private const string SpinTokenSeparator = "SpinToken_";

    private IUnityIAP unityIAP;
    private IList<IapProduct> iapProducts;

    /// <summary>
    /// Starts true so that a purchase before any registration triggers one.
    /// </summary>
    private bool isProductConfigDirty = true;

    private Dictionary<string, string> spinToken = new Dictionary<string, string>();

    public UnityIAPAdapter(IUnityIAPConsumer consumer, IPurchasingModule customPurchasingModule)
    {
        // Create an instance of UnityIAPManager
        unityIAP = DorveRo.Purchasing.Singleton<IUnityIAP, UnityIAPManager>.Instance;

        Trace.TraceInformation("Initialize UnityIAPAdapter with custom module: " + (customPurchasingModule != null ? "true" : "false"));

        // Initialize UnityIAP so it can do all its magic and return a BuyProduct message
        unityIAP.Initialize(consumer, customPurchasingModule);
    }

    public string StoreId
    {
        get
        { 
            switch (AuthenticationUtils.StoreType)
            {
                case StoreType.Apple:
                    return "AppleAppStore";
                case StoreType.GooglePlay:
                    return "GooglePlay";
                case StoreType.Amazon:
                    return "AmazonApps";
                case StoreType.Facebook:
                    return "Facebook";
                default:
                    return "Unknown";
            }
        }
    }

    public string GetSpinToken(string productID)
    {        
        Trace.TraceInformation("getting spin token, productID: {0}", productID);
        // Returns null when the product has no token.
        if (spinToken.ContainsKey(productID))
        {
            return spinToken[productID];
        }
        return null;

    }

    public bool hasSpinToken(string productID)
    {        
        Trace.TraceInformation("looking for spin token, productID: {0}", productID);

        return spinToken.ContainsKey(productID);

    }
    public string addSpinToken(string productID, string token)
    {
        Trace.TraceInformation("adding spin token, productID: {0}, token: {1}", productID, token);
        // The first token for a product is kept: adding "a" then "b" for the same id returns "a"
        // both times.
        if (!spinToken.ContainsKey(productID))
        {
            spinToken.Add(productID, token);
        }
        return spinToken[productID];
    }

    public void removeSpinToken(string productID)
    {
        Trace.TraceInformation("removing spin token, productID: {0}", productID);
        // Removing an id with no token does nothing.
        spinToken.Remove(productID);
    }

    /// <summary>
    /// Buy the product represented by the product ID
    /// </summary>
    public void BuyProduct(IapProduct product)
    {
        string idToPurchase = GetLocalId(product);

        // When the list is not dirty but IAP is still uninitialized, the purchase goes straight to
        // UnityIAP.
        if (isProductConfigDirty && !unityIAP.IsInitialized())
        {
            Trace.TraceInformation("Need to init UnityIAP because the product config was dirty");
            // The purchase runs only from the success callback; on initialization failure it is
            // never attempted. InitializeUnityIAP iterates iapProducts, so Products must be set
            // first.
            InitializeUnityIAP(() => 
            { 
                unityIAP.BuyProduct(idToPurchase); 
            });
        }
        else
        {
            unityIAP.BuyProduct(idToPurchase);
        }
    }

    public void RecoverProduct()
    {
    }

    public IList<IapProduct> Products
    {
        set
        {
            // When IAP is already initialized the new list is only stored and marked dirty;
            // BuyProduct registers it only while IAP is uninitialized.
            isProductConfigDirty = true;

            iapProducts = value;

            // Init if this is first time you received product info
            if (!unityIAP.IsInitialized())
            {
                Trace.TraceInformation("Need to init UnityIAP because products are in and it wasnt initialized");
                InitializeUnityIAP();
            }
        }
    }
        
    private string GetLocalId(IapProduct product)
    {
        return product.ProductId;
    }

    private void InitializeUnityIAP(Action onComplete = null)
    {
        Trace.TraceInformation("************************************* INITIALIZING UNITY IAP *************************************");

        // List of products to pass to UnityIAP
        unityIAP.BeginAddProducts();

        foreach (IapProduct iapProduct in iapProducts)
        {            
            // The product id serves as both the local and the store id, and every product is
            // registered as consumable.
            unityIAP.AddProduct(GetLocalId(iapProduct), iapProduct.ProductId, ProductType.Consumable); /*Default product type for now.  Update if needed*/
        }

        unityIAP.EndAddProducts(
            // Success callback

            delegate() { 
                Trace.TraceInformation("!!!INITIALIZE IAP COMPLETE!!!");

                if (onComplete != null)
                {
                    onComplete(); 
                }
                
                return;
            },
            // Failure callback
            delegate(InitializationFailureReason reason){
                switch (reason)
                {
                    case InitializationFailureReason.PurchasingUnavailable:
                        Trace.TraceInformation("Purchasing Unavailable");
                        break;
                    case InitializationFailureReason.NoProductsAvailable:
                        Trace.TraceInformation("No Products Available");
                        break;
                    case InitializationFailureReason.AppNotKnown:
                        Trace.TraceInformation("Application Not Known");
                        break;
                    default:
                        Trace.TraceInformation("Something else entirely");
                        break;
                }
            }
        );

        // Cleared as soon as registration is requested, whatever its outcome.
        isProductConfigDirty = false;
    }
}
