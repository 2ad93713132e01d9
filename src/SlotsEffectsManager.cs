/*
 * Gives slots code one entry point for effects by forwarding calls to controller components
 * created on first use. Each controller getter adds its component to Controllers when the field is
 * null and caches it, so later calls reuse it. Public flags gate behavior:
 * shouldShowPaylineParticles decides whether particle requests reach PayLineEffectsController, and
 * that controller reads shouldShowShroud before showing a blocking panel. Win celebration
 * coroutines run on the win celebration controller so the caller can wait on them. Doober and spin
 * effects wait for asset bundle loads before anything is spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlotsEffectsManager : EffectsManager {
	
	protected PayLineEffectsController payLineEffectsController;
	protected FreeSpinEffectsController freeSpinEffectsController;
	protected FreeSpinDooberController freeSpinDooberController;
	
	[HideInInspector]
	public bool shouldUseShaderEffect = false;
	[HideInInspector]
	public bool shouldShowShroud = false;
	[HideInInspector]
	public bool shouldShowPaylineParticles = true;
	[HideInInspector]
	public bool shouldShowPaylineMesh = true;
	
	/// <summary>
	/// Adds the component on first access; every doober call goes through this getter rather than
	/// the field.
	/// </summary>
	protected FreeSpinDooberController FreeSpinDooberCtrller {
		get {
			if (freeSpinDooberController == null)
				freeSpinDooberController = Controllers.AddComponent<FreeSpinDooberController>();
			return freeSpinDooberController;
		}
	}

    protected IEnumerator coPlayEffectWhenSpin(GameObject objToAdd)
    {
        // The callback runs once the prefab is loaded. The burst is placed 15 units along
        // Vector3.back from the button and then parented, and setting Transform.parent keeps that
        // world position.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/SpinButtonBurstEffect",
            prefab =>
            {
                GameObject buttonBurst = GameObject.Instantiate(prefab) as GameObject;
                buttonBurst.transform.position = objToAdd.transform.position + Vector3.back * 15;
                buttonBurst.transform.parent = ScreenUtils.GetSubview();
            });
    }
	
	/// <summary>
	/// Creates the slots subclass, which the casts in the wrappers below depend on.
	/// </summary>
	public override WinCelebrationEffectsController WinCelebrationEffectsCtrller {
		get {
			if (winCelebrationEffectsController == null) {
				winCelebrationEffectsController = Controllers.AddComponent<SlotsWinCelebrationEffectsController>();
			}
			return winCelebrationEffectsController;
		}
	}
	
	public void CreateSlotsWinCelebrationEffectSmall(long totalWinnings) {
		(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).CreateSlotsWinCelebrationEffectSmall(totalWinnings);
	}
	
	public void CreateSlotsWinCelebrationEffectNormal(long totalWinnings) {
		(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).CreateSlotsWinCelebrationEffectNormal(totalWinnings);
	}
	
	public void CreateSlotsWinCelebrationEffectBig(long totalWinnings) {
		(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).CreateSlotsWinCelebrationEffectBig(totalWinnings);
	}
	
	public void CreateSlotsWinCelebrationEffectHuge(long totalWinnings) {
		(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).CreateSlotsWinCelebrationEffectHuge(totalWinnings);
	}
	
	public void CreateSlotsWinCelebrationTransitionTemp(long winnings=0, float yOffset=0, string title = "", bool shouldShowShroud = false, int ClaimID = int.MinValue) {
		(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).CreateSlotsWinCelebrationTransitionTemp(winnings, yOffset, title, shouldShowShroud, ClaimID);
	}

	public override SmallEffectsController SmallEffectsCtrller {
		get {
			if (smallEffectsController == null) {
				smallEffectsController = Controllers.AddComponent<SlotsSmallEffectsController>();
			}
			return smallEffectsController;
		}
	}
	
	public PayLineEffectsController PayLineEffectsCtrller {
		get {
			if (payLineEffectsController == null) {
				payLineEffectsController = Controllers.AddComponent<PayLineEffectsController>();
			}
			return payLineEffectsController;
		}
	}

	public IEnumerator coAllPaylineWinSmall(long totalWinnings, int claimId = int.MinValue, bool playSFX = true) {
		// Started on the win celebration controller so the coroutine runs on that component;
		// yielding the returned Coroutine makes the caller wait until it finishes.
		yield return WinCelebrationEffectsCtrller.StartCoroutine(
			(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).coShowSmallWin(totalWinnings, claimId, playSFX));
	}
	
	public IEnumerator coAllPaylineWinMedium(long totalWinnings, string gameName = "Mirage", 
		bool isFreeSpin = false, float zOffset = 0, int claimId = int.MinValue,
		Vector3 pos = new Vector3(), int layer = 24, bool playSFX = true, float playLength = 1f) {

			// Arguments are reordered for coShowMediumWin: claimId, playSFX and playLength come
			// before zOffset, pos and layer.
			yield return WinCelebrationEffectsCtrller.StartCoroutine(
				(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).coShowMediumWin(totalWinnings, gameName, isFreeSpin, claimId, playSFX, playLength, zOffset, pos, layer));
	}

	public IEnumerator coAllPaylineWinHuge(long totalWinnings, string gameName = "Mirage", bool isFreeSpin = false, float zOffset = 0, int claimId = int.MinValue) {
		yield return WinCelebrationEffectsCtrller.StartCoroutine(
			(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).coShowHugeWin(totalWinnings, gameName, isFreeSpin, claimId, zOffset));
	}

	public IEnumerator coAllPaylineWinEpic(long totalWinnings, string gameName = "Mirage", bool isFreeSpin = false,float zOffset = 0, int claimId = int.MinValue) {
		// The fifth argument to coShowEpicWin is fixed at true.
		yield return WinCelebrationEffectsCtrller.StartCoroutine(
			(WinCelebrationEffectsCtrller as SlotsWinCelebrationEffectsController).coShowEpicWin(totalWinnings, gameName, isFreeSpin, claimId, true, zOffset));
	}

	public GameObject CreateWildParticleEffect(Vector3 pos){
		// With particles turned off, callers get null, the same result as during
		// PayLineEffectsController's cooldown.
		if (shouldShowPaylineParticles) {
			return PayLineEffectsCtrller.CreateWildParticleEffect(pos);
		} 
		else {
			return null;
		}
	}
	
	public BoxParticles CreateBoxParticleEffect(Vector3 pos, float width = 320, float height = 340) {
		if (shouldShowPaylineParticles) {
			return PayLineEffectsCtrller.CreateBoxParticleEffect(pos, width, height);
		} 
		else {
			return null;
		}
	}
	
	public void CreateBoxParticleEffectCheap(Vector3 pos) {
		if (shouldShowPaylineParticles) {
			PayLineEffectsCtrller.CreateBoxParticleEffectCheap(pos);
		}
	}
	
	public void HighLightSymbol(GameObject objToHighLight) {
			// Only toggles the highlight children; the symbol is not recorded, moved or boxed, so
			// DisableAllHighlights does not undo this.
			PayLineEffectsCtrller.ActiveWhenHighlit(objToHighLight, true);
	}
	
	public void HighLightSymbol(GameObject objToHighLight, int xIndex, int yIndex,
			Color color, string gameName = "", string suit = "", bool isExpandedWild = false) { 
			// Uses the controller's default -80 depth offset.
			PayLineEffectsCtrller.HighLightSymbol(objToHighLight, xIndex, yIndex, gameName, color, suit);
	}
	
	public void DisableAllHighlights() {
			PayLineEffectsCtrller.DisableAllHighlights();
	}
	
	public void TracePayline(float paylineZPos) {
		PayLineEffectsCtrller.TracePayline(paylineZPos);
	}
	
	public FreeSpinEffectsController FreeSpinEffectsCtrller {
		get {
			if (freeSpinEffectsController == null) {
				freeSpinEffectsController = Controllers.AddComponent<FreeSpinEffectsController>();
			}
			return freeSpinEffectsController;
		}
	}

	public override void PlayEffectWhenSpin(GameObject objToAdd) {
		SpinButton spu = objToAdd.GetComponentInChildren<SpinButton>();
		// A spin button that is found but not accepting input suppresses the effect; when there is
		// no spin button at all, the effect still plays.
		if (spu != null && !spu.IsAcceptingInput)
		{
			return;
		}
        StartCoroutine(coPlayEffectWhenSpin(objToAdd));
	}

	public void TriggerFreeSpinEffects(GameObject spinButton, string gameName, bool enabled) {
		Vector3 pos = ScreenUtils.GetReelsCenter().transform.position;
		// Takes x and y from the reels center and forces z to 275.
		pos.z = 275;
		StartCoroutine(FreeSpinEffectsCtrller.coTriggerFreeSpinEffects(pos, spinButton, gameName, enabled));
	}
	
	public bool CreateFreeSpinDooberEffect(GameObject accumulator, List<GameObject> symbols, Vector3 offset, string gameName = null, Popsicle popsicle = null) {
		if (gameName == null)
		{
			// Without a game name, the generic doober prefab is used and no burst prefab is
			// passed.
			AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/accumulator/DooberFsGeneric",
			go =>
			{
				FreeSpinDooberCtrller.CreateFreeSpinDooberEffect(accumulator, symbols, offset, go, null, null, popsicle);
			});
		}
		else
		{
			// The callback reads gos[0] as the doober and gos[1] as the burst, matching the order
			// of the path list.
			AssetBundleManager.GetAssetsFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(ConfigManager.Config.GetBundleForGame(gameName)),
				new List<string>{"prefabs/Slots/Accumulators/DooberFs" + gameName, "prefabs/Slots/Accumulators/RoundelBurst" + gameName},
				gos =>
				{
					FreeSpinDooberCtrller.CreateFreeSpinDooberEffect(accumulator, symbols, offset, gos[0], gos[1], gameName, popsicle);
				});
		}
		// Returned before the loads finish, so it reports only whether the inputs can form a
		// doober, not whether one was spawned; an empty symbols list returns false even though
		// loading still begins.
		return accumulator != null && symbols != null && symbols.Count > 0;
	}



	public void CreateNynyAmbientEffect(){
		(SmallEffectsCtrller as SlotsSmallEffectsController).CreateNynyAmbient();
	}

	public void CreateMirageAmbientEffect(){
		(SmallEffectsCtrller as SlotsSmallEffectsController).CreateMirageAmbient();
	}

	public void PlayTextAnimation()
	{
		WheelGameEffectsCtrller.PlayTextAnimation();
		// Runs the transition with all defaults: zero winnings, no offset, an empty title and no
		// shroud.
		this.CreateSlotsWinCelebrationTransitionTemp();
	}

}
