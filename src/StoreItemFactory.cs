/*
 * Builds store rows from one item prefab and a table of decoration prefabs. Create instantiates
 * the prefab with the placeholder sprite references and parents it. It then fills in the price and
 * credit texts, hooks the buy button to the StoreItem, and wraps the row in a decoration
 * container. Containers have to be registered through AddDecorationContainer before Create is
 * called. If no container is registered for the chosen decoration type, the row gets no container.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoreItemFactory
{
	private GameObject itemPrefab;
	private SpriteDataReferences spriteDataRefs;
	/// <summary>
	/// Keyed by the decoration type cast to int. Registering a second prefab for the same type
	/// replaces the first one.
	/// </summary>
	private Dictionary<int, GameObject> decorationContainers;
	/// <summary>
	/// When set, every row uses the NONE container. The spin and XP icons are still chosen from the
	/// product's own flags.
	/// </summary>
	public bool useBasicContainerOnly = false;

	public StoreItemFactory (GameObject prefab)
	{
		decorationContainers = new Dictionary<int, GameObject>();
		itemPrefab = prefab;
		// Null sprite references are passed as they are to InstantiateWithPlaceholders.
		spriteDataRefs = null;
	}
	
	public StoreItemFactory (GameObject prefab, SpriteDataReferences sprDataRefs) :
		this(prefab)
	{
		spriteDataRefs = sprDataRefs;
	}

	public StoreItem Create (Transform parent, DorveRo.Network.IapProduct product, Action<DorveRo.Network.IapProduct> buyCallback)
	{
		StoreItem item = new StoreItem(product, buyCallback);
		item.gameObject = SpriteCollectionRefUtil.InstantiateWithPlaceholders(itemPrefab, spriteDataRefs);
		item.gameObject.transform.parent = parent;

		SetupBuyButton(item);
		SetupDetails(item);
		AddContainerTo(item);

		return item;
	}

	private GameObject AddContainerTo (StoreItem item)
	{
		// create a store container under item.gameObject that contains any decorations
		GameObject container = null;
		GameObject spinDecoration = null;
		GameObject doubleXPDecoration = null;
		DorveRo.Network.IapProductDecorationTypes decorationType = DorveRo.Network.IapProductDecorationTypes.NONE;
		
		if (useBasicContainerOnly)
		{
			decorationType = DorveRo.Network.IapProductDecorationTypes.NONE;
		}
		else
		{
			decorationType = item.productDetail.DecorationType;
		}

		GameObject spinContainer;
		if (item.productDetail.SpinEnabled && decorationContainers.TryGetValue ((int)DorveRo.Network.IapProductDecorationTypes.BONUS_PURCHASE_SPIN, out spinContainer))
		{
			spinDecoration = SpriteCollectionRefUtil.InstantiateWithPlaceholders(spinContainer, spriteDataRefs);		
		}

		GameObject doubleXPContainer;
		// A row never gets both icons. The double XP icon is only considered when no spin icon was
		// made, and only when the product has an experience multiplier duration.
		if (spinDecoration == null && item.productDetail.ExperienceMultiplierDuration != null && decorationContainers.TryGetValue ((int)DorveRo.Network.IapProductDecorationTypes.DOUBLE_XP, out doubleXPContainer))
		{
			doubleXPDecoration = SpriteCollectionRefUtil.InstantiateWithPlaceholders(doubleXPContainer, spriteDataRefs);	
		}

		GameObject decorationContainer;
		if (decorationContainers.TryGetValue ((int)decorationType, out decorationContainer))
		{
			container = SpriteCollectionRefUtil.InstantiateWithPlaceholders(decorationContainer, spriteDataRefs);
		}
		
		// With no container, the method returns null and Create ignores the result.
		if (container != null)
		{	
			container.transform.parent = item.gameObject.transform;

			if (spinDecoration != null)
			{
				spinDecoration.transform.parent = container.transform;
				// Both icons go to the same fixed spot on the left of the container. Whichever one
				// is attached, the children of the container's "Burst" child are hidden.
				spinDecoration.transform.localPosition = new Vector3(-780f, 5f, -5f);
				spinDecoration.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
				Transform burstDeco = container.transform.FindChild("Burst");
				if (burstDeco != null)
				{
					foreach (Transform child in burstDeco)
					{
						child.gameObject.SetActive(false);
					}
				}
			}
			else if (doubleXPDecoration != null)
			{
				doubleXPDecoration.transform.parent = container.transform;
				doubleXPDecoration.transform.localPosition = new Vector3(-780f, 5f, -5f);
				doubleXPDecoration.transform.localScale = new Vector3(1f, 1f, 1f);
				Transform burstDeco = container.transform.FindChild("Burst");
				if (burstDeco != null)
				{
					foreach (Transform child in burstDeco)
					{
						child.gameObject.SetActive(false);
					}
				}
			}

			// The container sits 20 units to the right of the row origin at unit scale, whether or
			// not it has an icon.
			container.transform.localPosition = new Vector3(20f,0f,0f);
			container.transform.localScale = Vector3.one;
		}

		return container;
	}

	private void SetupBuyButton (StoreItem item)
	{
		GameObject buyButton = GameObjectUtils.GetChildGameObjectByName(item.gameObject, "BuyButton");
		ScalingButton buyScalingButton = buyButton.GetComponent<ScalingButton>();
		
		tk2dTextMesh priceText = GameObjectUtils.GetChildGameObjectByName(buyScalingButton.gameObject, "Text").GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(priceText, item.productDetail.FormattedPrice);
		
		// Each Create call adds one handler. Tag also keeps the product on the button so handlers
		// can read it.
		buyScalingButton.ButtonPressedEvent += item.OnBuy;
		buyScalingButton.Tag = item.productDetail;
	}

	private void SetupDetails (StoreItem item)
	{
		tk2dTextMesh baseCreditText = GameObjectUtils.GetChildGameObjectByName(item.gameObject, "BaseCredits").GetComponent<tk2dTextMesh>();
		tk2dTextMesh bonusCreditText = GameObjectUtils.GetChildGameObjectByName(item.gameObject, "BonusCreditsPercent").GetComponent<tk2dTextMesh>();
		tk2dTextMesh totalCreditText = GameObjectUtils.GetChildGameObjectByName(item.gameObject, "CreditsTotal").GetComponent<tk2dTextMesh>();
		
		tk2dTextMeshUtils.SetText(baseCreditText, Util.formatNumber(item.productDetail.BaseCredits));		
		// The bonus is shown as the formatted number followed by a percent sign, so 25 appears as
		// "25%".
		tk2dTextMeshUtils.SetText(bonusCreditText, Util.formatNumber(item.productDetail.BonusCreditsPercent) + "%");
		tk2dTextMeshUtils.SetText(totalCreditText, Util.formatNumber(item.productDetail.CreditsTotal));
	}

	public void AddDecorationContainer (DorveRo.Network.IapProductDecorationTypes decorationType, GameObject decorationPrefab)
	{
		// A null prefab is skipped, so an earlier registration for that type stays in place.
		if (decorationPrefab == null)
		{
			return;
		}
		
		int decorationKey = (int)decorationType;

		if (decorationContainers.ContainsKey(decorationKey))
		{
			decorationContainers[decorationKey] = decorationPrefab;
		}
		else
		{
			decorationContainers.Add(decorationKey, decorationPrefab);
		}
	}
}
