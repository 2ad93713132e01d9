/*
 * Draws a payline as line segments, one between each pair of adjacent reels, after loading the
 * shared segment prefab from the common asset bundle. Row indices from the game metadata are
 * flipped first. Each segment's sprite, effect and mirroring are then chosen from the row step
 * between neighbouring reels.
 */
using System.Collections;
using System.Linq;
using UnityEngine;


/// <summary>
/// Draws the paylines for Wild Aztec using the common Garvetra line prefab
/// </summary>
public class WildAztecPayLine : ChinaMysteryPayLine
{
    public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
    {
        var payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[this.payLineId];
        // Flips row numbering; with 3 visible symbols, rows 0, 1, 2 become 2, 1, 0.
        payLineSymbolIndicies = payLineSymbolIndicies.Select(x => this.totalVisibleSymbols - 1 - x).ToList();
        //Download asset bundle
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            "Prefabs/Slots/Payline/Garvetra_Line",
            (prefab) => { this.linePrefab = prefab; });

        for (int i = 0; i < payLineSymbolIndicies.Count - 1; ++i)
        {
            float curY = payLineSymbolIndicies[i];
            float nextY = payLineSymbolIndicies[i + 1];
            // dif is the row step to the next reel. For example, rows 2 then 0 give -2, which
            // picks sprite "Line02" and fxs[2], unmirrored.
            int dif = (int)(nextY - curY);

            float heightOffset = 0.5f * dif;

            GameObject seg = Instantiate(linePrefab) as GameObject;
            seg.transform.parent = this.slotsSubView.viewAnchors.middleCenter.transform;

            this.segments.Add(seg);
            tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();

            lineSeg.SetSprite("Line0" + Mathf.Abs(dif));

            GameObject fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
            fx.SetActive(true);

            // An upward step reuses the same sprite mirrored, and the effect is turned 180 degrees
            // about Y to match.
            if (dif > 0)
            {
                lineSeg.FlipX = true;
                Vector3 rotation = fx.transform.rotation.eulerAngles;
                rotation.y = 180f;
                fx.transform.rotation = Quaternion.Euler(rotation);
            }

            // x is (i + 1) symbol widths along a span of Count widths centred on zero. y equals
            // (curY + dif/2 - 1) symbol heights plus the offset, so the segment sits midway
            // between the two rows.
            seg.transform.localPosition = new Vector3((i + 1) * this.symbolWidth - payLineSymbolIndicies.Count * this.symbolWidth / 2f - 8f,
                                                      curY * this.symbolHeight + reelsCenterOffsetToScreenCenter - (this.symbolHeight) + (this.symbolHeight) * heightOffset, //center
                                                      -100f);
        }
    }
}
