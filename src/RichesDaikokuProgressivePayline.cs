/*
 * Draws the on-screen line for one payline as a coroutine. It reads the payline's row indices from
 * the game metadata and flips them so rows count from the top. It then loads the line prefab from
 * an asset bundle and places one sprite segment between each pair of adjacent reels, parented to
 * the middle-center anchor. The row difference between the two reels picks each segment's sprite
 * and effect, and its sign decides whether the segment is mirrored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A single payline
/// </summary>
public class RichesDaikokuProgressivePayline : ChinaMysteryPayLine, IPayLine
{
    #region Public Methods

    /// <summary>
    /// Create a single payline based on an id
    /// </summary>
    public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
    {
        // One row index for each reel of the payline, picked by payLineId.
        List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];

        // we are changing the ordering to start from the top to increase pay table readability
        payLineSymbolIndicies =
            payLineSymbolIndicies.Select(x => totalVisibleSymbols - 1 - x).ToList();

        // The coroutine waits here until the load callback has set linePrefab, which the loop
        // below instantiates.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA,
            "Prefabs/Slots/Payline/Garvetra_Line",
            prefab =>
            {
                linePrefab = prefab;
            }, false, false, false, true);

        // N reels give N - 1 segments; with five reels, i runs from 0 to 3.
        for (int i = 0; i < payLineSymbolIndicies.Count - 1; i++)
        {
            float ytop = payLineSymbolIndicies[i];
            float ybottom = payLineSymbolIndicies[i + 1];
            // For example, rows 0 then 2 give dif 2 and heightOffset 1.0. heightOffset is taken
            // before the end-point adjustments below, so those adjustments change only the sprite
            // and effect choice.
            int dif = (int)(ybottom - ytop);
            float heightOffset = 0.5f * dif;

            //First point Sloped line angle and edit.
            if (i == 0 && dif >= 0)
            {
                // For example, a flat first segment (dif 0) becomes 1 and so uses Line01 and
                // fxs[1].
                dif++;
            }

            // Last point Sloped line angle and edit.
            if (i == 3 && dif <= 0)
            {
                // The value 3 marks the last segment only when there are five reels; a flat last
                // segment becomes -1, whose absolute value is again 1.
                dif--;
            }

            var seg = UnityEngine.Object.Instantiate(linePrefab);
            seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
            segments.Add(seg);
            var lineSeg = seg.GetComponent<tk2dSprite>();
            // The sprite name and the fxs index both come from |dif|, so every possible |dif|
            // needs a matching "Line0" sprite and an fxs entry.
            lineSeg.SetSprite("Line0" + Mathf.Abs(dif));
            var fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
            fx.SetActive(true);
            // A positive dif mirrors the sprite horizontally and turns its effect 180 degrees
            // about the y axis.
            if (dif > 0)
            {
                lineSeg.FlipX = true;
                var rotation = fx.transform.rotation.eulerAngles;
                rotation.y = 180;
                fx.transform.rotation = Quaternion.Euler(rotation);
            }

            // The first and last segments sit 50 units lower than the middle segments.
            if(i == 0 || i == 3)
            {
            // x centers the segments on the reels: with five reels and symbolWidth 100, i = 0
            // gives 100 - 250 = -150. z is fixed at -100.
            seg.transform.localPosition = new Vector3(
            (i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth / 2.0f,
                  ytop * symbolHeight + reelsCenterOffsetToScreenCenter - 50 + ( symbolHeight * heightOffset),
                   -100f);
            }
            else
            {
            seg.transform.localPosition = new Vector3(
            (i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth / 2.0f,
                 ytop * symbolHeight + reelsCenterOffsetToScreenCenter + ( symbolHeight * heightOffset),
                  -100f);
            }
        }
    }

    #endregion
}
