/*
 * MonoBehaviour that fills its own transform with rows for credit products. coLoad records the
 * bundle name and then runs coLoadPrefabsAndCreateList. That coroutine loads the item prefab and
 * then five decoration prefabs from the bundle one after another, registering each with a
 * StoreItemFactory. CreateItems then stacks one row per credit product and logs the store-view
 * analytics. The factory is created in the first load callback, and every later callback and
 * CreateItems use it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using DorveRo.Analytics;
using DorveRo.Network;
using DorveRo.Segmentation;

public class StoreItemList : MonoBehaviour
{
	private const float ITEM_SPACING = 145f;
	
	/// <summary>
	/// Set by coLoad before any loading starts. Every prefab path below is looked up in this
	/// bundle.
	/// </summary>
	private string bundleName;
	private StoreItemFactory itemFactory;
	
	private IEnumerator coLoadPrefabsAndCreateList(Action<DorveRo.Network.IapProduct> buyCallback, SpriteDataReferences sprDataRefs = null)
	{
		// load item prefab
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/StoreItem", (GameObject prefab) =>
		                                                                              {
			// A new factory replaces any earlier one each time the list is loaded. The optional
			// sprite references, or null, go to every instantiation.
			itemFactory = new StoreItemFactory(prefab, sprDataRefs);
		}, false, false, false, true);
		
		// load basic container prefab
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/BasicContainer", (GameObject prefab) =>
		                                                                              {
			itemFactory.AddDecorationContainer(DorveRo.Network.IapProductDecorationTypes.NONE, prefab);
		}, false, false, false, true);

		// load best value container prefab
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/BestValueContainer", (GameObject prefab) =>
		                                                                              {
			itemFactory.AddDecorationContainer(DorveRo.Network.IapProductDecorationTypes.BEST_VALUE, prefab);
		}, false, false, false, true);

		// load most popular container prefab
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/MostPopularContainer", (GameObject prefab) =>
		                                                                              {
			itemFactory.AddDecorationContainer(DorveRo.Network.IapProductDecorationTypes.MOST_POPULAR, prefab);
		}, false, false, false, true);
		
		// load spin decoration prefab
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, "prefabs/Widgets/BonusSpinIcon", (GameObject prefab) =>
		                                                                              {
			itemFactory.AddDecorationContainer(DorveRo.Network.IapProductDecorationTypes.BONUS_PURCHASE_SPIN, prefab);
		}, false, false, false, true);
		
		// load double XP decoration prefab
		string doubleXPIconPath = DoubleXPController.Instance.Multiplier == DoubleXPController.ExperienceMultiplier.X3 ? "prefabs/Widgets/TripleXPIcon" : "prefabs/Widgets/DoubleXPIcon";
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, doubleXPIconPath, (GameObject prefab) =>
		                                                                              {
			itemFactory.AddDecorationContainer(DorveRo.Network.IapProductDecorationTypes.DOUBLE_XP, prefab);
		}, false, false, false, true);
		
		// Rows are created only after all six loads have been yielded, so every container is
		// registered before the factory uses it.
		CreateItems(buyCallback);
	}
	
	private void CreateItems (Action<DorveRo.Network.IapProduct> buyCallback)
	{
		List<DorveRo.Network.IapProduct> purchasableProducts = UniversalIAPManager.GetInstance().GetStorePurchasableProducts();
		
		// i counts only the credit rows, so skipped products leave no gaps. Row i sits at y = -145
		// * i, which puts the third credit row at -290.
		int i = 0;
		foreach (DorveRo.Network.IapProduct product in purchasableProducts)
		{
			// only allow credit purchase items
			if (product.ProductType == IapProductProductTypes.CREDITS)
			{
				StoreItem item = itemFactory.Create(this.transform, product, buyCallback);
				item.SetY(i*-ITEM_SPACING);
				i++;
			}
		}

		// The view events are sent after the rows are built, even when no credit product was
		// found.
		UniversalAnalyticsManager.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Store_View), 
			new Dictionary<string, string> { { "st2", AnalyticsConfig.LastStoreViewSource }, { "st3", IapProductProductTypes.CREDITS.ToString() } },
			new Dictionary<string, string> { { "GameView", ViewManager.GetInstance().GetTopViewName() } }
		);

		Facebook.Unity.FB.LogAppEvent("OpenStore");


        UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Adjust_PurchaseView));

        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            LeanplumManager.Instance.Track(LeanplumEventId.Store_View, new Dictionary<string, object> { { "view", ViewManager.GetInstance().GetTopViewName() } });
        }
	}

	/// <summary>
	/// This overload passes no sprite references, so the factory receives null.
	/// </summary>
	public IEnumerator coLoad(Action<DorveRo.Network.IapProduct> buyCallback, string bundleName)
	{
		this.bundleName = bundleName;
		
		yield return StartCoroutine(coLoadPrefabsAndCreateList(buyCallback));
	}
	
	public IEnumerator coLoad(Action<DorveRo.Network.IapProduct> buyCallback, string bundleName, SpriteDataReferences sprDataRefs)
	{
		this.bundleName = bundleName;
		
		yield return StartCoroutine(coLoadPrefabsAndCreateList(buyCallback, sprDataRefs));
	}
}
