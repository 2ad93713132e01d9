/*
 * Draws one payline for this game as a coroutine. It takes the row index per reel configured for
 * payLineId and flips each so counting starts from the bottom. It then loads a line prefab and
 * places one sprite segment between each pair of adjacent reels. Each segment's sprite and effect
 * child depend on how many rows the line moves, and both are mirrored when that difference is
 * positive.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable

public class OpulentPhoenixPayLine : ChinaMysteryPayLine
{
    public OpulentPhoenixPayLine() : base() {}
	
    public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
	{
		var payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
		
		//calculate from bottom when server send result
		payLineSymbolIndicies = payLineSymbolIndicies.Select(x => totalVisibleSymbols - 1 - x).ToList();
		
		// linePrefab is only set inside this callback, so the yield must complete before the loop
		// instantiates it.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "Prefabs/Slots/Payline/Garvetra_Line", (prefab) => {
			linePrefab = prefab;	
		}, false, false, false, true);
		
		// N reels give N - 1 segments; segment i joins reel i to reel i + 1.
		for(int i = 0; i < payLineSymbolIndicies.Count - 1; i++)
		{
			var y = (float)payLineSymbolIndicies[i];
			var y1 = (float)payLineSymbolIndicies[i + 1];
			
			//dif < 0 means next symbol located up to it, whereas dif > 0 the next located down
			var dif = (int)(y1 - y);
			// Half the row difference lifts the segment to the midpoint of the two rows. For
			// example, rows 1 and 3 give dif 2 and an offset of one symbol height.
			var heightOffset = 0.5f * dif;
			
			
			GameObject seg = (GameObject)Object.Instantiate(linePrefab);
			seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
			segments.Add(seg);
			
			var lineSeg = seg.GetComponent<tk2dSprite>();
			
			// Both the sprite name (Line00, Line01 and so on) and the fxs entry are chosen by the
			// absolute difference, so fxs needs an entry for every difference a payline contains.
			lineSeg.SetSprite("Line0" + Mathf.Abs(dif));
			
			var fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
			
			fx.SetActive(true);
			
			if(dif > 0)
			{
				lineSeg.FlipX = true;
			
				var rotation = fx.transform.rotation.eulerAngles;
				rotation.y = 180;
				fx.transform.rotation = Quaternion.Euler(rotation);
			}
			
			// x steps one symbol width per segment, centred on the line with a 2-unit shift. y
			// starts at row i, one symbol height lower, plus the midpoint offset. z is fixed at
			// -95.
			seg.transform.localPosition = new Vector3((i+1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth/2f - 2f, y * symbolHeight + reelsCenterOffsetToScreenCenter - symbolHeight + symbolHeight * heightOffset, -95);
		}
		
		yield break;
	}
}
