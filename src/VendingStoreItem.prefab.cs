/*
 * Binds one IapProduct to one store item GameObject. The constructor stores the product, the
 * object and the buy callback, and then Build wires the button, fills the price and credit texts
 * and chooses a bonus icon. A press goes to OnBuy, which logs analytics and then hands the product
 * to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class VendingStoreItem
{
	private System.Action<DorveRo.Network.IapProduct> buyCallback;
	public GameObject gameObject;
	public DorveRo.Network.IapProduct productDetail;

	public VendingStoreItem(DorveRo.Network.IapProduct productDetail, int chipStackValue, GameObject go, System.Action<DorveRo.Network.IapProduct> buyCallback)
	{
		this.productDetail = productDetail;
		this.gameObject = go;
		this.buyCallback = buyCallback;
		this.Build();
	}

	private void Build()
	{
		ScalingButton button = this.gameObject.GetComponent<ScalingButton>();
		// Each VendingStoreItem built on the same GameObject adds another handler, so one press
		// would call OnBuy once per item built on it.
		button.ButtonPressedEvent += new BaseButton.ButtonHandlerDelegate(this.OnBuy);
		button.Tag = this.productDetail;

		tk2dTextMesh buyPrice = this.gameObject.transform.Find("Payout/BuyButton/BuyPriceText").GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(buyPrice, this.productDetail.FormattedPrice);
		tk2dTextMesh baseChips = this.gameObject.transform.Find("Payout/BaseCredits").GetComponent<tk2dTextMesh>();
		tk2dTextMesh chipTotal = this.gameObject.transform.Find("Payout/CreditsTotal").GetComponent<tk2dTextMesh>();
		// Shows the base credits and the bonus percent as "base + percent%", and the total credits
		// separately below.
		tk2dTextMeshUtils.SetText(baseChips, Util.formatNumber(this.productDetail.BaseCredits) + " + " + Util.formatNumber(this.productDetail.BonusCreditsPercent) + "%");
		tk2dTextMeshUtils.SetText(chipTotal, Util.formatNumber(this.productDetail.CreditsTotal));
		GameObject snipe = this.gameObject.transform.Find("BonusSnipe").gameObject;
		GameObject pbwIcon = snipe.transform.Find("PBWIcon").gameObject;
		GameObject dxpIconGo = snipe.transform.Find("DXPIcon").gameObject;
		GameObject txpIconGo = snipe.transform.Find("TXPIcon").gameObject;

		// Spin-enabled products take priority and show the PBW icon, even when they also have an
		// experience multiplier. Otherwise a multiplier duration shows DXP, or TXP when the
		// controller's multiplier is X3. Products with neither hide the whole snipe.
		if (this.productDetail.SpinEnabled)
		{
            snipe.SetActive(true);

            pbwIcon.SetActive(true);
			dxpIconGo.SetActive(false);
			txpIconGo.SetActive(false);
		}
		else if (this.productDetail.ExperienceMultiplierDuration.HasValue)
		{
            snipe.SetActive(true);
			pbwIcon.SetActive(false);
			dxpIconGo.SetActive(true);
			txpIconGo.SetActive(false);
			if (DorveRo.Network.Singleton<DoubleXPController>.Instance.Multiplier == DoubleXPController.ExperienceMultiplier.X3)
			{
				dxpIconGo.SetActive(false);
				txpIconGo.SetActive(true);
			}
		}
		else
		{
			snipe.SetActive(false);
			dxpIconGo.SetActive(false);
			pbwIcon.SetActive(false);
			txpIconGo.SetActive(false);
		}
	}

	public void OnBuy(BaseButton button)
	{
		this.ReportAnalytics();
		// Analytics are logged even when no callback was supplied.
		if (this.buyCallback != null)
		{
			this.buyCallback(this.productDetail);
		}
	}

	private void ReportAnalytics()
	{
		// The price is converted to cents for the events, e.g. 19.99 USD gives 1999.
		int num = Mathf.RoundToInt((float)this.productDetail.USDAmount * 100f);
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Store_BundleClick), new Dictionary<string, string>
        {
            { 
                "st2",
                DorveRo.Analytics.AnalyticsConfig.LastStoreViewSource
            }, 
            { 
                "st3",
                UniversalIAPManager.GetShortProductId(this.productDetail.ProductId)
            }, 
            { 
                "v",
                num.ToString()
            }
        }, new Dictionary<string, string>
        {
            { 
                "GameView",
                ViewManager.GetInstance().GetTopViewName()
            }, 
            { 
                "chips",
                string.Empty + this.productDetail.CreditsTotal
            }
        });
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Adjust_BundleClick));
		// The Adjust click event is always logged, but the Leanplum event is sent only when
		// LEANPLUM_ENABLED is set.
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(DorveRo.Segmentation.LeanplumEventId.Store_BundleClick, new Dictionary<string, object>
            {
                { 
                    "productId",
                    UniversalIAPManager.GetShortProductId(this.productDetail.ProductId)
                }, 
                { 
                            "cents",
                            num
                        }, 
                { 
                            "chips",
                            this.productDetail.CreditsTotal
                        }, 
                { 
                            "view",
                            ViewManager.GetInstance().GetTopViewName()
                        }
            });
		}
	}
}
