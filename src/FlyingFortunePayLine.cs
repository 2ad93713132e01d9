/*
 * Draws one payline of this game as a chain of sprite segments between adjacent reels, reusing the
 * base class fields and replacing only CreatePaylines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FlyingFortunePayLine : ChinaMysteryPayLine {

		public FlyingFortunePayLine() : base(){ }
		
		public override IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter) {
			List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
			// Rows are mirrored: with totalVisibleSymbols at 3, 0 becomes 2 and 2 becomes 0, so
			// {0,1,2,1,0} is drawn as {2,1,0,1,2}.
			payLineSymbolIndicies = payLineSymbolIndicies.Select(x => { return totalVisibleSymbols - 1 - x; }).ToList();
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "Prefabs/Slots/Payline/Garvetra_Line",
				(prefab) => {
					
					this.linePrefab = prefab;
					
				},
				false,
				false,
				false,
				true);
			
			for(int i=0; i < payLineSymbolIndicies.Count-1; ++i) {
				float curr = payLineSymbolIndicies[i];
				float next = payLineSymbolIndicies[i+1];
				
				// dif is the row step to the next reel; going from 2 to 0 gives -2, which picks
				// sprite Line02 and fx entry 2. A positive step flips the sprite and turns its
				// effect 180 degrees about Y.
				int dif = (int)(next-curr);
				float heightOffset = 0.5f * dif;
				
				GameObject seg = Object.Instantiate(linePrefab);
				
				seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
				segments.Add(seg);
				
				tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();
				lineSeg.SetSprite("Line0"+Mathf.Abs(dif));
				GameObject fx = lineSeg.transform.Find(fxs[System.Math.Abs(dif)]).gameObject;
				fx.SetActive(true);
				
				if(dif > 0){
					lineSeg.FlipX = true;
					Vector3 rotation = fx.transform.rotation.eulerAngles;
					rotation.y = 180f;
					fx.transform.rotation = Quaternion.Euler(rotation);
				}
				
				
				// With five reels the first segment sits at x = symbolWidth - 2.5*symbolWidth - 2,
				// and y moves by half a symbolHeight per row of step.
				seg.transform.localPosition = new Vector3((i+1)*symbolWidth-payLineSymbolIndicies.Count*symbolWidth/2f-2f, curr*symbolHeight+reelsCenterOffsetToScreenCenter-symbolHeight+symbolHeight*heightOffset,-85);	
				CameraUtils.SetLayerRecursively(seg, 0);
				
			}
	}
}
