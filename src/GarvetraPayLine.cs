/*
 * Draws a payline as one sprite segment between each pair of adjacent reels, choosing the sprite
 * and effect by how many rows the line steps. BuildPayLine starts CreatePaylines, which loads the
 * line prefab from an asset bundle and places segments under the subview's middle-center anchor.
 * Show and Hide toggle the segments, and ClearPayLine destroys them along with this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GarvetraPayLine : MonoBehaviour, IPayLine{
	public int payLineId {get; set;}
	public float symbolHeight {get; set;}
	public float symbolWidth {get; set;}
	public int totalVisibleSymbols {get; set;}
	public int[][] reelsBySymbolIndex {get; set;}

	protected GameObject linePrefab;

	public SlotsSubView slotsSubView;
	protected List<GameObject> segments = new List<GameObject>();
	protected string[] fxs = new string[]{"ShortFlatLineEffect","ShortDiagonalLineEffect","LongDiagonalLineEffect","LongerDiagonalLineEffect","EvenLongerDiagonalLineEffect"};

	public virtual string bundleName{get{return SlotsConfig.BUNDLE_COMMON_GARVETRA;}}
	public virtual string paylinePrefabPath{get{return "Prefabs/Slots/Payline/Garvetra_Line";}}

	void Awake(){
		slotsSubView = gameObject.GetComponent<SlotsSubView>();
	}

	public IEnumerator Init(){
		yield return null;
	}
	public void ShowPayLine(){
		foreach (GameObject segment in segments) {
			segment.gameObject.SetActive(true);
		}
	}
	public void HidePayLine(){
		foreach (GameObject segment in segments) {
			segment.gameObject.SetActive(false);
		}
	}
	public void ClearPayLine(){
		// Stops an unfinished CreatePaylines so no segment is added after the list is cleared.
		StopAllCoroutines();
		foreach (GameObject segment in segments) {
			GameObject.Destroy(segment);
		}
		segments.Clear ();

		Destroy(this);
	}
	public void BuildPayLine(float reelsCenterOffsetToScreenCenter, int lineId, int totalVisibleSymbols, float xOffset, Material mat = null, float xOverflow=1000, float zPos = -30){
		payLineId = lineId;
		this.totalVisibleSymbols = totalVisibleSymbols;
		StartCoroutine(CreatePaylines(reelsCenterOffsetToScreenCenter));
	}
	protected virtual IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter){
		List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
		// Rows are flipped so larger values sit higher: with 3 visible symbols, row 0 becomes 2
		// and row 2 becomes 0.
		payLineSymbolIndicies = payLineSymbolIndicies.Select (x => (totalVisibleSymbols-1) - x).ToList();
		
		// load payline prefab
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundleName, paylinePrefabPath, (prefab) => 
		           {
			linePrefab = prefab;
		}
		, false, false, false, true);

		// loop through payline locations and position payline prefab 
		for(int j=0; j < payLineSymbolIndicies.Count - 1; j++)
		{
			float case1 = payLineSymbolIndicies[j];
			float case2 = payLineSymbolIndicies[j+1];
			// dif is the row step to the next reel. Its absolute value picks both the Line0 sprite
			// and the fxs entry, so it must be 0 to 4. A positive step mirrors the sprite and the
			// effect.
			int dif = (int)(case2-case1);
			float heightOffset = 0.5f*dif;
			GameObject seg = GameObject.Instantiate (linePrefab) as GameObject;
			seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
			segments.Add(seg);
			tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();
			lineSeg.SetSprite("Line0"+Mathf.Abs(dif));
			GameObject fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
			fx.SetActive(true);
			if(dif > 0){
				lineSeg.FlipX = true;
				Vector3 rotation = fx.transform.rotation.eulerAngles;
				rotation.y = 180;
				fx.transform.rotation = Quaternion.Euler(rotation);
			}

			// x centers the segment between reels j and j+1: with 5 reels 100 wide, j = 0 gives
			// 100 - 250 = -150, midway between the first two reel centers. y adds half the row
			// step, placing the segment midway between the two rows.
			seg.transform.localPosition = new Vector3( ((j+1)*symbolWidth)-(payLineSymbolIndicies.Count*symbolWidth/2.0f), 
			                                   1.0f*payLineSymbolIndicies[j]*symbolHeight + reelsCenterOffsetToScreenCenter - symbolHeight + symbolHeight*heightOffset,
			                                   -65.0f );
		}
	}

	public IEnumerator TracePayline(int paylineMask, Color color, bool showParticles=false, string gameName="", System.Action<GameObject, bool, float ,float> createBoxParticle = null, long paylineWin = 0, string suit=null)
	{
		yield return null;
	}
}
