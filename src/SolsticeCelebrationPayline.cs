using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class SolsticeCelebrationPayline : ChinaMysteryPayLine, IPayLine
{
	public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
	{
		List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
		// Server indices are mirrored so row 0 is drawn at the bottom; with three visible symbols,
		// index 0 becomes 2 and index 2 becomes 0.
		payLineSymbolIndicies = payLineSymbolIndicies.Select(x => totalVisibleSymbols-1-x).ToList();
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
		SlotsConfig.BUNDLE_COMMON_GARVETRA, "Prefabs/Slots/Payline/Garvetra_Line", prefab => 
		{
			linePrefab = prefab;
		},false,false,false,true);
		
		// Draws one segment between each pair of adjacent reels, so five reels make four segments,
		// with i running from 0 to 3.
		for(int i=0; i<payLineSymbolIndicies.Count-1; i++)
		{
			// heights (1 = row 1, 2 = row 2, 3 = row 3)
			float currentHeight = payLineSymbolIndicies[i];
			float nextHeight = payLineSymbolIndicies[i + 1];
			
			// different in height indicated by the two symbol rows
			// (1 = horizontal line, 2 = slightly diagonal, 3 = very diagonal)
			int dif = (int)(nextHeight - currentHeight);
			
			// Lifts the segment by half a row for each row of change, centring a diagonal between
			// its two symbols.
			float heightOffset = 0.5f * dif;
			
			// The first and last segments are stretched one step further so the line reaches past
			// the outer reels; fxs must have an entry for every resulting Mathf.Abs(dif).
			if (i == 0 && dif >= 0){dif += 1;}
			if (i == 3 && dif <= 0){dif -= 1;}
			
			GameObject seg = (GameObject)UnityEngine.Object.Instantiate(linePrefab);
			seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
			segments.Add(seg);
			tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();

			//this prefab is set up so there are 3 different FXs. We do different things based on which fx is active.
			lineSeg.SetSprite( "Line0" + Mathf.Abs(dif) );
			GameObject fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
			fx.SetActive(true);

			//flip the sprites horizonally if they go up in a diagonal
			//Rotate mirror image effect
			if (dif > 0)
			{
				lineSeg.FlipX = true;
				
				Vector3 rotation = fx.transform.rotation.eulerAngles;
				rotation.y = 180f;
				fx.transform.rotation = Quaternion.Euler(rotation);
			}
			if( i == 0 || i == 3 )
			{
				// The end segments are lowered by 50 units to line up with their extended sprites.
				seg.transform.localPosition = new Vector3(
													(i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth / 2.0f,
													(currentHeight * symbolHeight) + reelsCenterOffsetToScreenCenter - 50 + symbolHeight * heightOffset,
													-100.0f);
			}
			else
			{
				seg.transform.localPosition = new Vector3(
													(i + 1) * symbolWidth - payLineSymbolIndicies.Count * symbolWidth / 2.0f,
													(currentHeight * symbolHeight) + reelsCenterOffsetToScreenCenter + symbolHeight * heightOffset,
													-100.0f);
			}
		}		
	}
}
