/*
 * Draws the line for one payline as separate sprite segments, one between each pair of
 * neighbouring reels.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using UnityEngine;


public class SparklingNightlifePayLine : ChinaMysteryPayLine
{	
	public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
	{
		List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
		// Row indices are mirrored; for example, if totalVisibleSymbols is 3, row 0 becomes 2.
		payLineSymbolIndicies = payLineSymbolIndicies.Select(x => totalVisibleSymbols - 1 - x).ToList();

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "Prefabs/Slots/Payline/Garvetra_Line", (prefab) => {
			linePrefab = prefab;
		}, false, false, false, true);

		for (int i = 0; i < payLineSymbolIndicies.Count - 1; ++i)
		{
			float start = payLineSymbolIndicies[i];
			float end = payLineSymbolIndicies[i + 1];

			int dif = (int)(end - start);

			// dif is the row change between neighbouring reels, and half of it moves the segment
			// to the midpoint between the two rows.
			float heightOffset = 0.5f * dif;

			GameObject seg = UnityEngine.Object.Instantiate(linePrefab) as GameObject;
			seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
			segments.Add(seg);

			tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();

			// The sprite and effect are chosen by how many rows the segment crosses.
			lineSeg.SetSprite("Line0" + Mathf.Abs(dif));

			GameObject fx = lineSeg.transform.Find(fxs[(Mathf.Abs(dif))]).gameObject;
			fx.SetActive(true);

			// Segments with a positive dif are mirrored, and their effect is turned 180 degrees
			// about y.
			if (dif > 0)
			{
				lineSeg.FlipX = true;
				Vector3 rotation = fx.transform.rotation.eulerAngles;
				rotation.y = 180;
				fx.transform.rotation = Quaternion.Euler(rotation);
			}

			// With 5 reels, i = 0 puts x at -1.5 symbol widths plus 1, the border between the
			// first two centred reels.
			seg.transform.localPosition = new Vector3((i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth / 2 + 1, start * symbolHeight + reelsCenterOffsetToScreenCenter - symbolHeight + (symbolHeight * heightOffset), -100);
		}
	}
}
