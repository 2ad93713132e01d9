/*
 * Runs a two-choice bonus screen where the player either takes the remaining free spins or
 * collects a credit prize, then hands control back to the slot game. PrepareView reads the
 * free-spin count and the prize record from game metadata, loads the scale scene and two buttons,
 * and starts the orb spin. PlayOpeningAnimation then reveals the buttons or, when no free spins
 * are left, picks the prize itself. Both choices run DisableButtons before their own coroutine,
 * which stops the orb spin and background loop and locks both buttons. The prize path gets the
 * amount, reveals it digit by digit across the width of MaxChips, confirms the claim with the
 * server, clears the free-spin state and leaves the bonus.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels;
using UnityEngine;
using Random = UnityEngine.Random;
using System;

public class AdornedPeacockBalanceSubView : SubViewController
{
    public GameObject scene;
    public Camera bonusCamera;
    public GameObject freeSpinsButton;
    public GameObject collectButton;
    public GameObject WinDialogue;
    GameObject orbs;
    Animator bofAnimator;
    /// <summary>
    /// Prize ceiling copied from the prize record when the collect button loads; its digit count
    /// sets how many places FakeAmount reveals.
    /// </summary>
    long MaxChips;
    int Freespins;
    /// <summary>
    /// Set when metadata holds no free-spin state; the opening then offers no choice, and the prize
    /// amount comes from bofa without the first server claim.
    /// </summary>
    bool SkipToCreditsCollect;
    BalanceOfFortuneAvailable bofa;
    /// <summary>
    /// Holds the fireworks sound name only once the celebration has started, so ExitBonusGame stops
    /// a sound only when one was played.
    /// </summary>
    string soundToStop;
    /// <summary>
    /// Kept so DisableButtons can stop the endless orb spin once a choice is made.
    /// </summary>
    Coroutine rotateOrbsRoutine;

    public override List<string> GetBundleDependencies()
    {
        List<string> bundleList = base.GetBundleDependencies();
        bundleList.AddRange(new List<string> { "main", SlotsConfig.BUNDLE_COMMON_GARVETRA, ConfigManager.Config.GetBundleForGame("AdornedPeacock"), ConfigManager.Config.GetBundleForGame("BalanceOfFortunes") });
        return bundleList;
    }

    public override void OnViewWillAppear()
    {
        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
    }

    public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
    {
        return false;
    }

    public override IEnumerator PrepareView()
    {
        var meta = (MetaData)GameManager.GetInstance().GetMetaData();
        // Only the first free-spin entry is read; an empty array switches the view to the
        // automatic prize path.
        if (meta.SlotsState.FreeSpinState.Length > 0)
        {
            var freespin = meta.SlotsState.FreeSpinState;
            Freespins = freespin[0].NumRemainingFreeSpins;
        }
        else
        {
            SkipToCreditsCollect = true;
        }

        // The prize record comes from the last spin result when one is stored, otherwise from the
        // slots state; either way only the first BOFA entry is used.
        if (meta.SlotsState.LastSpinResult != null)
        {
            bofa = ((SpinResult)meta.SlotsState.LastSpinResult).BOFA[0];
        }
        else
            bofa = meta.SlotsState.BOFA[0];

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/Balance", prefab =>
        {
            scene = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter);
            bonusCamera = scene.transform.Find("BonusCamera").GetComponent<Camera>();
            bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;
            WinDialogue = scene.transform.Find("WinDialogue").gameObject;
            viewObjects.Add(scene);
            bofAnimator = scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();
            orbs = scene.transform.Find("Models/orbs_no_animation").gameObject;
            // Started only after orbs is assigned, because RotateOrbsOnBase reads it every frame.
            rotateOrbsRoutine = StartCoroutine(RotateOrbsOnBase());
        });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton", prefab =>
        {
            freeSpinsButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleRight, new Vector3(-300, 306, 0));
            ScalingButton button = freeSpinsButton.GetComponent<ScalingButton>();
            // The button targets this view's object and stays disabled and hidden until
            // PlayOpeningAnimation shows it.
            button.targetObject = gameObject;
            button.SetButtonEnabled(false);
            freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = Freespins.ToString();
            freeSpinsButton.SetActive(false);
        });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/CollectButton", prefab =>
        {
            collectButton = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleLeft, new Vector3(300, 306, 0));
            ScalingButton button = collectButton.GetComponent<ScalingButton>();
            button.targetObject = gameObject;
            button.SetButtonEnabled(false);
            // This callback runs after bofa has been chosen above, so the limits shown belong to
            // that prize record.
            MaxChips = bofa.MaxChips;
            collectButton.transform.Find("Min").GetComponent<tk2dTextMesh>().text = bofa.MinChips.ToString();
            collectButton.transform.Find("Max").GetComponent<tk2dTextMesh>().text = bofa.MaxChips.ToString();
            collectButton.SetActive(false);
        });
        yield return StartCoroutine(Base_ViewController_PrepareView());
    }

    public override IEnumerator PlayOpeningAnimation()
    {
        if (!SkipToCreditsCollect)
        {
            // Both buttons stay hidden and disabled through the 6.5-second intro so no choice can
            // start before the camera move has played.
            bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalTrans1, 0.5f, 0f);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Intro, 0.5f, 4.0f);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Loop, 0.5f, 6.3f, true);
            yield return new WaitForSeconds(6.5f);
            freeSpinsButton.SetActive(true);
            collectButton.SetActive(true);
            collectButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
            freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(true);
            collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true);
            freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(true);
        }
        else
        {
            //There are no free spins left, skip to the credits collect and update it
            bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
            yield return null; //Just to make sure the Animation is ready to change its time
            // Jumping the clip to 7.5 seconds shows its end pose at once instead of playing the
            // whole intro.
            bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;
            yield return new WaitForSeconds(2.0f);
            // Picks the prize on the player's behalf, since no free spins remain to choose.
            CollectPrize();
        }
    }

    IEnumerator ShowFireworkCelebration()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GarvetraFireworksCelebration01", prefab =>
        {
            // Spawned on whichever subview is current, yet tracked in this view's viewObjects.
            var go =
                ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter);
            viewObjects.Add(go);
        });
        // Recording the name lets ExitBonusGame cut the sound if the exit comes before the
        // 55.644-second wait ends.
        soundToStop = "garvetra_Win_24";
        SoundManager.GetInstance().PlaySoundEffect("main", "audio/" + soundToStop, 0.5f);
        yield return new WaitForSeconds(55.644f);
        SoundManager.GetInstance().StopLoopingSoundEffect(soundToStop);
    }

    public IEnumerator RotateOrbsOnBase()
    {
        float currAngle = 0f;
        while (true)
        {
            // Adds 15 degrees per second of frame time; the minus sign turns the orbs the other
            // way about Y. The loop never ends by itself; DisableButtons stops it.
            currAngle += 15f * Time.deltaTime % 360;
            orbs.transform.rotation = Quaternion.Euler(new Vector3(0.0f, -currAngle, 0.0f));
            yield return null;
        }
    }

    public void PlayFreeSpins()
    {
        // Disabling first blocks a second press from starting another branch while this one runs.
        DisableButtons();
        StartCoroutine(LerpOrbsColor(new Color(0f, 0f, 1f)));
        StartCoroutine(DoFreeSpinsCoreography());
    }

    public IEnumerator DoFreeSpinsCoreography()
    {
        bofAnimator.SetBool("fg_select", true);
        freeSpinsButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame").gameObject.SetActive(true);
        scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowBlue").gameObject.SetActive(true);
        yield return new WaitForSeconds(4.0f);

        // The success callback moves to the slot game with the current slots state, while
        // WinDialogue is hidden as soon as the request is sent, without waiting for the reply.
        DotNetMobileServer.GetInstance().AdornedPeacock_BalanceOfFortune_Clear(
        () =>
        {
            var meta = ((MetaData)GameManager.GetInstance().GetMetaData());
            EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("AdornedPeacock", CommonConfig.CommonGameTypes.Slots), meta.SlotsState, ViewTransition.Type.BONUSGAME_OUT);
        });
        WinDialogue.SetActive(false);
    }

    public void CollectPrize()
    {
        DisableButtons();
        StartCoroutine(LerpOrbsColor(new Color(1f, 0f, 0f)));
        StartCoroutine(CollectBalancePrize());
    }

    private IEnumerator LerpOrbsColor(Color finalColor)
    {
        // Fades r, g and b from the material's current color to finalColor over one second. For
        // example, white to blue at 0.5 s gives (0.5, 0.5, 1). Mathf.Lerp clamps an overshooting
        // dt, and the assignment after the loop sets finalColor exactly, alpha included.
        Transform OrbsToColor = orbs.transform.Find("optimized_scene_mesh/orbs").transform;
        Color startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
        Color updatedColor = new Color();
        float elapsedTime = 0f;
        float dt = 0f;

        float duration = 1.0f;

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

    private IEnumerator CollectBalancePrize()
    {
        bofAnimator.SetBool("cp_select", true);
        collectButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
        scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
        scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);
        yield return new WaitForSeconds(3.5f);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
        yield return new WaitForSeconds(0.5f);
        HideButtons();
        // Buttons are hidden only after the 4-second selection build-up, so the glow on the chosen
        // panel shows first.
        bonusCamera.GetComponent<Animation>().Play("cameraZoomInLeft");

        // Without free spins, the amount already held in bofa is used. Otherwise a first claim
        // request (false) fetches it, and because its failure callback is empty, nothing further
        // runs from this view.
        if (SkipToCreditsCollect)
        {
            StartCoroutine(FinalAmountAnticipation(bofa.MoneyLeft));
        }
        else
        {
            DotNetMobileServer.GetInstance().AdornedPeacock_BalanceOfFortune_Claim(false, response =>
            {
                StartCoroutine(FinalAmountAnticipation(response.MoneyLeft));
            }, () => { });
        }
        yield return null;
    }

    private IEnumerator FinalAmountAnticipation(decimal amount)
    {
        yield return new WaitForSeconds(1);
        WinDialogue.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        var winAmount = WinDialogue.transform.FindChild("WinAmount").gameObject;
        winAmount.SetActive(true);

        // "####" rounds away the fraction and adds no grouping, so 12345.6 becomes "12346" and
        // zero becomes an empty string.
        string amountText = amount.ToString("####");
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
            new Dictionary<string, string> { { "st2", "AdornedPeacock" },
                                                { "st3", "Bonus" },
                                                { "v", amount.ToString("####") } }
        );
        // The automatic path shows the settled amount at once; the chosen path plays the
        // FakeAmount reveal.
        if (SkipToCreditsCollect)
        {
            winAmount.GetComponent<tk2dTextMesh>().text = amountText;
            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return StartCoroutine(FakeAmount(winAmount.GetComponent<tk2dTextMesh>(), amountText));
            // The fireworks are not awaited, so they run alongside the 2-second wait and the exit
            // that follows.
            if (GameManager.GetInstance().GetSpinWinningLevel(amount) == "Win_24")
            {
                StartCoroutine(ShowFireworkCelebration());
            }


            yield return new WaitForSeconds(2);
        }

        // The second claim request (true) confirms the prize. On success it fires the common
        // events, clears the free-spin state and starts the exit; failure is ignored.
        DotNetMobileServer.GetInstance().AdornedPeacock_BalanceOfFortune_Claim(true, response =>
        {
            TriggerCommonDtoEvents.TriggerAllEvents(response.Common);
            var meta = ((MetaData)GameManager.GetInstance().GetMetaData());
            var state = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels.State)meta.GetState("SlotsState"));
            state.ClearFreeSpinState();
            StartCoroutine(ExitBonusGame());
        }, () =>
        {
        });
    }

    private IEnumerator ExitBonusGame()
    {
        // The chip display is told to update before the 5-second wait, so the count can rise while
        // the dialogue is still shown.
        EventManager.OnUpdateChipDisplay(true, true);
        yield return new WaitForSeconds(5); //Time it take for the chips to go up
        if (soundToStop != null) {
            SoundManager.GetInstance().StopSoundEffect(soundToStop);
        }
        // Passes a null state, unlike the free-spin route, which passes the current slots state.
        EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("AdornedPeacock", CommonConfig.CommonGameTypes.Slots), null, ViewTransition.Type.BONUSGAME_OUT);
        WinDialogue.SetActive(false);
    }

    void DisableButtons()
    {
        // Null when the scene callback never ran, so stopping is skipped.
        if (rotateOrbsRoutine != null)
        {
            StopCoroutine(rotateOrbsRoutine);
        }
        SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalBGM_Loop);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButton, 0.5f);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalPickFeat, 0.5f, 1.0f);

        collectButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
        collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);

        freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
        freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
    }

    public void HideButtons()
    {
        collectButton.SetActive(false);
        freeSpinsButton.SetActive(false);
    }

    IEnumerator FakeAmount(tk2dTextMesh text, string amountText)
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareRoll, 0.5f, loop: true);
        // The width is the digit count of MaxChips, and the buffer starts as its digits; MaxChips
        // 50000, for example, gives five places.
        int maxChars = MaxChips.ToString().Length;
        var charValues = MaxChips.ToString().ToCharArray();
        var startTime = Time.time;
        // The first digit lands after more than 2 s. Each later step resets step to 1 s, and from
        // the third digit on it becomes 2.3 s.
        float step = 2.0f;
        float lastStep = startTime;
        float fakeStep = 0.04f;
        float lastFakeStep = startTime;
        int stepsTaken = 0;
        var currentTime = startTime;
        int charsToSet = maxChars;
        while (stepsTaken < maxChars)
        {
            var delta = currentTime - lastStep;
            if (delta > step)
            {
                step = 1.0f;
                lastStep = currentTime;
                stepsTaken++;
                charsToSet--;
                // Digits fill right to left. When amountText is shorter than the width, the
                // leading places become '0': MaxChips 50000 with "1234" settles as "01234". A
                // longer amountText shows only its last digits.
                if (stepsTaken > amountText.Length)
                {
                    charValues[maxChars - stepsTaken] = '0';
                }
                else
                {
                    charValues[maxChars - stepsTaken] = amountText[amountText.Length - stepsTaken];
                }

                // The final digit plays the closing hits and breaks before the filler redraw, so
                // the assignment after the loop writes the settled text.
                if (stepsTaken == maxChars)
                {
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit6", 0.5f);
                    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingle, 0.5f);
                    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalImpactSingle, 0.5f);
                    break;
                }
                // Steps 1 and 2 play only their numbered hit, and step 3 swaps the snare roll for
                // a crescendo. Steps 4 and 5 wait 1 × 2.3 = 2.3 s, since step was just reset;
                // steps beyond 5 reuse hit 5.
                if (stepsTaken < 6)
                {
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit" + stepsTaken.ToString(), 0.5f);
                    if (stepsTaken == 3)
                    {
                        step = 2.3f;
                        SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalSnareRoll);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f);
                    }
                    else if (stepsTaken > 3)
                    {
                        step *= 2.3f;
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
            // Every 0.04 s the unrevealed places (indices below charsToSet) get random digits;
            // integer Random.Range excludes its upper bound, so only 0 to 8 appear.
            if (currentTime - lastFakeStep > fakeStep) //Little effect to give it more feedback of something happening
            {
                for (int i = 0; i < charsToSet; i++)
                {
                    charValues[i] = Random.Range(0, 9).ToString()[0];
                }
                text.text = new string(charValues);
                lastFakeStep = currentTime;
            }
            yield return null;
            currentTime = Time.time;
        }
        text.text = new string(charValues);
    }
}
