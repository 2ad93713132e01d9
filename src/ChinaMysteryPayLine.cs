/*
 * Draws a slot pay line as a chain of sprite segments, one between each pair of adjacent reels.
 * BuildPayLine stores the line id and visible-symbol count, then starts a coroutine that reads the
 * line's row indices from metadata, loads the line prefab from a bundle and creates, mirrors and
 * places one segment per step. Show and Hide toggle those segments, and ClearPayLine tears them
 * down. symbolWidth and symbolHeight must be set before building, since positions use them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ChinaMysteryPayLine : MonoBehaviour, IPayLine
{
	protected GameObject linePrefab;
	protected List<GameObject> segments = new List<GameObject>();
	protected string[] fxs = { "ShortFlatLineEffect", "ShortDiagonalLineEffect", "LongDiagonalLineEffect", "LongerDiagonalLineEffect", "EvenLongerDiagonalLineEffect" };

	public SlotsSubView slotsSubView;
	
	public int payLineId { get; set; }
	public float symbolHeight { get; set; }
	public float symbolWidth { get; set; }
	public int totalVisibleSymbols { get; set; }
	public int[][] reelsBySymbolIndex { get; set; }
	
	private void Awake()
	{
		slotsSubView = gameObject.GetComponent<SlotsSubView>();
	}
	
	public IEnumerator Init()
	{
		yield return null;
	}
	
	public void ShowPayLine()
	{
		foreach (var segment in segments)
		{
			segment.gameObject.SetActive(true);
		}
	}
	
	public void HidePayLine()
	{
		foreach (var segment in segments)
		{
			segment.gameObject.SetActive(false);
		}
	}
	
	public void ClearPayLine()
	{
		// Stops a still-running CreatePaylines so it cannot add segments after the list is
		// cleared.
		StopAllCoroutines();
		
		foreach (var segment in segments)
		{
			Destroy(segment);
		}
		
		segments.Clear();
		
		// Removes only this component; the GameObject it sits on stays.
		Destroy(this);
	}
	
	public void BuildPayLine(float reelsCenterOffsetToScreenCenter, int lineId, int totalVisibleSymbols,
		float xOffset,
		Material mat = null, float xOverflow = 1000f, float zPos = -30)
	{
		this.payLineId = lineId;
		this.totalVisibleSymbols = totalVisibleSymbols;
		StartCoroutine(CreatePaylines(reelsCenterOffsetToScreenCenter));
	}
	
	// virtual
	public virtual IEnumerator CreatePaylines(float reelsCenterOffsetToScreenCenter)
	{
		List<int> payLineSymbolIndicies = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineId];
		// Inverts row indices so they count from the other edge; with 3 visible symbols, index 0
		// becomes 2.
		payLineSymbolIndicies = (from x in payLineSymbolIndicies select totalVisibleSymbols - 1 - x).ToList();

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "Prefabs/Slots/Payline/Garvetra_Line",
			(prefab) =>
			{
				linePrefab = prefab;
			}, false, false, false, true);

		for (int i = 0; i < payLineSymbolIndicies.Count - 1; i++)
		{
			float y = payLineSymbolIndicies[i];
			float y2 = payLineSymbolIndicies[i + 1];
			// dif is the row step between neighbouring reels; its absolute value picks both the
			// "Line0n" sprite and the fxs entry, which covers steps 0 through 4.
			int dif = (int)(y2-y);
			// Raises the segment by half the step so it sits midway; rows 0 to 2 give an offset of
			// one symbol height.
			float heightOffset = 0.5f * dif;

			GameObject seg = Instantiate(linePrefab) as GameObject;
			seg.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
			segments.Add(seg);

			tk2dSprite lineSeg = seg.GetComponent<tk2dSprite>();
			lineSeg.SetSprite("Line0" + Mathf.Abs(dif));

			GameObject fx = lineSeg.transform.Find(fxs[Mathf.Abs(dif)]).gameObject;
			fx.SetActive(true);

			// A positive step mirrors the sprite and turns the effect 180 degrees about y to
			// match.
			if (dif > 0)
			{
				lineSeg.FlipX = true;
				Vector3 rotation = fx.transform.rotation.eulerAngles;
				rotation.y = 180;
				fx.transform.rotation = Quaternion.Euler(rotation);
			}
			
			// With 5 indices and width 100, i = 0 gives x = 100 - 250 = -150.
			seg.transform.localPosition = new Vector3(
				(i + 1) * symbolWidth - (payLineSymbolIndicies.Count * symbolWidth / 2),
				y * symbolHeight + reelsCenterOffsetToScreenCenter  - symbolHeight + symbolHeight*heightOffset,
				-100
			);
		}

	}
}
