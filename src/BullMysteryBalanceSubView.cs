/*
 * Runs the Balance of Fortune bonus choice screen for BullMystery. It loads a 3D scene and two
 * choice buttons from asset bundles, reveals the buttons after a camera move, and then sends the
 * player's pick to the server before transitioning back to the slots game. PrepareView reads one
 * BOFA offer from metadata and loads the prefabs in sequence. That fills the scene, orbs, animator
 * and button fields, which every later method depends on. Each choice handler first calls
 * DisableButtons, then runs an orb colour fade alongside its own choreography coroutine. The orb
 * spin started during loading keeps running until DisableButtons stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryGameModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels;

/// <summary>
/// Subview holding the bonus scene, its two choice buttons and the offer data they display.
/// </summary>
public class BullMysteryBalanceSubView : SubViewController
{
    public GameObject scene;
    public Camera bonusCamera;
    public GameObject freeSpinsButton;
    public GameObject superSpinButton;
    public GameObject WinDialogue;
    protected GameObject orbs;
    protected Animator bofAnimator;
    protected long MaxChips;
    /// <summary>
    /// Read back inside the free-spins server callback to overwrite the slots state's remaining
    /// free spins.
    /// </summary>
    protected int Freespins;
    /// <summary>
    /// When true, PlayOpeningAnimation skips the button reveal and collects the credit prize by
    /// itself.
    /// </summary>
    protected bool SkipToCreditsCollect;
    /// <summary>
    /// The offer entry taken from metadata. Its counts fill the button labels, and its remainder
    /// chooses which super-spin prefab loads.
    /// </summary>
    protected BalanceOfFortuneAvailable BOFA;

    public override List<string> GetBundleDependencies()
    {
        // The base list is extended rather than replaced, so the base controller's own
        // dependencies stay. "main" is the bundle every sound in this class plays from.
        List<string> list = base.GetBundleDependencies();
        list.AddRange(new List<string>
        {
            "main",
            ConfigManager.Config.GetBundleForGame("BullMystery"),
            ConfigManager.Config.GetBundleForGame("BalanceOfFortunes")
        });
        return list;
    }

    /// <summary>
    /// Locks the view and suppresses popups before any bonus prefab is shown.
    /// </summary>
    public override void OnViewWillAppear()
    {
        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
    }

    /// <summary>
    /// Returns false for every HUD item type, so the main HUD is hidden for the whole bonus.
    /// </summary>
    public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
    {
        return false;
    }

    public override IEnumerator PrepareView()
    {
        // The cast assumes the game manager holds BullMystery game metadata; any other type throws
        // InvalidCastException here.
        MetaData meta = (MetaData)GameManager.GetInstance().GetMetaData();
        if (meta.SlotsState.LastSpinResult != null)
        {
            // The most recent spin result is preferred over stored state, and only the first entry
            // is used; an empty BOFA array throws here.
            BOFA = ((DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.SpinResult)meta.SlotsState.LastSpinResult).BOFA[0];
        }
        else
        {
            BOFA = meta.SlotsState.BOFA[0];
        }
        // Captured before the buttons are built so the free-spin label and the later state write
        // use the same count.
        Freespins = BOFA.FreeSpins;
        // The loads are yielded one after another. Later steps rely on the fields this callback
        // fills, such as scene, orbs and bofAnimator.
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/SuperBalance", delegate(GameObject prefab)
        {
            // The camera, dialogue, animator and orbs are all found by child path under this
            // scene. A renamed child in the prefab yields a null reference on these lines.
            scene = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
            bonusCamera = scene.transform.Find("BonusCamera").GetComponent<Camera>();
            // Playing the camera clip at 1.25x shortens it: an 8-second clip would finish in 6.4
            // seconds.
            bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;
            WinDialogue = scene.transform.Find("WinDialogue").gameObject;
            viewObjects.Add(scene);
            bofAnimator = scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();
            orbs = scene.transform.Find("Models/orbs_no_animation").gameObject;
            // Started by its string name so that DisableButtons can stop it with the same name. It
            // loops every frame until then.
            StartCoroutine("RotateOrbsOnBase");
        }, false, false, false, true);
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton", delegate(GameObject prefab)
        {
            // Both buttons sit at y 306, mirrored at x -300 and +300 from the middle-left and
            // middle-right anchors. Each targets this view's game object and starts disabled and
            // inactive.
            freeSpinsButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleLeft, new Vector3(-300f, 306f, 0f));
            ScalingButton component = freeSpinsButton.GetComponent<ScalingButton>();
            component.targetObject = base.gameObject;
            component.SetButtonEnabled(false);
            // The label shows the captured count as plain digits; for example, 12 free spins shows
            // "12".
            freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = Freespins.ToString();
            freeSpinsButton.SetActive(false);
        }, false, false, false, true);
        // Which super-spin prefab loads depends on the remainder: with leftover free spins, the
        // button also shows that remainder.
        if (BOFA.FreeSpinsRemainder > 0)
        {
            yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/SuperSpinButton1", delegate(GameObject prefab)
            {
                superSpinButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleRight, new Vector3(300f, 306f, 0f));
                ScalingButton component = superSpinButton.GetComponent<ScalingButton>();
                component.targetObject = base.gameObject;
                component.SetButtonEnabled(false);
                superSpinButton.transform.Find("SuperFreeGames").GetComponent<tk2dTextMesh>().text = BOFA.SuperSpins.ToString();
                superSpinButton.transform.Find("FreeSpins").GetComponent<tk2dTextMesh>().text = BOFA.FreeSpinsRemainder.ToString();
                superSpinButton.SetActive(false);
            }, false, false, false, true);
        }
        else
        {
            yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/SuperSpinButton2", delegate(GameObject prefab)
            {
                superSpinButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleRight, new Vector3(300f, 306f, 0f));
                ScalingButton component = superSpinButton.GetComponent<ScalingButton>();
                component.targetObject = base.gameObject;
                component.SetButtonEnabled(false);
                superSpinButton.transform.Find("SuperFreeGames").GetComponent<tk2dTextMesh>().text = BOFA.SuperSpins.ToString();
                superSpinButton.SetActive(false);
            }, false, false, false, true);
        }
        // Base preparation runs only after every prefab has loaded, so the buttons exist before
        // PlayOpeningAnimation touches them.
        yield return base.StartCoroutine(Base_ViewController_PrepareView());
    }

    public override IEnumerator PlayOpeningAnimation()
    {
        // Normal path: play the camera move with sounds, wait, then show and enable both buttons
        // with their idle glow.
        if (!SkipToCreditsCollect)
        {
            bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalTrans1, 0.5f, 0f, false, true);
            // This background track is the one DisableButtons later stops with
            // StopLoopingSoundEffect.
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_S_Bal_BGM, 0.5f, 4f, true, true);
            // The buttons stay hidden and disabled until the camera move ends, so the player
            // cannot choose before the reveal finishes.
            yield return new WaitForSeconds(6.5f);
            freeSpinsButton.SetActive(true);
            superSpinButton.SetActive(true);
            superSpinButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
            freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
            superSpinButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true);
            freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true);
        }
        else
        {
            // Skip path: no sounds and no buttons. The camera jumps near its end and the credit
            // prize is collected after 2 seconds.
            bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
            yield return null;
            // Jumping the animation to 7.5s needs one frame after Play, so the clip has actually
            // started before its time is set.
            bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;
            yield return new WaitForSeconds(2f);
            CollectPrize();
        }
    }

    /// <summary>
    /// Spins the orbs around the Y axis until StopCoroutine is called by name. Because angle is
    /// negated, the rotation runs in the negative direction.
    /// </summary>
    public IEnumerator RotateOrbsOnBase()
    {
        float angle = 0f;
        while (true)
        {
            // The modulo binds to 15f * Time.deltaTime alone, not to the sum, so angle keeps
            // growing. This gives about 15 degrees per second.
            angle += 15f * Time.deltaTime % 360f;
            orbs.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f - angle, 0f));
            yield return null;
        }
    }

    /// <summary>
    /// Free-spins choice: the orbs fade to blue over one second while the free-spins sequence runs
    /// alongside.
    /// </summary>
    public void PlayFreeSpins()
    {
        // Disabling the buttons first stops a second choice from starting both choreographies.
        DisableButtons();
        StartCoroutine(LerpOrbsColor(new Color(0f, 0f, 1f)));
        StartCoroutine(DoFreeSpinsCoreography());
    }

    /// <summary>
    /// Sets the animator flag, swaps the idle plaque glows for the free-game flare, and lights the
    /// blue orb glow. After 4 seconds it sends the choice to the server.
    /// </summary>
    public IEnumerator DoFreeSpinsCoreography()
    {
        bofAnimator.SetBool("fg_select", true);
        freeSpinsButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame").gameObject.SetActive(true);
        scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowBlue").gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalCreditTrans, 0.5f, 0.1f, false, true);
        // The request goes out only after the 4-second animation. On success, the callback moves
        // to the slots game with the current SlotsState.
        DotNetMobileServer.GetInstance().BullMystery_ChooseFreeSpins(delegate
        {
            MetaData metaData = (MetaData)GameManager.GetInstance().GetMetaData();
            EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("BullMystery", CommonConfig.CommonGameTypes.Slots), metaData.SlotsState, ViewTransition.Type.BONUSGAME_OUT, false);
            // The state is fetched again by key after the transition call and cast to the
            // BullMystery slots State, so another state type throws here.
            DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.State state = (DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");
            // Clearing super spins and forcing the free-spin count runs after the transition call,
            // inside the server callback, and assumes FreeSpinState already has an entry.
            state.SuperFreeSpinState = new DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SuperFreeSpinState[1];
            state.SuperFreeSpinState[0] = new DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SuperFreeSpinState(new DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SuperFreeSpinPackage());
            state.SuperFreeSpinState[0].NumRemainingSuperSpins = 0;
            // Whatever the server returned, the remaining free spins become the count captured in
            // PrepareView; for example, 10 captured gives 10 remaining.
            state.FreeSpinState[0].NumRemainingFreeSpins = Freespins;
        });
        // Runs right after the request is issued, without waiting for its callback.
        WinDialogue.SetActive(false);
    }

    /// <summary>
    /// Credit-prize choice, also called by the skip path of PlayOpeningAnimation. It follows the
    /// same pattern as PlayFreeSpins, with red orbs.
    /// </summary>
    public void CollectPrize()
    {
        DisableButtons();
        StartCoroutine(LerpOrbsColor(new Color(1f, 0f, 0f)));
        StartCoroutine(CollectBalancePrize());
    }

    /// <summary>
    /// Fades the orb material from its current colour to finalColor. Starting from blue (0,0,1)
    /// toward red, half a second in gives (0.5,0,0.5).
    /// </summary>
    private IEnumerator LerpOrbsColor(Color finalColor)
    {
        // Both colour coroutines look up the same child path, so a second fade overwrites the
        // first frame by frame.
        Transform OrbsToColor = orbs.transform.Find("optimized_scene_mesh/orbs").transform;
        Color startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
        Color updatedColor = default(Color);
        float elapsedTime = 0f;
        float dt = 0f;
        float duration = 1f;
        // Linear blend over one second; the final assignment snaps to the exact colour when the
        // last frame overshoots. Alpha is left at 0 inside the loop.
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            dt = elapsedTime / duration;
            updatedColor.r = Mathf.Lerp(startingColor.r, finalColor.r, dt);
            updatedColor.g = Mathf.Lerp(startingColor.g, finalColor.g, dt);
            updatedColor.b = Mathf.Lerp(startingColor.b, finalColor.b, dt);
            OrbsToColor.GetComponent<Renderer>().material.color = updatedColor;
            yield return null;
        }
        OrbsToColor.GetComponent<Renderer>().material.color = finalColor;
    }

    /// <summary>
    /// Sends the super-spin choice, then fetches fresh metadata inside that callback. Meanwhile the
    /// coroutine plays the credit choreography and afterwards polls for the fetched result.
    /// </summary>
    private IEnumerator CollectBalancePrize()
    {
        // A local captured by the nested metadata callback; the coroutine only continues once that
        // callback has set it.
        MetaData state = null;
        // The server call starts before the animation, so the metadata fetch can finish while the
        // choreography plays.
        DotNetMobileServer.GetInstance().BullMystery_ChooseSuperSpins(delegate
        {
            DotNetMobileServer.GetInstance().Game_GetMetaData("BullMystery", delegate(IGameModelsMetaData s)
            {
                state = s as MetaData;
            }, delegate
            {
                // If fetching the metadata fails, the session restarts and state stays null.
                DorveRo.Network.Singleton<DorveRo.Network.INetworkManager, DorveRo.Network.NetworkManager>.Instance.RestartSession();
            }, true);
        });
        // Mirrors the free-spins glow swap for the credit side: the credit-prize flare comes on,
        // both idle plaque glows go off, and the red orb glow lights.
        bofAnimator.SetBool("cp_select", true);
        superSpinButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
        scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_S_Bal_Pick, 0.5f, 0.1f, false, true);
        // Together with the next wait this gives 4 seconds of animation before polling, so a fast
        // metadata response is held until the sequence ends.
        yield return new WaitForSeconds(3.5f);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0.1f, false, true);
        yield return new WaitForSeconds(0.5f);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalCreditTrans, 0.5f, 0.1f, false, true);
        // Waits for the fetched metadata before leaving the bonus. With no result this loop never
        // ends.
        while (state == null)
        {
            yield return new WaitForEndOfFrame();
        }
        // Unlike the free-spins path, this passes the freshly fetched metadata and leaves the
        // slots state unpatched.
        EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("BullMystery", CommonConfig.CommonGameTypes.Slots), state, ViewTransition.Type.BONUSGAME_OUT, false);
        yield return null;
    }

    /// <summary>
    /// Called first by both choice paths. It stops the orb spin and the background loop, plays the
    /// selection sounds, and disables both buttons along with their idle glows.
    /// </summary>
    private void DisableButtons()
    {
        // Stopping by name only works because the coroutine was started by its string name.
        StopCoroutine("RotateOrbsOnBase");
        SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_S_Bal_BGM);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButton, 0.5f, 0f, false, true);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalPickFeat, 0.5f, 1f, false, true);
        superSpinButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
        superSpinButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
        freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
        freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the same fixed game key that the bundle and game-name lookups in this class pass as
    /// a literal.
    /// </summary>
    protected string GetGameName()
    {
        return "BullMystery";
    }
}
