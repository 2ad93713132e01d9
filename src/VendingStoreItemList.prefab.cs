/*
 * Fills the serialized purchaseItems slots with the store's purchasable credit products, wrapping
 * each in a VendingStoreItem wired to the given buy callback. It then logs a store-view event
 * carrying the highest bonus percent among the items built, a Facebook "OpenStore" app event and
 * an Adjust view event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VendingStoreItemList : MonoBehaviour
{
	private GameObject storeItemPrefab;
	[SerializeField] private List<GameObject> purchaseItems;

	public void CreateItems(System.Action<DorveRo.Network.IapProduct> buyCallback)
	{
		List<DorveRo.Network.IapProduct> products = UniversalIAPManager.GetInstance().GetStorePurchasableProducts();

        int maxCreditPercent = 0;
        long maxChipTotal = 0;
        int chipStackValue = 0;

        List<DorveRo.Network.IapProduct> orderedChipProducts = products.Where(prod => prod.ProductType.Equals(DorveRo.Network.IapProductProductTypes.CREDITS)).ToList();
        // Credit products are ranked by CreditsTotal in ascending order, and each rank starts at
        // 1. Totals of 5000, 1000 and 20000 get ranks 2, 1 and 3. ToDictionary throws if the list
        // holds the same product twice.
        orderedChipProducts.Sort((x, y) => x.CreditsTotal.CompareTo(y.CreditsTotal));

        Dictionary<DorveRo.Network.IapProduct, int> creditProductIndex = orderedChipProducts.ToDictionary(x => x, y => orderedChipProducts.IndexOf(y) + 1);

        for (int i = 0; i < products.Count; ++i)
        {
            if (products[i].ProductType == DorveRo.Network.IapProductProductTypes.CREDITS)
            {
                if (maxChipTotal < products[i].CreditsTotal)
                {
                    maxChipTotal = products[i].CreditsTotal;
                    ++chipStackValue;
                }

                // The rank from creditProductIndex replaces whatever the running maximum above
                // produced.
                chipStackValue = creditProductIndex[products[i]];

                // i indexes the full product list, non-credit products included, so those products
                // still use up a slot. With [credit, other, credit] and two slots, slot 0 is
                // filled, slot 1 is left unchanged and the third product is dropped.
                if (i < purchaseItems.Count)
                {
                    GameObject item = purchaseItems[i];

                    VendingStoreItem vendingItem = new VendingStoreItem(products[i], chipStackValue, item, buyCallback);
                    // Tracks the highest BonusCreditsPercent among the items actually built; it
                    // stays 0 if none were built.
                    maxCreditPercent = (maxCreditPercent < vendingItem.productDetail.BonusCreditsPercent) ? vendingItem.productDetail.BonusCreditsPercent : maxCreditPercent;
                }
            }
        }
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Store_View), new Dictionary<string, string>
        {
            { 
                "st2",
                DorveRo.Analytics.AnalyticsConfig.LastStoreViewSource
            },
            { 
                "st3",
                DorveRo.Network.IapProductProductTypes.CREDITS.ToString()
            }, 
            { 
                "v",
                maxCreditPercent + string.Empty
            }
        }, new Dictionary<string, string>
        {
            { 
                "GameView",
                ViewManager.GetInstance().GetTopViewName()
            }
        });
		Facebook.Unity.FB.LogAppEvent("OpenStore");
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Adjust_PurchaseView));
	}
}
