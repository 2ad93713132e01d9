/*
 * Store offer card: Awake looks up each child widget once, and callers then fill in loyalty,
 * snipe, VIP, burst, buy-button and chip-count content through the setters. The setters read
 * fields that Awake assigns, so they must run after Awake. Each visibility setter calls SetActive
 * only when the child's own active flag differs from the request. Text setters hand the string to
 * the child component. The two chip counters are localized through DynamicTranslate, and their
 * "{0}" parameter holds "0" until a setter replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Store offer card. Finds its parts by child name in Awake, so every named child must exist in the
/// prefab.
/// </summary>
public class StoreCard : MonoBehaviour
{
	private StoreBonusLoyalty m_bonusLoyalty;

	private StoreSnipeBanner m_cornerSnipeBanner;

	private StoreVIPBanner m_vipBanner;

	private StoreCardBurst m_cardBurst;

	private ScalingButton m_buyButton;

	private GameObject m_baseChipsTextGameObject;

	private DynamicTranslate m_baseChipsTextTranslator;

	private DynamicTranslate m_totalChipsTextTranslator;

	private void Awake()
	{
		// One local is reused for each lookup; only the component found on each child is kept.
		GameObject childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "NP-StoreBonusLoyalty");
		m_bonusLoyalty = childGameObjectByName.GetComponent<StoreBonusLoyalty>();
		childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "NP-StoreSnipeBanner");
		m_cornerSnipeBanner = childGameObjectByName.GetComponent<StoreSnipeBanner>();
		childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "NP-StoreVIPBanner");
		m_vipBanner = childGameObjectByName.GetComponent<StoreVIPBanner>();
		childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "NP-StoreCardBurst");
		m_cardBurst = childGameObjectByName.GetComponent<StoreCardBurst>();
		childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "NP-BuyButton");
		m_buyButton = childGameObjectByName.GetComponent<ScalingButton>();
		// The base chips GameObject is stored because SetBonusChipTextVisible toggles it, while
		// the total chips object is needed only to build its translator.
		m_baseChipsTextGameObject = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "BaseChipsText");
		m_baseChipsTextTranslator = DynamicTranslate.Add(m_baseChipsTextGameObject, "STORE_CHIPS_BASE", new Dictionary<string, string> { { "{0}", "0" } });
		childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "TotalChipsText");
		m_totalChipsTextTranslator = DynamicTranslate.Add(childGameObjectByName, "STORE_CHIPS_TOTAL", new Dictionary<string, string> { { "{0}", "0" } });
	}

	public void SetBonusLoyaltyVisible(bool isVisible)
	{
		// activeSelf is the object's own flag, so a card whose parent is inactive still compares
		// correctly and skips a SetActive call that would change nothing.
		if (m_bonusLoyalty.gameObject.activeSelf != isVisible)
		{
			m_bonusLoyalty.gameObject.SetActive(isVisible);
		}
	}

	public void SetBonusLoyaltyAmount(int bonusAmount)
	{
		m_bonusLoyalty.SetBonusLoyaltyAmount(bonusAmount);
	}

	public void SetCornerSnipeBannerVisible(bool isVisible)
	{
		if (m_cornerSnipeBanner.gameObject.activeSelf != isVisible)
		{
			m_cornerSnipeBanner.gameObject.SetActive(isVisible);
		}
	}

	public void SetCornerSnipeBannerText(string text)
	{
		m_cornerSnipeBanner.SetBannerText(text);
	}

	public void SetVipBannerVisible(bool isVisible)
	{
		if (m_vipBanner.gameObject.activeSelf != isVisible)
		{
			m_vipBanner.gameObject.SetActive(isVisible);
		}
	}

	/// <summary>
	/// For example, 25 gives "+25% VIP BONUS".
	/// </summary>
	public void SetVipBonusPercent(int vipBonusPercent)
	{
		SetVipBannerText("+" + vipBonusPercent + "% VIP BONUS");
	}

	public void SetVipBannerText(string text)
	{
		m_vipBanner.SetVipBannerText(text);
	}

	public void SetCardBurstVisible(bool isVisible)
	{
		if (m_cardBurst.gameObject.activeSelf != isVisible)
		{
			m_cardBurst.gameObject.SetActive(isVisible);
		}
	}

	public void SetCardBurstText(string topLine, string bottomLine)
	{
		m_cardBurst.SetBurstText(topLine, bottomLine);
	}

	public void SetBuyButtonText(string text)
	{
		m_buyButton.SetButtonText(text);
	}

	/// <summary>
	/// Clears earlier handlers first, so only the latest handler runs on a press.
	/// </summary>
	public void SetBuyButtonPressEvent(BaseButton.ButtonHandlerDelegate onPressHandler)
	{
		m_buyButton.ClearButtonPressedEvent();
		m_buyButton.ButtonPressedEvent += onPressHandler;
	}

	public void SetBonusChipTextVisible(bool isVisible)
	{
		// This toggles the BaseChipsText object, not the loyalty widget.
		if (m_baseChipsTextGameObject.activeSelf != isVisible)
		{
			m_baseChipsTextGameObject.SetActive(isVisible);
		}
	}

	/// <summary>
	/// Replaces the whole parameter map before relocalizing. The "{0}" key must match the
	/// placeholder in STORE_CHIPS_BASE.
	/// </summary>
	public void SetBaseChipAmount(int baseChips)
	{
		m_baseChipsTextTranslator.LocalizationParams = new Dictionary<string, string> { { "{0}", baseChips.ToString() } };
		m_baseChipsTextTranslator.Relocalize();
	}

	public void SetTotalChipAmount(int totalChips)
	{
		// Works like SetBaseChipAmount. int.ToString uses the default format, so 1500 becomes
		// "1500" with no digit grouping.
		m_totalChipsTextTranslator.LocalizationParams = new Dictionary<string, string> { { "{0}", totalChips.ToString() } };
		m_totalChipsTextTranslator.Relocalize();
	}
}
