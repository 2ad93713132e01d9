/*
 * Draws one payline as a chain of sprite segments, one between each pair of neighbouring reel
 * columns, parented to the slot view's middle-centre anchor. Row indices come from the game
 * metadata. The row difference each segment spans chooses its sprite, its effect child and whether
 * it is mirrored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots;

public class RichesWithDaikokuPayline : ChinaMysteryPayLine, IPayLine
{
	public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
	{
		List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
        //Paylines are reversed: starting from 0, index becomes the number of symbols on a reel (- the symbols index)
		payLineSymbolIndicies = payLineSymbolIndicies.Select(x => (totalVisibleSymbols - 1) - x).ToList();
		
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			"Prefabs/Slots/Payline/Garvetra_Line",
			(prefab)=>{linePrefab=prefab;},
			false, false, false, true);
		
        //Spawn segments
		for (int i = 0; i < payLineSymbolIndicies.Count - 1; i++)
		{
			float y = payLineSymbolIndicies[i];
			float y2 = payLineSymbolIndicies[i + 1];
			int dif = (int) (y2 - y);
			float heightOffset = 0.5f * dif;

			// heightOffset was taken from dif before these adjustments, so only the sprite and
			// effect choice see them. The first segment grows by one step when level or rising,
			// and the fourth when level or falling. For example, a level first segment becomes
			// Line01 and is mirrored.
			if(i==0 && dif >= 0) dif++;
			if(i==3 && dif <=0) dif--;


			GameObject seg = (GameObject) Instantiate(linePrefab);
			seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
			segments.Add(seg);

			tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();
			lineSeg.SetSprite("Line0" + Mathf.Abs(dif));
			GameObject fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
			fx.SetActive(true);

			if (dif > 0)
			{
				lineSeg.FlipX = true;

				Vector3 rotation = fx.transform.rotation.eulerAngles;
				rotation.y = 180;
				fx.transform.rotation = Quaternion.Euler(rotation);
			}

			// x centres the line across the reels: with five symbols, segment 0 sits at 1 - 2.5 =
			// -1.5 symbol widths. The first and fourth segments are also lowered by 50 units.
			if(i == 0 || i == 3)
				seg.transform.localPosition = new Vector3(
					(i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth * 0.5f
					, 
					y * symbolHeight + reelsCenterOffsetToScreenCenter - 50 + symbolHeight * heightOffset
					,
					-100
				);
			else
				seg.transform.localPosition = new Vector3(
					(i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth * 0.5f
					, 
					y * symbolHeight + reelsCenterOffsetToScreenCenter + symbolHeight * heightOffset
					,
					-100
				);
		}
	}
}
