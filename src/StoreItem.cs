/*
 * Pairs one in-app product with its row in the store and a purchase callback. StoreItemFactory
 * assigns gameObject after construction and subscribes OnBuy to the row's buy button. A press
 * first reports the click to analytics, then passes the product to the callback if one was given.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DorveRo.Analytics;
using DorveRo.Segmentation;

public class StoreItem
{
	private Action<DorveRo.Network.IapProduct> buyCallback;
	
	public GameObject gameObject;
	public DorveRo.Network.IapProduct productDetail;
	
	public StoreItem (DorveRo.Network.IapProduct productDetail, Action<DorveRo.Network.IapProduct> buyCallback)
	{
		this.productDetail = productDetail;
		this.buyCallback = buyCallback;
	}

	public void OnBuy (BaseButton button)
	{		
		// Analytics run before the callback, so the click is logged even when buyCallback is null.
		ReportAnalytics();
		
		if (buyCallback != null)
		{	
			buyCallback(productDetail);
		}
	}
	
	public void SetY (float y)
	{
		// Only the vertical position is kept. x and z are reset to zero and the scale to one, so
		// the row lines up under its parent.
		gameObject.transform.localPosition = new Vector3(0f, y, 0f);
		gameObject.transform.localScale = Vector3.one;
	}

	private void ReportAnalytics ()
	{
		float purchaseAmount = (float)productDetail.USDAmount;
		// The price is converted to whole cents. For example, 4.99 times 100 gives about 498.99997
		// as a float, which RoundToInt turns into 499.
		int scaledPurchaseAmount = Mathf.RoundToInt(purchaseAmount * 100);
		Facebook.Unity.FB.LogAppEvent("AddedToCart", purchaseAmount, null);
		UniversalAnalyticsManager.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Store_BundleClick), 
			new Dictionary<string, string> { { "st2", AnalyticsConfig.LastStoreViewSource }, { "st3", UniversalIAPManager.GetShortProductId(productDetail.ProductId) }, { "v", scaledPurchaseAmount.ToString() } },
			new Dictionary<string, string> { { "GameView", ViewManager.GetInstance().GetTopViewName () }, { "chips", productDetail.CreditsTotal.ToString() } }
		);

        UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Adjust_BundleClick));

        // The Leanplum event repeats the same product id, cents and chips, and is sent only when
        // the config flag is on.
        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            LeanplumManager.Instance.Track(LeanplumEventId.Store_BundleClick, new Dictionary<string, object> { { "productId", UniversalIAPManager.GetShortProductId(productDetail.ProductId) }, { "cents", scaledPurchaseAmount.ToString() }, { "chips", productDetail.CreditsTotal.ToString() }, { "view", ViewManager.GetInstance().GetTopViewName() } });
        }
	}
}
