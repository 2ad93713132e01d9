/*
 * Runs the Balance of Fortune bonus screen for LionFestivalProgressive. PrepareView reads the
 * slots metadata, loads the scene and two choice buttons, and PlayOpeningAnimation then either
 * reveals the buttons or, when there is no free-spin state, goes straight to the credit prize.
 * Picking free spins clears the bonus on the server and returns to the slot game with the current
 * slots state. Picking the prize asks the server for the amount, runs a digit-by-digit reveal,
 * claims the prize and exits. bofa, MaxChips and SkipToCreditsCollect are set in PrepareView and
 * read by every later coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class LionFestivalProgressiveBalanceSubView : SubViewController
{
    /// <summary>
    /// These public references are replaced in PrepareView with the instances loaded from the
    /// BalanceOfFortunes bundle.
    /// </summary>
    public GameObject scene;
    public Camera bonusCamera;
    public GameObject freeSpinsButton;
    public GameObject collectButton;
    public GameObject WinDialogue;

    /// <summary>
    /// Spun by RotateOrbsOnBase until a choice is made, then recolored by LerpOrbsColor.
    /// </summary>
    private GameObject orbs;
    private Animator bofAnimator;

    /// <summary>
    /// Copied from bofa.MaxChips. Its digit count sets how many characters FakeAmount reveals.
    /// </summary>
    private long MaxChips;
    private int Freespins;
    /// <summary>
    /// True when the metadata has no free-spin state. The opening then skips the choice, and the
    /// prize is shown from bofa without the preliminary server claim.
    /// </summary>
    private bool SkipToCreditsCollect;
    private BalanceOfFortuneAvailable bofa;

    /// <summary>
    /// Set only by ShowFireworkCelebration. While it is null, ExitBonusGame has no sound to stop.
    /// </summary>
    private string soundToStop;

    public override List<string> GetBundleDependencies()
    {
        // Adds the shared Garvetra bundle and the bundles of both games on top of the base list,
        // so the prefabs loaded in PrepareView are available.
        var bundles = base.GetBundleDependencies();
        bundles.AddRange(new List<string>{
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            ConfigManager.Config.GetBundleForGame("LionFestivalProgressive"),
            ConfigManager.Config.GetBundleForGame("BalanceOfFortunes")
        });

        return bundles;
    }

    public override void OnViewWillAppear()
	{
		// Locks the view and suppresses popups for as long as the bonus runs.
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
	}

    public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
    {
        // Every HUD item is hidden, whatever its type.
        return false;
    }

    public override IEnumerator PrepareView()
    {
        var meta = (MetaData)GameManager.GetInstance().GetMetaData();

        // An empty FreeSpinState array means there is no free-spin option to offer, so the bonus
        // becomes a prize-only collect.
        if(meta.SlotsState.FreeSpinState.Length > 0)
            Freespins = meta.SlotsState.FreeSpinState[0].NumRemainingFreeSpins;
        else
            SkipToCreditsCollect = true;

        // Prefers the BOFA entry from the last spin result and falls back to the slots state's
        // entry. Both sources use only the first element.
        if (meta.SlotsState.LastSpinResult != null)
        {
            bofa = ((global::DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels.SpinResult)meta.SlotsState.LastSpinResult).BOFA[0];
        }
        else
        {
            bofa = meta.SlotsState.BOFA[0];
        }

        //These are the assests of the Bonus game
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/Balance", 
            (GameObject prefab) =>
            {
                // The three loads are yielded one after another, so the scene, camera,
                // WinDialogue, animator and orbs all exist before the button callbacks run.
                this.scene = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
                this.bonusCamera = this.scene.transform.Find("BonusCamera").GetComponent<Camera>();
                // Speeds up the cameraAnim02 clip that PlayOpeningAnimation plays, shortening the
                // camera intro.
                this.bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;
                this.WinDialogue = this.scene.transform.Find("WinDialogue").gameObject;

                this.viewObjects.Add(scene);
                this.bofAnimator = this.scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();

                this.orbs = this.scene.transform.Find("Models/orbs_no_animation").gameObject;
                // The coroutine is started by its string name so that DisableButtons can stop it
                // with StopCoroutine("RotateOrbsOnBase").
                StartCoroutine("RotateOrbsOnBase");
            });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton",
            (GameObject prefab) =>
            {
                this.freeSpinsButton = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperRight, new Vector3(-300,306, 0));
                var btn = this.freeSpinsButton.GetComponent<ScalingButton>();
                // The button targets this view's GameObject. It stays disabled and inactive until
                // PlayOpeningAnimation enables it.
                btn.targetObject = this.gameObject;
                btn.SetButtonEnabled(false);
                this.freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = this.Freespins.ToString();
                this.freeSpinsButton.SetActive(false);
            });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/CollectButton",
            (GameObject prefab) =>
            {
                this.collectButton = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperLeft, new Vector3(300,306, 0));
                var btn = this.collectButton.GetComponent<ScalingButton>();
                btn.targetObject = this.gameObject;
                btn.SetButtonEnabled(false);
                // MaxChips is stored here so that FakeAmount knows how many digits to show.
                MaxChips = bofa.MaxChips;
                this.collectButton.transform.Find("Min").GetComponent<tk2dTextMesh>().text = bofa.MinChips.ToString();
                this.collectButton.transform.Find("Max").GetComponent<tk2dTextMesh>().text = bofa.MaxChips.ToString();
                this.collectButton.SetActive(false);
            });
             
        // The base preparation runs only after all three prefabs are loaded.
        yield return StartCoroutine(Base_ViewController_PrepareView());
    }

    public override IEnumerator PlayOpeningAnimation()
    {
        var universalManager = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
        CommonTrackingEvent trackingEventCommon;

        // Logs a bonus-enter event, with the game name from GetGameName as st2.
        trackingEventCommon = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter);
        var eventParam = new Dictionary<string, string>();
        eventParam.Add("st2", GetGameName());
        eventParam.Add("st3", "BalanceOfFortune");
        universalManager.LogEventWithParameters(trackingEventCommon, eventParam);

        if (!SkipToCreditsCollect)
        {
            this.bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalTrans1, 0.5f);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Intro, 0.5f, 4);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Loop, 0.5f, 6.3f, true);
            // The buttons stay hidden and disabled for 6.5 s while the camera move and the music
            // start.
            yield return new WaitForSeconds(6.5f);
            this.freeSpinsButton.SetActive(true);
            this.collectButton.SetActive(true);
            this.collectButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
            this.freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
            this.collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true); 
            this.freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true); 
        }
        else
        {
            // Skip path: waits one frame after Play, then moves the clip to 7.5 s so the camera
            // jumps past most of the intro. After 2 more seconds it collects with no player input.
            this.bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
            yield return null;
            this.bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;                
            yield return new WaitForSeconds(2);
            CollectPrize(); 
        }
    }
    
    /// <summary>
    /// Adds the fireworks prefab to the current subview and tracks it in viewObjects. It then keeps
    /// the win sound going for 55.644 s, unless ExitBonusGame stops it first through soundToStop.
    /// </summary>
    IEnumerator ShowFireworkCelebration()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GarvetraFireworksCelebration01",
            (GameObject prefab) =>
            {
                var fireworkObj = ViewManager.GetInstance().GetViewController().GetSubview()
                    .InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperCenter);
                viewObjects.Add(fireworkObj);
                
            });
            
        soundToStop = "garvetra_Win_24";
        SoundManager.GetInstance().PlaySoundEffect("main", "audio/" + soundToStop, 0.5f);
        yield return new WaitForSeconds(55.644f);                 
        SoundManager.GetInstance().StopLoopingSoundEffect(soundToStop);
    }

    /// <summary>
    /// Turns the orbs about the Y axis at 15 degrees per second, one update per frame, until
    /// DisableButtons stops the coroutine.
    /// </summary>
    public IEnumerator RotateOrbsOnBase()
    {
        var angle = 0f;
        while(true)
        {
            // Because * and % share precedence and evaluate left to right, this is (15 *
            // deltaTime) % 360. For example, deltaTime 0.02 adds 0.3 degrees. The angle itself is
            // never wrapped.
            angle += 15 * Time.deltaTime % 360;
            this.orbs.transform.rotation = Quaternion.Euler(new Vector3(0, -angle));
            yield return null;
        }   
    }

    /// <summary>
    /// Free-spins pick. DisableButtons runs first, then the blue orb fade and the choreography run
    /// as parallel coroutines.
    /// </summary>
    public void PlayFreeSpins()
    {
        DisableButtons();
        StartCoroutine(LerpOrbsColor(new Color(0f, 0f, 1f)));
        StartCoroutine(DoFreeSpinsCoreography());
    }

    public IEnumerator DoFreeSpinsCoreography()
    {       
        // Switches the scale animator to its free-game state and swaps the idle plaque glows for
        // the free-game highlights.
        this.bofAnimator.SetBool("fg_select", true);
        this.freeSpinsButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true); 
        this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
        this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
        this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame").gameObject.SetActive(true);
        this.scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowBlue").gameObject.SetActive(true);
        
        yield return new WaitForSeconds(4);

        // The return to the slot game, with the current SlotsState, happens only in the server
        // callback after the bonus is cleared.
        DotNetMobileServer.GetInstance()
        .LionFestivalProgressive_BalanceOfFortune_Clear(() =>
        {
            var meta = (MetaData)GameManager.GetInstance().GetMetaData();
            EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("LionFestivalProgressive", CommonConfig.CommonGameTypes.Slots), meta.SlotsState, ViewTransition.Type.BONUSGAME_OUT);
        });

        // Runs as soon as the clear request is sent, without waiting for its callback.
        this.WinDialogue.SetActive(false);             
    }

    /// <summary>
    /// Prize pick. It is called from the skip path of PlayOpeningAnimation as well as for a player
    /// choice.
    /// </summary>
    public void CollectPrize()
    {
        DisableButtons();
        StartCoroutine(LerpOrbsColor(new Color(1f, 0f, 0f)));
        StartCoroutine(CollectBalancePrize());
    }

    /// <summary>
    /// Fades the orb material's RGB linearly to finalColor over one second. For example, white to
    /// red is (1, 0.5, 0.5) at 0.5 s.
    /// </summary>
    IEnumerator LerpOrbsColor(Color finalColor)
    {
        var OrbsToColor = this.orbs.transform.Find("optimized_scene_mesh/orbs").transform;
        var startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
        Color updatedColor = new Color();

        float elapsedTime = 0.0f;
        float dt = 0.0f;
        float duration = 1f;
       
        while(elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // dt can pass 1 on the last frame, and Mathf.Lerp clamps it. The assignment after the
            // loop sets the exact final color.
            dt = (elapsedTime/duration);

            updatedColor.r = Mathf.Lerp(startingColor.r, finalColor.r, dt);
            updatedColor.g = Mathf.Lerp(startingColor.g, finalColor.g, dt);
            updatedColor.b = Mathf.Lerp(startingColor.b, finalColor.b, dt);

            OrbsToColor.GetComponent<Renderer>().material.color = updatedColor;

            yield return null;
        }
        OrbsToColor.GetComponent<Renderer>().material.color = finalColor;       
    }

    IEnumerator CollectBalancePrize()
    {
        // Triggers the animator's credit-prize state and its glows. After 3.5 s the sweep sound
        // plays, and after 0.5 s more the buttons hide and the camera zooms.
        this.bofAnimator.SetBool("cp_select", true);
        this.collectButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true); 
        this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
        this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
        this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
        this.scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);
         
        yield return new WaitForSeconds(3.5f);                 
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
        yield return new WaitForSeconds(.5f);                 
        
        this.HideButtons();
        this.bonusCamera.GetComponent<Animation>().Play("cameraZoomInLeft");

        // The skip path reveals bofa.MoneyLeft directly. The normal path first sends a non-final
        // claim and reveals the MoneyLeft value from its response. That failure callback is empty,
        // so without a response the reveal never starts.
        if (SkipToCreditsCollect)
        {
            StartCoroutine(FinalAmountAnticipation(bofa.MoneyLeft));
        }
        else
        {
            DotNetMobileServer.GetInstance()
            .LionFestivalProgressive_BalanceOfFortune_Claim(false, (response) =>
            {
                StartCoroutine(FinalAmountAnticipation(response.MoneyLeft));
            }, () => { });
        }

        yield return null;
    }

    /// <summary>
    /// Shows the win dialogue and its amount. On the skip path the amount is set at once; otherwise
    /// it is revealed digit by digit. It then sends the final claim and leaves the bonus from that
    /// claim's callback.
    /// </summary>
    IEnumerator FinalAmountAnticipation(decimal amount)
    {
        yield return new WaitForSeconds(1f);
        this.WinDialogue.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        var winAmount = this.WinDialogue.transform.FindChild("WinAmount").gameObject;
        winAmount.SetActive(true);
        // The "####" format rounds away the fractional part and adds no separators, so 1234.6
        // becomes "1235".
        string amountText = amount.ToString("####");
        if (SkipToCreditsCollect)
        {
            winAmount.GetComponent<tk2dTextMesh>().text = amountText;
            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return StartCoroutine(FakeAmount(winAmount.GetComponent<tk2dTextMesh>(), amountText));
            // The fireworks run in parallel, only when the amount ranks as Win_24. The 2 s wait
            // does not wait for them.
            if (GameManager.GetInstance().GetSpinWinningLevel(amount, false) == "Win_24")
            {
                StartCoroutine(ShowFireworkCelebration());
            }
            yield return new WaitForSeconds(2f);
        }

        // The final claim passes true. Its callback fires the common events, logs the win with
        // amountText as the value, clears the free-spin state, and only then starts the exit.
        DotNetMobileServer.GetInstance()
        .LionFestivalProgressive_BalanceOfFortune_Claim(true, (response) =>
        {
            TriggerCommonDtoEvents.TriggerAllEvents(response.Common);
            
            var universalManager = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
            SlotsTrackingEvent trackingEventSlot;

            trackingEventSlot = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
            var eventParam = new Dictionary<string, string>();
            eventParam.Add("st2", GetGameName());
            eventParam.Add("st3", "Bonus");
            eventParam.Add("v", amountText);
            universalManager.LogEventWithParameters(trackingEventSlot, eventParam);

            var meta = (MetaData)GameManager.GetInstance().GetMetaData();
            // The generic SlotsState is cast to the game-specific State to reach
            // ClearFreeSpinState.
            var state = (global::DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)meta.GetState("SlotsState");
            ((global::DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels.State)state).ClearFreeSpinState();
            StartCoroutine(ExitBonusGame());
        }, () => { });
    }

    /// <summary>
    /// Refreshes the chip display, waits 5 s, stops any fireworks sound still playing, then returns
    /// to the slot game. Unlike the free-spins path, it passes a null state.
    /// </summary>
    IEnumerator ExitBonusGame()
    {
        EventManager.OnUpdateChipDisplay(true, true);
        yield return new WaitForSeconds(5f);
        
        if (soundToStop != null)
        {
            SoundManager.GetInstance().StopSoundEffect(soundToStop);
        }

        EventManager.OnTransitionToGame(
            ConfigManager.Config.GetGameName("LionFestivalProgressive", CommonConfig.CommonGameTypes.Slots),
            null,
            ViewTransition.Type.BONUSGAME_OUT);

            this.WinDialogue.SetActive(false);
    }

    /// <summary>
    /// Both choice paths call this first. It stops the orb spin and the music loop and disables
    /// both buttons and their idle glows, so that a second pick cannot start.
    /// </summary>
    private void DisableButtons()
    {
        StopCoroutine("RotateOrbsOnBase");
        SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalBGM_Loop);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButton, 0.5f);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalPickFeat, 0.5f, 1);
        this.collectButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
        this.collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
        
        this.freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
        this.freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);  
    }

    public void HideButtons()
    {
        this.collectButton.SetActive(false);
        this.freeSpinsButton.SetActive(false);
    }
    /// <summary>
    /// Fills the amount from right to left. The left part keeps scrambling until each digit lands,
    /// and the display is as wide as MaxChips. With MaxChips 50000 and amountText "1200", the
    /// positions from the right get 0, 0, 2, 1 and then a padded 0, giving "01200".
    /// </summary>
    IEnumerator FakeAmount(tk2dTextMesh text, string amountText)
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareRoll, 0.5f, 0f, true);

        int maxChars = MaxChips.ToString().Length;
        // The buffer starts as the digits of MaxChips, so it has exactly maxChars slots.
        char[] charValues = MaxChips.ToString().ToCharArray();
        float startTime = Time.time;
        float step = 2f;
        float lastStep = startTime;
        float fakeStep = .04f;
        float lastFakeStep = startTime;
        int stepsTaken = 0;
        float currentTime = startTime;
        int charsToSet = maxChars;

        while (stepsTaken < maxChars)
        {
            float delta = currentTime - lastStep;
            // The first digit lands after more than 2 s, the second and third after 1 s each, and
            // every later one after 2.3 s. A five-digit reveal therefore takes about 8.6 s.
            if (delta > step)
            {
                step = 1f;
                lastStep = currentTime;
                ++stepsTaken;
                --charsToSet;
                // Once amountText runs out of digits, the remaining left positions are padded with
                // '0'. When amountText is longer than maxChars, only its rightmost maxChars digits
                // are placed.
                if (stepsTaken > amountText.Length)
                {
                    charValues[maxChars - stepsTaken] = '0';
                }
                else
                {
                    charValues[maxChars - stepsTaken] = amountText[amountText.Length - stepsTaken];
                }
                
                // The last digit plays the final hits and breaks out before any scramble, so the
                // buffer is written once more after the loop.
                if (stepsTaken == maxChars)
                {
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit6", 0.5f);
                    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingle, 0.5f);
                    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalImpactSingle, 0.5f);
                    break;
                }

                // From the third digit on, the snare roll gives way to a crescendo and the wait
                // grows to 2.3 s. Hit sounds 1 to 5 follow the step count, and Hit5 repeats after
                // that.
                if (stepsTaken < 6)
                {
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit" + stepsTaken, 0.5f);
                    if (stepsTaken == 3)
                    {
                        step = 2.3f;
                        SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalSnareRoll);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
                    }
                    else if (stepsTaken > 3)
                    {
                        step = 2.3f;
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
                    }
                }
                else
                {
                    step = 2.3f;
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit5", 0.5f);
                    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f);
                    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
                    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
                }

            }

            // About every 0.04 s, it rewrites the charsToSet unrevealed positions on the left with
            // random digits and pushes the buffer to the text mesh.
            if (currentTime - lastFakeStep > fakeStep)
            {
                for (int i = 0; i < charsToSet; ++i)
                {
                    charValues[i] = UnityEngine.Random.Range(0, 9).ToString()[0];

                }
                text.text = new string(charValues);

                lastFakeStep = currentTime;
            }

            yield return null;

            // Time.time is read after the yield, so on the first pass the timing deltas are zero.
            currentTime = UnityEngine.Time.time;
        }

        text.text = new string(charValues);
    }

    /// <summary>
    /// Used as the st2 analytics parameter. Subclasses can override it to report another game name.
    /// </summary>
    protected virtual string GetGameName()
    {
        return "LionFestivalProgressive";
    }
}
