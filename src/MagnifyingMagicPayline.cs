/*
 * Draws a payline as a chain of line-sprite segments, one for each gap between adjacent positions
 * on the line. It mirrors the configured symbol indices, loads the shared line prefab from an
 * asset bundle, and then, for each pair of neighbours, chooses a sprite and an effect from the row
 * difference and places the segment between them.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagnifyingMagicPayline : ChinaMysteryPayLine, IPayLine
{
    public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
    {
        List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
        // The indices are mirrored; with totalVisibleSymbols of 3, index 0 becomes 2 and 2 becomes
        // 0, so rows count in the opposite direction before positions are worked out.
        payLineSymbolIndicies = payLineSymbolIndicies.Select((x) => (totalVisibleSymbols - 1 - x)).ToList();

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA,
            "Prefabs/Slots/Payline/Garvetra_Line", (prefab) =>
            {
                linePrefab = prefab;
            });

        for (int i = 0; i < payLineSymbolIndicies.Count - 1; ++i)
        {
            float target = payLineSymbolIndicies[i];
            float nextTarget = payLineSymbolIndicies[i + 1];

            int delta = (int)(nextTarget - target);

            // heightOffset is taken before the end adjustments below, so it reflects only the real
            // row change; a delta of 2 shifts the segment by one symbolHeight.
            float heightOffset = 0.5f * (delta);

            // The first and fourth segments have their delta pushed one step further out, which
            // selects a longer sprite. A first segment with delta 0 becomes 1 and uses a flipped
            // Line01, while a fourth segment with delta 0 becomes -1 and uses an unflipped Line01.
            if (i == 0 && delta >= 0)
            {
                delta += 1;
            }

            if (i == 3 && delta <= 0)
            {
                delta -= 1;
            }

            GameObject seg = (GameObject)UnityEngine.Object.Instantiate(linePrefab);
            seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
            segments.Add(seg);

            tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();
            lineSeg.SetSprite("Line0" + Mathf.Abs(delta));

            // The effect child is looked up in fxs by the absolute delta, so every delta must
            // index into that array.
            GameObject fx = lineSeg.transform.Find(fxs[Mathf.Abs(delta)]).gameObject;
            fx.SetActive(true);

            // A positive delta mirrors the sprite and also turns its effect 180 degrees around y.
            if (delta > 0)
            {
                lineSeg.FlipX = true;

                Vector3 rotation = fx.transform.rotation.eulerAngles;
                rotation.y = 180;
                fx.transform.rotation = Quaternion.Euler(rotation);
            }

            // Segment i sits (i+1) symbol widths from the left edge of the centred line; with 5
            // positions and a width of 100, segment 0 lands at 100 - 250 = -150. The end segments
            // are lowered by an extra 50 units.
            if (i == 0 || i == 3)
                seg.transform.localPosition = new Vector3((i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth / 2f,
                target * symbolHeight + reelsCenterOffsetToScreenCenter - 50 + symbolHeight * heightOffset,
                -100 );
            else
                seg.transform.localPosition = new Vector3((i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth / 2f,
                target * symbolHeight + reelsCenterOffsetToScreenCenter + symbolHeight * heightOffset,
                -100);
        }
    }
}
