/*
 * Builds the free-spin accumulator for a slots game's sidebar as a coroutine. It loads two prefabs
 * from the "main" bundle and four from the game's own bundle, one after another. It then adds a
 * side item from the accumulator prefab, sets it up with the loaded prefabs, and hands the object
 * to the callback.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Creates the Slots Accumlators
/// </summary>
public class SlotsAccumulatorFactory : AccumulatorFactory
{
    /// CreateFreeSpinAccumulator - creates the freespin accum based one the prefabs supplied
    public static IEnumerator CreateFreeSpinAccumulator(string gameName, GameSidebarController sidebar, Action<GameObject> accumCallback)
    {
        // Each local stays null until its load callback assigns it, so a prefab that does not load
        // is still null further down.
        GameObject accumulatorPrefab = null;
        GameObject accRoundelImagePrefab = null;
        GameObject meterEffectPrefab = null;
        GameObject accIconFilledPrefab = null;
        GameObject accIconEmptyPrefab = null;
        GameObject accIconSparkleBurstPrefab = null;

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            "main",
            "Prefabs/Accumulator/TextIconAccumulator",
            (prefab) =>
            {
                accumulatorPrefab = prefab;
            },
            forceBundleLoad: false, logMissingAssetError: false);

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            "main",
			"prefabs/accumulator/IconSparkleBurst",
            (prefab) =>
            {
                accIconSparkleBurstPrefab = prefab;
            },
            forceBundleLoad: false, logMissingAssetError: false);

        // The callback reads the prefabs by position, so indexes 0 to 3 must keep the same order
        // as this path list.
        yield return AssetBundleManager.GetAssetsFromBundle<GameObject>(
			gameName,
			 new List<String> {
				"prefabs/Slots/Accumulators/FreeSpinAccumulator",
				"prefabs/Slots/Accumulators/MeterEffect",
				"prefabs/Slots/Accumulators/CountFilled",
				"prefabs/Slots/Accumulators/CountEmpty"
			 },
            (prefabs) =>
            {
                accRoundelImagePrefab = prefabs[0];
                meterEffectPrefab = prefabs[1];
                accIconFilledPrefab = prefabs[2];
                accIconEmptyPrefab = prefabs[3];
            },
			forceBundleLoad: false, persistent: false);

        GameObject sideItem = sidebar.AddSideItem(accumulatorPrefab, "FreeSpinAccumulator");

        TextIconAccumulator accumulatorIcon = sideItem.GetComponent<TextIconAccumulator>();
        // Initialize and SetCountIcon run only when the game bundle gave a roundel prefab; without
        // it the side item is passed on unconfigured.
        if (null != accRoundelImagePrefab)
        {
            accumulatorIcon.Initialize(accRoundelImagePrefab, meterEffectPrefab);
            accumulatorIcon.SetCountIcon(accIconFilledPrefab, accIconEmptyPrefab, accIconSparkleBurstPrefab);
        }

        // Puts the side item and all of its children on layer 0.
        Util.SetLayerRecursively(sideItem, 0);

        accumCallback(sideItem);
        
    }
}
