/*
 * Draws one payline as a chain of sprite segments, one for each pair of neighbouring reels,
 * choosing each segment's sprite and effect from the row change between them.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels;
using UnityEngine;

// Port of China_Mystery version
public class AdornedPeacockPayLine : ChinaMysteryPayLine
{
    public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
    {
        List<int> payLineSymbolIndicies =
            GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
            // Row indices are mirrored: with totalVisibleSymbols 3, index 0 becomes 2.
            payLineSymbolIndicies = payLineSymbolIndicies.Select(x => (totalVisibleSymbols - 1 - x)).ToList();

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "Prefabs/Slots/Payline/Garvetra_Line", prefab =>
        {
            linePrefab = prefab;
        });

        for (int i = 0; i < payLineSymbolIndicies.Count - 1; i++)
        {
            float y = payLineSymbolIndicies[i];
            float y2 = payLineSymbolIndicies[i + 1];

            // A jump of 2 rows uses sprite "Line02" and fxs[2]; the sign only decides mirroring.
            var dif = (int)(y2 - y);
            var heightOffset = 0.5f * dif;


            var seg = Object.Instantiate(linePrefab) as GameObject;
            seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
            segments.Add(seg);
            var lineSeg = seg.GetComponent<tk2dSprite>();
            lineSeg.SetSprite("Line0" + Mathf.Abs(dif));

            var fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
            fx.SetActive(true);

            // A positive row change flips the sprite and turns the effect 180 degrees about Y.
            if (dif > 0)
            {
                lineSeg.FlipX = true;
                var rotation = fx.transform.rotation.eulerAngles;
                rotation.y = 180f;
                fx.transform.rotation = Quaternion.Euler(rotation);
            }

            //Horizontal
            seg.transform.localPosition = new Vector3((i + 1) * symbolWidth - ((payLineSymbolIndicies.Count * symbolWidth) / 2f) - 2f, (y * symbolHeight) + reelsCenterOffsetToScreenCenter - symbolHeight + (symbolHeight * heightOffset), -100);
        }
    }
}
