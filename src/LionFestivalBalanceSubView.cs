/*
 * Runs the Balance of Fortune bonus scene for Lion Festival. PrepareView reads the game's meta
 * data and loads the scene and two choice buttons from asset bundles. PlayOpeningAnimation then
 * either reveals the buttons or, when the slots state has no free-spin entry, goes straight to
 * CollectPrize. Picking free spins clears the bonus on the server and returns to the slot game
 * with the current slots state. Collecting gets the prize, rolls it in digit by digit in
 * FakeAmount, then claims it with the server and exits. Both choice methods call DisableButtons
 * first, which stops the orb rotation and the background loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels;
using UnityEngine;
using LionFestivalMetaData = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels.MetaData;
using LionFestivalSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels.SpinResult;
using LionFestivalState = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels.State;

public class LionFestivalBalanceSubView : SubViewController
{
  public GameObject scene;
  public Camera bonusCamera;
  public GameObject freeSpinsButton;
  public GameObject collectButton;
  public GameObject WinDialogue;
  private GameObject orbs;
  private Animator bofAnimator;
  /// <summary>
  /// Copied from bofa.MaxChips; its decimal digit count sets how many digit slots FakeAmount
  /// animates.
  /// </summary>
  private long MaxChips;
  private int Freespins;
  /// <summary>
  /// Set in PrepareView when the slots state has no free-spin entries; it skips the button choice
  /// and the first server claim, and uses bofa.MoneyLeft as the prize.
  /// </summary>
  private bool SkipToCreditsCollect;
  /// <summary>
  /// Taken from the last spin result when there is one, otherwise from the slots state; supplies
  /// the min and max chip labels and the skip-path prize.
  /// </summary>
  private BalanceOfFortuneAvailable bofa;
  /// <summary>
  /// Stays null unless the firework celebration started, so ExitBonusGame only stops a sound that
  /// was actually played.
  /// </summary>
  private string soundToStop;
  /// <summary>
  /// Kept so DisableButtons can stop the endless orb rotation once a choice is made.
  /// </summary>
  private Coroutine rotateOrbsRoutine;

  /// <summary>
  /// Adds the shared Garvetra bundle plus the Lion Festival and Balance of Fortunes bundles to the
  /// base list, so the prefab loads below can find their assets.
  /// </summary>
  public override List<string> GetBundleDependencies()
  {
    List<string> bundleDependencies = base.GetBundleDependencies();
    bundleDependencies.AddRange((IEnumerable<string>) new List<string>()
    {
      "main",
      SlotsConfig.BUNDLE_COMMON_GARVETRA,
      ConfigManager.Config.GetBundleForGame("LionFestival"),
      ConfigManager.Config.GetBundleForGame("BalanceOfFortunes")
    });
    return bundleDependencies;
  }

  /// <summary>
  /// Locks the view and suppresses popups before the bonus scene appears.
  /// </summary>
  public override void OnViewWillAppear()
  {
    EventManager.OnLockView(true);
    EventManager.OnSuppressPopup(true);
  }

  /// <summary>
  /// Hides every main-view HUD item while this bonus is shown.
  /// </summary>
  public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type) => false;

  public override IEnumerator PrepareView()
  {
    // The cast assumes the current game's meta data is the Lion Festival type.
    LionFestivalMetaData meta = (LionFestivalMetaData) GameManager.GetInstance().GetMetaData();
    // Only the first free-spin entry is read; an empty array switches the whole bonus to the
    // direct credit-collect path.
    if (meta.SlotsState.FreeSpinState.Length != 0)
      this.Freespins = meta.SlotsState.FreeSpinState[0].NumRemainingFreeSpins;
    else
      this.SkipToCreditsCollect = true;
    // Only the first BOFA entry is used, whichever source it comes from.
    this.bofa = meta.SlotsState.LastSpinResult == null ? meta.SlotsState.BOFA[0] : ((LionFestivalSpinResult) meta.SlotsState.LastSpinResult).BOFA[0];
    // The three loads are awaited one after another, so the scene, camera, orbs and WinDialogue
    // are set before either button is built, and the orb rotation starts only after orbs exists.
    yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/Balance", (AssetBundleManager.AssetLoadedCallback<GameObject>) (prefab =>
    {
      this.scene = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter);
      this.bonusCamera = this.scene.transform.Find("BonusCamera").GetComponent<Camera>();
      // Plays cameraAnim02 at 1.25x speed; PlayOpeningAnimation starts that clip on both paths.
      this.bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;
      this.WinDialogue = this.scene.transform.Find("WinDialogue").gameObject;
      this.viewObjects.Add(this.scene);
      this.bofAnimator = this.scene.transform.Find("Models/scale_doublesided_chains").gameObject.GetComponent<Animator>();
      this.orbs = this.scene.transform.Find("Models/orbs_no_animation").gameObject;
      this.rotateOrbsRoutine = this.StartCoroutine(this.RotateOrbsOnBase());
    }));
    yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/FreeSpinsButton", (AssetBundleManager.AssetLoadedCallback<GameObject>) (prefab =>
    {
      // Each button starts disabled and hidden until the opening animation ends; this one shows
      // the remaining free-spin count.
      this.freeSpinsButton = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleLeft, new Vector3(-300f, 306f, 0.0f));
      ScalingButton component = this.freeSpinsButton.GetComponent<ScalingButton>();
      component.targetObject = this.gameObject;
      component.SetButtonEnabled(false);
      this.freeSpinsButton.transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = this.Freespins.ToString();
      this.freeSpinsButton.SetActive(false);
    }));
    yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame("BalanceOfFortunes"), "Bonus/CollectButton", (AssetBundleManager.AssetLoadedCallback<GameObject>) (prefab =>
    {
      this.collectButton = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleRight, new Vector3(300f, 306f, 0.0f));
      ScalingButton component = this.collectButton.GetComponent<ScalingButton>();
      component.targetObject = this.gameObject;
      component.SetButtonEnabled(false);
      // MaxChips is stored here because FakeAmount needs it to size the rolling display.
      this.MaxChips = this.bofa.MaxChips;
      this.collectButton.transform.Find("Min").GetComponent<tk2dTextMesh>().text = this.bofa.MinChips.ToString();
      this.collectButton.transform.Find("Max").GetComponent<tk2dTextMesh>().text = this.bofa.MaxChips.ToString();
      this.collectButton.SetActive(false);
    }));
    // The base view preparation runs last, after all bonus assets are in place.
    yield return this.StartCoroutine(this.Base_ViewController_PrepareView());
  }

  public override IEnumerator PlayOpeningAnimation()
  {
    // Logs a bonus-enter event tagged with the game name and "BalanceOfFortune".
    UniversalAnalyticsManager instance = Singleton<UniversalAnalyticsManager>.Instance;
    CommonTrackingEvent commonTrackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter);
    Dictionary<string, string> dictionary = new Dictionary<string, string>()
    {
      {
        "st2",
        this.GetGameName()
      },
      {
        "st3",
        "BalanceOfFortune"
      }
    };
    instance.LogEventWithParameters((ITrackingEvent) commonTrackingEvent, dictionary);
    // Choice path: transition sound now, intro music at 4 s, looping music at 6.3 s, and both
    // buttons are shown, enabled and glowing at 6.5 s.
    if (!this.SkipToCreditsCollect)
    {
      this.bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
      SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalTrans1, 0.5f, 0.0f);
      SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Intro, 0.5f, 4f);
      SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalBGM_Loop, 0.5f, 6.3f, true);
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
      // Skip path: starts the camera clip, waits one frame, then moves its time to 7.5 s; two
      // seconds later the prize is collected with no player input.
      this.bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
      yield return null;
      this.bonusCamera.GetComponent<Animation>()["cameraAnim02"].time = 7.5f;
      yield return new WaitForSeconds(2f);
      this.CollectPrize();
    }
  }

  private IEnumerator ShowFireworkCelebration()
  {
    yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GarvetraFireworksCelebration01", (AssetBundleManager.AssetLoadedCallback<GameObject>) (prefab =>
    {
      // Spawned through the current view controller's subview, and added to viewObjects.
      GameObject pmFireworksInstance = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerCenter);
      this.viewObjects.Add(pmFireworksInstance);
    }));
    this.soundToStop = "garvetra_Win_24";
    SoundManager.GetInstance().PlaySoundEffect("main", "audio/" + this.soundToStop, 0.5f, 0.0f);
    // Waits the full 55.644 s before stopping the win sound; ExitBonusGame can stop it sooner
    // through soundToStop.
    yield return new WaitForSeconds(55.644f);
    SoundManager.GetInstance().StopLoopingSoundEffect(this.soundToStop);
  }

  public IEnumerator RotateOrbsOnBase()
  {
    float angle = 0.0f;
    while (true)
    {
      // Turns the orbs at about 15 degrees per second around Y, one step per frame, until
      // DisableButtons stops this routine.
      angle += 15f * Time.deltaTime % 360f;
      this.orbs.transform.rotation = Quaternion.Euler(new Vector3(0.0f, -angle, 0.0f));
      yield return null;
    }
  }

  /// <summary>
  /// Free-spin choice: shuts down the buttons, tints the orbs blue and starts the free-spin
  /// sequence.
  /// </summary>
  public void PlayFreeSpins()
  {
    this.DisableButtons();
    this.StartCoroutine(this.LerpOrbsColor(new Color(0.0f, 0.0f, 1f)));
    this.StartCoroutine(this.DoFreeSpinsCoreography());
  }

  public IEnumerator DoFreeSpinsCoreography()
  {
    // Sets the animator's free-game flag, swaps the idle plaque glows for the free-game flare and
    // lights the blue orb glow.
    this.bofAnimator.SetBool("fg_select", true);
    this.freeSpinsButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
    this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
    this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
    this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame").gameObject.SetActive(true);
    this.scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowBlue").gameObject.SetActive(true);
    yield return new WaitForSeconds(4f);
    // After 4 s the bonus is cleared on the server; only its callback returns to the slot game,
    // passing the refreshed slots state.
    DotNetMobileServer.GetInstance().LionFestival_BalanceOfFortune_Clear((Action) (() =>
    {
      LionFestivalMetaData metaData = (LionFestivalMetaData) GameManager.GetInstance().GetMetaData();
      EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("LionFestival", CommonConfig.CommonGameTypes.Slots), metaData.SlotsState, ViewTransition.Type.BONUSGAME_OUT);
    }));
    // Runs right after the clear request is sent, without waiting for its callback.
    this.WinDialogue.SetActive(false);
  }

  /// <summary>
  /// Credit choice: also called directly from PlayOpeningAnimation on the skip path, where the
  /// buttons were never enabled.
  /// </summary>
  public void CollectPrize()
  {
    this.DisableButtons();
    this.StartCoroutine(this.LerpOrbsColor(new Color(1f, 0.0f, 0.0f)));
    this.StartCoroutine(this.CollectBalancePrize());
  }

  /// <summary>
  /// Fades the orb material's RGB linearly to finalColor over 1 s; dt can pass 1 on the last frame,
  /// which Mathf.Lerp clamps, and the final assignment sets the exact target color.
  /// </summary>
  private IEnumerator LerpOrbsColor(Color finalColor)
  {
    Transform OrbsToColor = this.orbs.transform.Find("optimized_scene_mesh/orbs").transform;
    Color startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
    Color updatedColor = new Color();
    float elapsedTime = 0.0f;
    float dt = 0.0f;
    float duration = 1f;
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
  /// Sets the credit-prize flag and glows, then plays the sweep at 3.5 s and hides the buttons and
  /// zooms the camera at 4 s.
  /// </summary>
  private IEnumerator CollectBalancePrize()
  {
    this.bofAnimator.SetBool("cp_select", true);
    this.collectButton.transform.Find("PanelGlowSelected").gameObject.SetActive(true);
    this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
    this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
    this.scene.transform.Find("Models/scale_doublesided_chains/Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
    this.scene.transform.Find("Models/orbs_no_animation/Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);
    yield return new WaitForSeconds(3.5f);
    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0.0f);
    yield return new WaitForSeconds(0.5f);
    this.HideButtons();
    this.bonusCamera.GetComponent<Animation>().Play("cameraZoomInLeft");
    // The skip path shows bofa.MoneyLeft at once; otherwise a first claim call with false returns
    // the amount in its response, and its second callback does nothing.
    if (this.SkipToCreditsCollect)
      this.StartCoroutine(this.FinalAmountAnticipation(this.bofa.MoneyLeft));
    else
      DotNetMobileServer.GetInstance().LionFestival_BalanceOfFortune_Claim(false, (Action<BalanceClaimResult>) (response => this.StartCoroutine(this.FinalAmountAnticipation(response.MoneyLeft))), (Action) (() => {}));
    yield return null;
  }

  /// <summary>
  /// Shows the win dialogue after 1 s and the amount after another 0.5 s, then claims the prize for
  /// real once the display finishes.
  /// </summary>
  private IEnumerator FinalAmountAnticipation(decimal amount)
  {
    yield return new WaitForSeconds(1f);
    this.WinDialogue.SetActive(true);
    yield return new WaitForSeconds(0.5f);
    GameObject wamoObject = this.WinDialogue.transform.FindChild("WinAmount").gameObject;
    wamoObject.SetActive(true);
    // "####" gives the whole-number digits with no separators, so 1250.00 becomes "1250".
    string amountText = amount.ToString("####");
    if (this.SkipToCreditsCollect)
    {
      wamoObject.GetComponent<tk2dTextMesh>().text = amountText;
      yield return new WaitForSeconds(2f);
    }
    else
    {
      // Waits for the digit roll to finish; fireworks start only when the game manager rates this
      // amount as "Win_24".
      yield return this.StartCoroutine(this.FakeAmount(wamoObject.GetComponent<tk2dTextMesh>(), amountText));
      if (GameManager.GetInstance().GetSpinWinningLevel(amount, false) == "Win_24")
        this.StartCoroutine(this.ShowFireworkCelebration());
      yield return new WaitForSeconds(2f);
    }
    // Both paths end with a claim call passing true; its response fires the common events, logs a
    // bonus win with the shown amount, clears the free-spin state and starts the exit.
    DotNetMobileServer.GetInstance().LionFestival_BalanceOfFortune_Claim(true, (Action<BalanceClaimResult>) (response =>
    {
      TriggerCommonDtoEvents.TriggerAllEvents(response.Common);
      UniversalAnalyticsManager instance = Singleton<UniversalAnalyticsManager>.Instance;
      SlotsTrackingEvent slotsTrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
      Dictionary<string, string> dictionary = new Dictionary<string, string>()
      {
        {
          "st2",
          this.GetGameName()
        },
        {
          "st3",
          "Bonus"
        },
        {
          "v",
          amountText
        }
      };
      instance.LogEventWithParameters((ITrackingEvent) slotsTrackingEvent, dictionary);
      LionFestivalState state = (LionFestivalState) ((LionFestivalMetaData) GameManager.GetInstance().GetMetaData()).GetState("SlotsState");
      state.ClearFreeSpinState();
      this.StartCoroutine(this.ExitBonusGame());
    }), (Action) (() => {}));
  }

  /// <summary>
  /// Refreshes the chip display, waits 5 s, stops the celebration sound if one started, then
  /// returns to the slot game with a null state.
  /// </summary>
  private IEnumerator ExitBonusGame()
  {
    EventManager.OnUpdateChipDisplay(true, true);
    yield return new WaitForSeconds(5f);
    if (this.soundToStop != null)
      SoundManager.GetInstance().StopSoundEffect(this.soundToStop);
    EventManager.OnTransitionToGame(ConfigManager.Config.GetGameName("LionFestival", CommonConfig.CommonGameTypes.Slots), null, ViewTransition.Type.BONUSGAME_OUT);
    this.WinDialogue.SetActive(false);
  }

  /// <summary>
  /// Run first by both choices: stops the orb spin and music loop, plays the pick sounds (the
  /// second after 1 s) and turns off both buttons and their idle glows.
  /// </summary>
  private void DisableButtons()
  {
    if (this.rotateOrbsRoutine != null)
      this.StopCoroutine(this.rotateOrbsRoutine);
    SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalBGM_Loop);
    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButton, 0.5f, 0.0f);
    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalPickFeat, 0.5f, 1f);
    this.collectButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
    this.collectButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
    this.freeSpinsButton.GetComponent<ScalingButton>().SetButtonEnabled(false);
    this.freeSpinsButton.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
  }

  /// <summary>
  /// Hides both buttons once the camera starts zooming toward the result.
  /// </summary>
  public void HideButtons()
  {
    this.collectButton.SetActive(false);
    this.freeSpinsButton.SetActive(false);
  }

  /// <summary>
  /// Fills one slot per decimal digit of MaxChips and locks them right to left while the unlocked
  /// slots on the left flicker with random digits. Each lock copies the matching digit of
  /// amountText from the right, or '0' once amountText runs out. With MaxChips 50000 and amountText
  /// "1250", the locks write 0, 5, 2, 1, then 0, ending with "01250". Only the rightmost maxChars
  /// digits of a longer amount are shown.
  /// </summary>
  private IEnumerator FakeAmount(tk2dTextMesh text, string amountText)
  {
    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareRoll, 0.5f, 0.0f, true);
    int maxChars = this.MaxChips.ToString().Length;
    char[] charValues = this.MaxChips.ToString().ToCharArray();
    float startTime = Time.time;
    float step = 2f;
    float lastStep = startTime;
    float fakeStep = 0.04f;
    float lastFakeStep = startTime;
    int stepsTaken = 0;
    float currentTime = startTime;
    int charsToSet = maxChars;
    // The first lock comes after 2 s and the next gaps are 1 s, but each lock from the third on
    // sets a 2.3 s gap for the one after it.
    while (stepsTaken < maxChars)
    {
      float delta = currentTime - lastStep;
      if (delta > step)
      {
        step = 1f;
        lastStep = currentTime;
        ++stepsTaken;
        // charsToSet is the count of unlocked leading slots that keep flickering.
        --charsToSet;
        if (stepsTaken > amountText.Length)
          charValues[maxChars - stepsTaken] = '0';
        else
          charValues[maxChars - stepsTaken] = amountText[amountText.Length - stepsTaken];
        // The last lock plays the finishing hit, explosion and impact sounds, then leaves the
        // loop.
        if (stepsTaken == maxChars)
        {
          SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit6", 0.5f, 0.0f);
          SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingle, 0.5f, 0.0f);
          SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalImpactSingle, 0.5f, 0.0f);
          break;
        }
        // Locks 1 to 5 play the hit sound with their own number. The third lock swaps the snare
        // roll for a crescendo, and later locks add a short explosion.
        if (stepsTaken < 6)
        {
          SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit" + stepsTaken.ToString(), 0.5f, 0.0f);
          if (stepsTaken == 3)
          {
            step = 2.3f;
            SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.garvetra_BalSnareRoll);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f, 0.0f);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0.0f);
          }
          else if (stepsTaken > 3)
          {
            step = 2.3f;
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f, 0.0f);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f, 0.0f);
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0.0f);
          }
        }
        else
        {
          step = 2.3f;
          SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_BalHit5", 0.5f, 0.0f);
          SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalExplosionSingleShort, 0.5f, 0.0f);
          SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSnareCrescendo, 0.5f, 0.0f);
          SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalSweep, 0.5f, 0.0f);
        }
      }
      // About every 0.04 s the unlocked slots get new random digits and the text is redrawn.
      if (currentTime - lastFakeStep > fakeStep)
      {
        for (int index = 0; index < charsToSet; ++index)
          charValues[index] = UnityEngine.Random.Range(0, 9).ToString()[0];
        text.text = new string(charValues);
        lastFakeStep = currentTime;
      }
      yield return null;
      currentTime = Time.time;
    }
    // Writes the final digits, since the loop breaks on the last lock before the flicker step can
    // redraw them.
    text.text = new string(charValues);
  }

  /// <summary>
  /// Game name sent with both analytics events; subclasses can override it.
  /// </summary>
  protected virtual string GetGameName() => "LionFestival";
}
