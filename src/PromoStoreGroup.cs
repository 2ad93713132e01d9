/*
 * Stores a color theme and an effect layout for the store dialog as an asset, and copies them
 * between the asset and a live dialog hierarchy. build reads colors from sprites and text meshes
 * found by name and rebuilds Effects from the children of the effect placement. apply and
 * applyEditor write the stored colors back to the same parts and spawn the effects again. Parts
 * are located with findObjectOrSelf, and each part's children are expected at fixed paths such as
 * Body or Burst/BestText. getValueForKey looks up a StoreHookKey in KeyValueStore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PromoStoreGroup : ScriptableObject
{
	[UnityEngine.Tooltip("Used for defining behavior beyond the default store.\nKey - Enum of an in-game hook in code.\nValue - Text name of the dialog to show the user, fails softly.")]
	public KeyValuePair[] KeyValueStore;

	public string id;
	public string SubTitleText;

	/// <summary>
	/// One entry per spawned effect, holding the prefab and its local position and scale under the
	/// effect placement; build refills it and apply instantiates from it.
	/// </summary>
	public EffectsGroup[] Effects;
	
	/// <summary>
	/// Gradient of the top background; its start color also goes to that background's sliced
	/// sprite.
	/// </summary>
	public GradientColorPicker BackgroundColor;
	/// <summary>
	/// Read from and written to the sliced sprite at Body/NP-frame of the dialog.
	/// </summary>
	public Color rearBGColor;

	public Color BaseColor;

	/// <summary>
	/// Colors of the Body and PercentHighlight of basic containers.
	/// </summary>
	public Color ContinerBaseColor;
	public Color ContinerHighlightColor;

	public Color BestValueBaseColor;
	public Color BestValueHighlightColor;
	public Color BestValueTextColor;

	public Color MostPopularBaseColor;
	public Color MostPopularHighlightColor;
	public Color MostPopularTextColor;

	/// <summary>
	/// The credits texts use TextColor and the bonus percent text uses HighlightTextColor.
	/// </summary>
	public Color TextColor;
	public Color HighlightTextColor;

	#region Setup
	
	/// <summary>
	/// Copies the colors of the dialog's parts into this asset. Every search starts at root.root,
	/// the topmost ancestor, so any transform inside the dialog can be passed; a null root leaves
	/// the asset unchanged. Each part that is found must have the expected children and components,
	/// because those lookups are used without null checks. Always returns true.
	/// </summary>
	public bool build (Transform root)
	{
		if (root != null) {

			Transform dialog = findObjectOrSelf(root.root, "StoreDialog");
			Transform basic = findObjectOrSelf(root.root, "BasicContainer");
			Transform popular = findObjectOrSelf(root.root, "MostPopularContainer");
			Transform best = findObjectOrSelf(root.root, "BestValueContainer");
			Transform item = findObjectOrSelf(root.root, "StoreItem");

			Transform effectPlacement = findObjectOrSelf(root.root, "StoreEffectPlacement");
			// To deal with different placements in the editor.
			if (effectPlacement == null && dialog != null) {
				effectPlacement = findObjectOrSelf(dialog, "Body/ContentRoot/StoreEffectPlacement");
			}

			if (dialog != null) {
				Transform frontBG = dialog.Find("Body/NP-frame");
				Transform topBG = dialog.Find("Body/NP-backgroundTop");
				Transform basePlate = dialog.Find("Body/Base");
				if (topBG == null) {
					// Some dialogs have this weird hash.
					topBG = dialog.Find("NP-backgroundTop");
				}
				if (basePlate == null) {
					basePlate = dialog.Find("Base");
				}
				// The top background transform must exist here, because populateValuesFromObject
				// reads its components directly.
				BackgroundColor.populateValuesFromObject(topBG);
				BaseColor = basePlate.GetComponent<tk2dSlicedSprite>().color;
			
				rearBGColor = frontBG.GetComponent<tk2dSlicedSprite>().color;
			}


			// Only the first container of each kind is read; other containers in the hierarchy do
			// not affect the asset.
			if (basic != null) {
				Transform body = basic.Find("Body");
				Transform highlight = basic.Find("PercentHighlight");

				ContinerBaseColor = body.GetComponent<tk2dSlicedSprite>().color;
				ContinerHighlightColor = highlight.GetComponent<tk2dSprite>().color;
			}
			
			if (popular != null) {
				Transform body = popular.Find("Body");
				Transform highlight = popular.Find("PercentHighlight");
				// Only MostText is read, while apply writes this color to both MostText and
				// PopularText.
				Transform popY = popular.Find("Burst/MostText");
				
				MostPopularBaseColor = body.GetComponent<tk2dSlicedSprite>().color;
				MostPopularHighlightColor = highlight.GetComponent<tk2dSprite>().color;
				MostPopularTextColor = popY.GetComponent<tk2dTextMesh>().color;
			}
			
			if (best != null) {
				Transform body = best.Find("Body");
				Transform highlight = best.Find("PercentHighlight");
				// Only BestText is read, while apply writes this color to both BestText and
				// ValueText.
				Transform bestY = best.Find("Burst/BestText");
				
				BestValueBaseColor = body.GetComponent<tk2dSlicedSprite>().color;
				BestValueHighlightColor = highlight.GetComponent<tk2dSprite>().color;
				BestValueTextColor = bestY.GetComponent<tk2dTextMesh>().color;
			}
			
			if (item != null) {
				// CreditsTotal is not read; apply gives it TextColor along with BaseCredits.
				Transform baseCredits = item.Find("BaseCredits");
				Transform highlight = item.Find("BonusCreditsPercent");

				TextColor = baseCredits.GetComponent<tk2dTextMesh>().color;
				HighlightTextColor = highlight.GetComponent<tk2dTextMesh>().color;
			}

			if (effectPlacement != null) {
				// Entry i takes its prefab from the old Effects[i] and its position and scale from
				// child i. A child past the old entries gets no prefab. Extra old entries are dropped.
				EffectsGroup[] groups = new EffectsGroup[effectPlacement.childCount];
				// With two old entries and three children, entries 0 and 1 keep their prefabs and
				// entry 2 gets a null Effect, which apply skips.
				for (int i = 0; i < effectPlacement.childCount; i++) {
					Transform effect = effectPlacement.GetChild(i);
					EffectsGroup group = new EffectsGroup();
					group.Effect = (Effects != null && i < Effects.Length) ? Effects[i].Effect : null;
					group.Position = effect.transform.localPosition;
					group.Scale = effect.transform.localScale;

					groups[i] = group;
				}
				Effects = groups;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Writes the stored colors and effects into the hierarchy under root. Unlike build, searches
	/// start at root itself rather than at its topmost ancestor. The first container and item found
	/// are colored here, and then every store item under ItemList is colored together with its
	/// cloned containers, so the first ones get the same values twice. Always returns true.
	/// </summary>
	public bool apply (Transform root)
	{
		if (root != null) {
			Transform dialog = findObjectOrSelf(root, "StoreDialog");
			Transform basic = findObjectOrSelf(root, "BasicContainer");
			Transform popular = findObjectOrSelf(root, "MostPopularContainer");
			Transform best = findObjectOrSelf(root, "BestValueContainer");
			Transform item = findObjectOrSelf(root, "StoreItem");
			// Transform.Find takes this as a path of child names relative to root, whereas
			// findObjectOrSelf matches a descendant at any depth.
			Transform itemList = root.Find("Body/ContentRoot/ItemList");

			Transform effectPlacement = findObjectOrSelf(root, "StoreEffectPlacement");
			// To deal with different placements in the editor.
			if (effectPlacement == null && dialog != null) {
				effectPlacement = findObjectOrSelf(dialog, "Base/StoreEffectPlacement");
			}

			applyBasicContainer(basic);
			applyBestValueContainer(best);
			applyMostPopularContainer(popular);
			applyStoreItem(item);
			
			if (dialog != null) {
				Transform frontBG = dialog.Find("Body/NP-frame");
				Transform topBG = dialog.Find("Body/NP-backgroundTop");
				Transform basePlate = dialog.Find("Body/Base");
				if (topBG == null) {
					// Some dialogs have this weird hash.
					topBG = dialog.Find("NP-backgroundTop");
				}
				if (basePlate == null) {
					basePlate = dialog.Find("Base");
				}

				// topBG must carry both a tk2dSlicedSprite and a GradientController; the sprite
				// takes the start color before the gradient is set.
				topBG.GetComponent<tk2dSlicedSprite>().color = BackgroundColor.startColor;
				BackgroundColor.setGradientControllerColors(topBG.GetComponent<GradientController>());
				basePlate.GetComponent<tk2dSlicedSprite>().color = BaseColor;
				frontBG.GetComponent<tk2dSlicedSprite>().color = rearBGColor;
			}

			if (itemList != null) {
				for (int i = 0; i < itemList.childCount; i++) {
					Transform child = itemList.GetChild(i);
					// Lower-casing makes the match case-insensitive, so a name such as
					// StoreItem(Clone) qualifies.
					if (child != null && child.name.ToLower().Contains("storeitem")) {
						applyStoreItem(child);

						// The search starts at the item, so only containers nested inside it are
						// found; a missing container gives null, which each apply method ignores.
						Transform hold = findObjectOrSelf(child, "BasicContainer(Clone)");
						applyBasicContainer(hold);

						hold = findObjectOrSelf(child, "BestValueContainer(Clone)");
						applyBestValueContainer(hold);

						hold = findObjectOrSelf(child, "MostPopularContainer(Clone)");
						applyMostPopularContainer(hold);
					}
				}
			}

			if (effectPlacement != null) {
				// DestroyImmediate removes the child from the parent at once, so the loop runs
				// from the last child down and every old effect is destroyed.
				for (int i = effectPlacement.childCount - 1; i >= 0; i--) {
					Transform effect = effectPlacement.GetChild(i);
					GameObject.DestroyImmediate(effect.gameObject);
				}
				// Effects must not be null here, because foreach over a null array throws; null
				// entries and entries without a prefab are skipped.
				foreach (EffectsGroup g in Effects) {
					if (g != null && g.Effect != null) {
						// The as cast yields null when the new object is not a GameObject, and
						// that result is skipped.
						GameObject go = GameObject.Instantiate(g.Effect) as GameObject;
						if (go != null) {
							// Parenting first makes the scale and position that follow relative to
							// the effect placement, matching how build recorded them.
							go.transform.parent = effectPlacement;
							go.transform.localScale = g.Scale;
							go.transform.localPosition = g.Position;
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Works like apply, but when root is null it first builds a sample dialog from Resources, and
	/// its searches start at root.root as in build. It also deactivates an OfferCountdown object if
	/// one is found. Always returns true.
	/// </summary>
	public bool applyEditor (Transform root)
	{
		if (root == null) {
			// Requires this prefab at this path under a Resources folder.
			GameObject dialogPrefab = Resources.Load("Bundles/store/prefabs/Dialogs/StoreDialog") as GameObject;
			GameObject dialog = GameObject.Instantiate(dialogPrefab) as GameObject;
			dialog.transform.position = new Vector3(1022, 723, 0);
			root = dialog.transform;
			
			// ItemList is found by name anywhere under the new dialog, and every StoreItem created
			// below is parented to it.
			Transform items = findObjectOrSelf(root, "ItemList");
			
			// Swipper
			GameObject item = Resources.Load("Bundles/store/prefabs/Widgets/StoreItem") as GameObject;
			// The dialog variable is reused for each new instance, while root keeps the dialog
			// itself.
			dialog = GameObject.Instantiate(item) as GameObject;
			dialog.transform.parent = items;
			dialog.transform.localPosition = Vector3.zero;
			Transform parent = dialog.transform;
			
			// Best Value
			GameObject container = Resources.Load("Bundles/store/prefabs/Widgets/BestValueContainer") as GameObject;
			dialog = GameObject.Instantiate(container) as GameObject;
			dialog.transform.parent = parent;
			dialog.transform.localPosition = new Vector3(20f, 0, 0);

			dialog = GameObject.Instantiate(item) as GameObject;
			dialog.transform.parent = items;
			dialog.transform.localPosition = new Vector3(0, -145, 0);
			parent = dialog.transform;
			
			// Basic Value
			container = Resources.Load("Bundles/store/prefabs/Widgets/BasicContainer") as GameObject;
			dialog = GameObject.Instantiate(container) as GameObject;
			dialog.transform.parent = parent;
			dialog.transform.localPosition = new Vector3(20f, 0, 0);
			
			dialog = GameObject.Instantiate(item) as GameObject;
			dialog.transform.parent = items;
			dialog.transform.localPosition = new Vector3(0, -290, 0);
			parent = dialog.transform;
			
			// Most Popular
			container = Resources.Load("Bundles/store/prefabs/Widgets/MostPopularContainer") as GameObject;
			dialog = GameObject.Instantiate(container) as GameObject;
			dialog.transform.parent = parent;
			dialog.transform.localPosition = new Vector3(20f, 0, 0);
			
			dialog = GameObject.Instantiate(item) as GameObject;
			dialog.transform.parent = items;
			dialog.transform.localPosition = new Vector3(0, -435, 0);
			parent = dialog.transform;
			
			// Basic Value
			container = Resources.Load("Bundles/store/prefabs/Widgets/BasicContainer") as GameObject;
			dialog = GameObject.Instantiate(container) as GameObject;
			dialog.transform.parent = parent;
			dialog.transform.localPosition = new Vector3(20f, 0, 0);
			
			dialog = GameObject.Instantiate(item) as GameObject;
			dialog.transform.parent = items;
			dialog.transform.localPosition = new Vector3(0, -580, 0);
			parent = dialog.transform;
			
			// Basic Value
			container = Resources.Load("Bundles/store/prefabs/Widgets/BasicContainer") as GameObject;
			dialog = GameObject.Instantiate(container) as GameObject;
			dialog.transform.parent = parent;
			dialog.transform.localPosition = new Vector3(20f, 0, 0);
			
			dialog = GameObject.Instantiate(item) as GameObject;
			dialog.transform.parent = items;
			dialog.transform.localPosition = new Vector3(0, -725, 0);
			parent = dialog.transform;
			
			// Basic Value
			container = Resources.Load("Bundles/store/prefabs/Widgets/BasicContainer") as GameObject;
			dialog = GameObject.Instantiate(container) as GameObject;
			dialog.transform.parent = parent;
			dialog.transform.localPosition = new Vector3(20f, 0, 0);
		}

		Transform storeDialog = findObjectOrSelf(root.root, "StoreDialog");
		Transform basic1 = findObjectOrSelf(root.root, "BasicContainer");
		Transform popular = findObjectOrSelf(root.root, "MostPopularContainer");
		Transform best = findObjectOrSelf(root.root, "BestValueContainer");
		Transform item1 = findObjectOrSelf(root.root, "StoreItem");
		Transform itemList1 = root.root.Find("Body/ContentRoot/ItemList");
		Transform effectPlacement = findObjectOrSelf(root.root, "StoreEffectPlacement");
		Transform countdown = findObjectOrSelf(root.root, "OfferCountdown");
		if (countdown != null) {
			countdown.gameObject.SetActive(false);
		}
		// To deal with different placements in the editor.
		if (effectPlacement == null && storeDialog != null) {
			effectPlacement = findObjectOrSelf(storeDialog, "ContentRoot/StoreEffectPlacement");
		}

		applyBasicContainer(basic1);
		applyBestValueContainer(best);
		applyMostPopularContainer(popular);
		applyStoreItem(item1);
		
		if (storeDialog != null) {
			Transform topBG = storeDialog.Find("Body/NP-backgroundTop");
			Transform basePlate = storeDialog.Find("Body/Base");
			Transform frontBG = storeDialog.Find("Body/NP-frame");
			if (topBG == null) {
				// Some dialogs have this weird hash.
				topBG = storeDialog.Find("NP-backgroundTop");
			}
			if (basePlate == null) {
				basePlate = storeDialog.Find("Base");
			}
			
			topBG.GetComponent<tk2dSlicedSprite>().color = BackgroundColor.startColor;
			BackgroundColor.setGradientControllerColors(topBG.GetComponent<GradientController>());
			basePlate.GetComponent<tk2dSlicedSprite>().color = BaseColor;
			frontBG.GetComponent<tk2dSlicedSprite>().color = rearBGColor;
		}

		if (itemList1 != null) {
			for (int i = 0; i < itemList1.childCount; i++) {
				Transform child = itemList1.GetChild(i);
				if (child != null && child.name.ToLower().Contains("storeitem")) {
					applyStoreItem(child);
					
					Transform hold = findObjectOrSelf(child, "BasicContainer(Clone)");
					applyBasicContainer(hold);
					
					hold = findObjectOrSelf(child, "BestValueContainer(Clone)");
					applyBestValueContainer(hold);
					
					hold = findObjectOrSelf(child, "MostPopularContainer(Clone)");
					applyMostPopularContainer(hold);
				}
			}
		}
		
		if (effectPlacement != null) {
			// The loop runs from the last child down, as in apply, so every old effect is removed.
			for (int i = effectPlacement.childCount - 1; i >= 0; i--) {
				Transform effect = effectPlacement.GetChild(i);
				GameObject.DestroyImmediate(effect.gameObject);
			}
			// As in apply, Effects must not be null here.
			foreach (EffectsGroup g in Effects) {
				if (g != null && g.Effect != null) {
					GameObject go = GameObject.Instantiate(g.Effect) as GameObject;
					if (go != null) {
						go.transform.parent = effectPlacement;
						go.transform.localScale = g.Scale;
						go.transform.localPosition = g.Position;
					}
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// A null container is ignored; otherwise Body needs a tk2dSlicedSprite and PercentHighlight a
	/// tk2dSprite.
	/// </summary>
	public void applyBasicContainer (Transform basicContainer)
	{
		if (basicContainer != null) {
			Transform body = basicContainer.Find("Body");
			Transform highlight = basicContainer.Find("PercentHighlight");
			
			body.GetComponent<tk2dSlicedSprite>().color = ContinerBaseColor;
			highlight.GetComponent<tk2dSprite>().color = ContinerHighlightColor;
		}
	}
	
	/// <summary>
	/// The burst shares the body color, and both label texts take BestValueTextColor; all five
	/// children must exist when the container is not null.
	/// </summary>
	public void applyBestValueContainer (Transform bestValueContainer)
	{
		if (bestValueContainer != null) {
			Transform body = bestValueContainer.Find("Body");
			Transform burst = bestValueContainer.Find("Burst");
			Transform highlight = bestValueContainer.Find("PercentHighlight");
			Transform bestY = bestValueContainer.Find("Burst/BestText");
			Transform popY = bestValueContainer.Find("Burst/ValueText");
			
			body.GetComponent<tk2dSlicedSprite>().color = BestValueBaseColor;
			burst.GetComponent<tk2dSprite>().color = BestValueBaseColor;
			highlight.GetComponent<tk2dSprite>().color = BestValueHighlightColor;
			bestY.GetComponent<tk2dTextMesh>().color = BestValueTextColor;
			popY.GetComponent<tk2dTextMesh>().color = BestValueTextColor;
		}
	}
	
	/// <summary>
	/// The burst shares the body color, and MostText and PopularText both take
	/// MostPopularTextColor; all five children must exist.
	/// </summary>
	public void applyMostPopularContainer (Transform mostPopularContainer)
	{
		if (mostPopularContainer != null) {
			Transform body = mostPopularContainer.Find("Body");
			Transform burst = mostPopularContainer.Find("Burst");
			Transform highlight = mostPopularContainer.Find("PercentHighlight");
			Transform popY = mostPopularContainer.Find("Burst/MostText");
			Transform pop1 = mostPopularContainer.Find("Burst/PopularText");
			
			body.GetComponent<tk2dSlicedSprite>().color = MostPopularBaseColor;
			burst.GetComponent<tk2dSprite>().color = MostPopularBaseColor;
			highlight.GetComponent<tk2dSprite>().color = MostPopularHighlightColor;
			popY.GetComponent<tk2dTextMesh>().color = MostPopularTextColor;
			pop1.GetComponent<tk2dTextMesh>().color = MostPopularTextColor;
		}
	}
	
	/// <summary>
	/// Both credit texts take TextColor and the bonus percent takes HighlightTextColor; all three
	/// children must exist.
	/// </summary>
	public void applyStoreItem (Transform storeItem)
	{
		if (storeItem != null) {
			Transform baseCredits = storeItem.Find("BaseCredits");
			Transform creditsTotal = storeItem.Find("CreditsTotal");
			Transform percent = storeItem.Find("BonusCreditsPercent");
			
			baseCredits.GetComponent<tk2dTextMesh>().color = TextColor;
			creditsTotal.GetComponent<tk2dTextMesh>().color = TextColor;
			percent.GetComponent<tk2dTextMesh>().color = HighlightTextColor;
		}
	}
	
	/// <summary>
	/// A depth-first pre-order search that returns the first transform, root included, whose name
	/// contains obj as a case-sensitive substring, or null if none does. For example, searching for
	/// BasicContainer from a dialog returns the first BasicContainer(Clone) in child order. root
	/// must not be null.
	/// </summary>
	public Transform findObjectOrSelf (Transform root, string obj)
	{
		if (root.name.Contains(obj)) {
			return root;
		}

		for (int i = 0; i < root.childCount; i++) {
			Transform child = findObjectOrSelf(root.GetChild(i), obj);
			if (child != null) {
				return child;
			}
		}

		return null;
	}
	#endregion

	#region Data
	/// <summary>
	/// Gets the value for key in the store data lookup.
	/// </summary>
	/// <returns> The value for key. </returns>
	/// <param name="group"> Group. </param>
	/// <param name="key"> Key. </param>
	public static string getValueForKey (PromoStoreGroup group, StoreHookKey key)
	{
		// Scans every pair without stopping, so with duplicate keys the last matching value wins.
		// Returns null when nothing matches or KeyValueStore is null; group must not be null.
		string retVal = null;
		if (group.KeyValueStore != null) {
			foreach (KeyValuePair kvp in group.KeyValueStore) {
				if (key == kvp.Key) {
					retVal = kvp.Value;
				}
			}
		}
		return retVal;
	}
	#endregion
}
