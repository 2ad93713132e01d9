/*
 * Shows payline highlights on slot symbols. It pulls highlighted symbols forward in z, puts a
 * payline box prefab by each, raises a blocking panel behind them and spawns particle prefabs.
 * HighLightSymbol records each symbol and its original local z, and DisableAllHighlights later
 * restores that depth before destroying the boxes. ClearEffects turns the panel off, restores
 * highlights and stamps lastTimeToClearHighlights. That stamp starts a 0.1 second window in which
 * every creation method returns without acting. Created particles are passed to AddObjToClearList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PayLineEffectsController : EffectsControllerBase {
	/// <summary>
	/// Every call to the full HighLightSymbol overload overwrites this, so it keeps the last offset
	/// passed.
	/// </summary>
	private float highlightDepthOffset = -80;
	private float nonHighlightDepth;
	/// <summary>
	/// Holds the original local z of each highlighted symbol; it is filled once per symbol and
	/// emptied by DisableAllHighlights.
	/// </summary>
	private Dictionary<GameObject, float> nonHighlightDepths = new Dictionary<GameObject, float>();
	private List<GameObject> highlightedObjs;
	private List<GameObject> boxObjs;
	private GameObject paylineMask;
	private GameObject blockingPanel;
	/// <summary>
	/// World z used to place the blocking panel; HighLightSymbol sets it one below the symbol's
	/// world z before the symbol moves.
	/// </summary>
	private float blockingPanelDepth;
	private GameObject blockingPanelMain;
	private float highlightCooldown = 0.1f;
	private float lastTimeToClearHighlights;
	
	private GameObject wild;
	private GameObject wildPrefab;
	private GameObject box;
	private GameObject boxPrefab;
	private GameObject paylineBox;
	private GameObject boxObj;
	private string lastGameName = string.Empty;
	
	public GameObject CreateWildParticleEffect(Vector3 pos) {
		// Nothing is created within highlightCooldown of the last ClearEffects; cleared at 5.00
		// and called at 5.05 gives 0.05, which is under 0.1, so null comes back.
		if (Time.time - lastTimeToClearHighlights < highlightCooldown) {
			return null;
		}
		if (wildPrefab == null) {
			// Loaded once and cached for later calls.
			wildPrefab = Resources.Load("Prefabs/Effects/Box_Wild_Bonus_Stars") as GameObject;	
		}
		wild = UnityEngine.Object.Instantiate(wildPrefab) as GameObject;
		AddObjToClearList(wild);
		wild.transform.position = new Vector3(pos.x, pos.y, 330);
		return wild;
	}
	
	public BoxParticles CreateBoxParticleEffect(Vector3 pos, float width = 320, float height = 340) {
		if (Time.time - lastTimeToClearHighlights < highlightCooldown) {
			return null;
		}
		if (boxPrefab == null) {
			boxPrefab = Resources.Load("Prefabs/Effects/Box_Sparkle_Normal") as GameObject;	
		}
		box = UnityEngine.Object.Instantiate(boxPrefab) as GameObject;
		BoxParticles boxPart = box.GetComponent<BoxParticles>();
		AddObjToClearList(box);
		if (boxPart != null) {
			Vector3 offset = new Vector3(5, -5, -120);
			// The effect is placed at z 430 plus the offset, which gives x+5, y-5 and z 310.
			boxPart.Position = new Vector3(pos.x, pos.y, 430) + offset;
			boxPart.boxWidth = width;
			boxPart.boxHeight = height;
		}
		return boxPart;
	}
	
	public void CreateBoxParticleEffectCheap(Vector3 pos) {
		if (Time.time - lastTimeToClearHighlights < highlightCooldown) {
			return;
		}
		GameObject boxPartCheap = UnityEngine.Object.Instantiate(Resources.Load("Shaders/TestParticles/test") as GameObject) as GameObject;
		AddObjToClearList(boxPartCheap);
		Vector3 offset = new Vector3(5, -5, 0);
		boxPartCheap.transform.position = new Vector3(pos.x, pos.y, 430) + offset;
	}
	
	public void HighLightSymbol(GameObject objToHighLight, int xIndex, int yIndex, string gameName, string suit) {
		HighLightSymbol(objToHighLight, xIndex, yIndex, gameName, Color.white, suit);
	}
	
	public void HighLightSymbol(GameObject objToHighLight, int xIndex, int yIndex, 
			string gameName, Color color, string suit, float zPosHighlightOffset = -80f) {
		highlightDepthOffset = zPosHighlightOffset;
		if (objToHighLight == null) {
			return;	
		}
		// This check comes after the null test, and highlightDepthOffset has already been updated
		// by then.
		if (Time.time - lastTimeToClearHighlights < highlightCooldown) {
			return;
		}
		if (highlightedObjs == null) {
			highlightedObjs = new List<GameObject>();
		}
		
		ActiveWhenHighlit(objToHighLight, true, suit);
		highlightedObjs.Add(objToHighLight);
		// Each symbol's original depth is kept once; DisableAllHighlights puts each symbol back to
		// its own value.
		if (!nonHighlightDepths.ContainsKey(objToHighLight)) {
			nonHighlightDepths[objToHighLight] = objToHighLight.transform.localPosition.z;
		}
		// Depth is always computed from the stored original, so highlighting twice does not stack:
		// an original z of 10 with offset -80 gives -70 both times.
		nonHighlightDepth = nonHighlightDepths[objToHighLight];
		blockingPanelDepth = objToHighLight.transform.position.z - 1;
		objToHighLight.transform.localPosition = 
			new Vector3(objToHighLight.transform.localPosition.x, 
				objToHighLight.transform.localPosition.y, 
					nonHighlightDepth + highlightDepthOffset);
		EnableBlockingPanel(true);
		
		// The prefab name is the game name appended to the path; when no such prefab loads, the
		// fallback below is used.
		if (paylineBox == null || lastGameName != gameName) {
			paylineBox = Resources.Load("Prefabs/Effects/PaylineBox" + gameName) as GameObject;	
		}
		if (paylineBox == null) {
			paylineBox = Resources.Load("Prefabs/Effects/PaylineBoxExcalibur") as GameObject;	
		}
		boxObj = UnityEngine.Object.Instantiate(paylineBox) as GameObject;
		if (boxObjs == null) {
			boxObjs = new List<GameObject>();
		}
		boxObjs.Add(boxObj);
		boxObj.transform.parent = objToHighLight.transform.parent;
		boxObj.transform.localPosition = new Vector3(0, 0, 40);
		// The final world position is one unit along Vector3.back from the symbol, which overrides
		// the local position set above.
		boxObj.transform.position = objToHighLight.transform.position + Vector3.back;
	}
	
	public void ActiveWhenHighlit(GameObject go, bool active, string suit = null) {
		if (go == null) {
			return;	
		}
		
		// Only direct children that are themselves active are considered.
		foreach (Transform t in go.transform) {
			// Depending on if the symbol is a DDS type symbol or bonus symbol
			// the object containing the highlight is ShowBlurEffect or ActiveWhenHighlit
			if (t.gameObject.activeSelf) {
				Transform sub = t.Find("ActiveWhenHighlit");
				if (sub != null) {
					sub.gameObject.SetActive(active);
				}
				// Every animator under the whole symbol restarts from frame 1, once per active
				// child, on both enable and disable.
				tk2dSpriteAnimator[] animators = go.transform.GetComponentsInChildren<tk2dSpriteAnimator>();
				foreach (var animator in animators)
				{
					animator.PlayFromFrame(1);
				}
				sub = t.Find("Suit");
				if (sub != null) {
					sub.gameObject.SetActive(active);
					foreach (Transform arrow in sub.gameObject.transform) {
						// Only the child named after suit stays on; with suit null, as
						// DisableAllHighlights passes, nothing matches and every arrow goes off.
						if (arrow.gameObject.name == suit) {
							arrow.gameObject.SetActive(true);
						}
						else {
							arrow.gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	public override void ClearEffects() {
		EnableBlockingPanel(false);
		DisableAllHighlights();
		// Stamps the start of the cooldown window that the creation methods check.
		lastTimeToClearHighlights = Time.time;
		base.ClearEffects();
	}
	
	public void DisableAllHighlights() {
		if (highlightedObjs != null) {
			foreach (GameObject go in highlightedObjs) {
				if (go != null) {
					// Falls back to the last depth HighLightSymbol used when the symbol has no
					// stored entry.
					float depth = nonHighlightDepths.ContainsKey(go) ? nonHighlightDepths[go] : nonHighlightDepth;
					go.transform.localPosition = new Vector3(go.transform.localPosition.x, 
						go.transform.localPosition.y, depth);
					ActiveWhenHighlit(go, false);
				}
			}
			highlightedObjs.Clear();
		}
		// Cleared so the next round records fresh original depths.
		nonHighlightDepths.Clear();
		if (boxObjs != null) {
			foreach (GameObject go in boxObjs) {
				if (go != null) {
					Destroy(go);
				}
			}
			boxObjs.Clear();
		}
	}
	
	public void TracePayline(float paylinePos) {
		if (paylineMask == null) {
			paylineMask = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effects/PaylineMask") as GameObject) as GameObject;
			paylineMask.transform.parent = ViewManager.GetInstance().GetViewController()
				.GetSubview().viewAnchors.middleCenter.transform;
		}
		// The mask sits two units below paylinePos in local z, and x resets to 0 on each call. It
		// is then tweened 4000 units right over one second, relative to that start.
		paylineMask.transform.localPosition = new Vector3(0, 0, paylinePos-2);
		paylineMask.transform.positionTo(1f, Vector3.right * 4000.0f, true);
	}
	
	public void EnableBlockingPanel(bool enable, float offset = 0) {
		
		// When the shroud flag is off, no panel is created, moved or toggled.
		if (!EffectsManager.GetInstance<SlotsEffectsManager>().shouldShowShroud)
			return;
		
		if (blockingPanel == null) {
			blockingPanel = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effects/BlockingPanel") as GameObject) as GameObject;
			// Both missing-subview cases throw so that the catch block runs; it also takes any
			// exception from ScreenUtils and parents the panel to the view controller's subview
			// anchor instead.
			try {
				Transform subView = ScreenUtils.GetSubview();
				if(subView != null) {
					SlotsSubView slotsSubView = subView.GetComponent<SlotsSubView>();
					if(slotsSubView != null) {
						blockingPanel.transform.parent = slotsSubView.viewAnchors.middleCenter.transform;
					}else {
						throw new Exception();
					}
				}else {
					throw new Exception();
				}
			}catch (Exception) {
				blockingPanel.transform.parent = ViewManager.GetInstance().GetViewController()
				.GetSubview().viewAnchors.middleCenter.transform;
			}
		}
		
		if (blockingPanel) {
			// blockingPanelDepth is a world z, so it is converted into the parent's local space to
			// put the panel at that world depth.
			blockingPanel.transform.localPosition = new Vector3(0, 0, blockingPanel.transform.parent
                .InverseTransformPoint(Vector3.forward * blockingPanelDepth).z);
			blockingPanel.SetActive(enable);
		}
		
		if (ScreenUtils.shouldBlockAtMain())
		{
			// Created once and placed three units forward of the reels center; after that it is
			// only toggled.
			if (blockingPanelMain == null)
			{
				blockingPanelMain = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effects/BlockingPanel") as GameObject) as GameObject;
				blockingPanelMain.transform.parent = ScreenUtils.GetSubview();
				blockingPanelMain.transform.position = ScreenUtils.GetReelsCenter().transform.position + Vector3.forward * 3;
				CameraUtils.SetLayerRecursively(blockingPanelMain, 8); // 8 = Slots layer
			}
			blockingPanelMain.SetActive(enable);
		}
	}
}
