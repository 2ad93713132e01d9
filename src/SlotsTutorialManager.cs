/*
 * Runs the slots tutorial by highlighting one UI element at a time, each step kept as an integer
 * per TutorialStep. CheckTutorialStates picks a step from the shown subview's name and the stored
 * states. Each highlight coroutine finds its target, logs the step, and builds a ShroudData with
 * its own scale and effect placement. It then waits for the effect prefab to load from the "main"
 * bundle and hands the data to the inherited coActivateShrouding. The level-up, wager-start and
 * wager-complete events, hooked in Initialize, record the first spin and queue the max-bet and
 * auto-spin unlock highlights.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.Segmentation;

public class SlotsTutorialManager : TutorialManager
{
    /// <summary>
    /// These values are the keys for the stored step states. Spin goes up by one each time its
    /// highlight is shown, and becomes 2 once a wager starts.
    /// </summary>
    public enum TutorialStep
    {
        Collect,            // Hourly bonus card on home screen
        Games,              // Slots games button
        Excalibur,          // First game card in slots games view
        Spin,               // Spin button
    }

    #region Member Variables

    /// <summary>
    /// Set by OnWagerStart and not cleared in this class, so once any wager has begun,
    /// coShroudSpinButton no longer highlights.
    /// </summary>
    protected bool spinBegun = false;
    /// <summary>
    /// Set at level-up and cleared on the next wager completion, so the unlock highlight waits
    /// until the wager in progress ends.
    /// </summary>
    protected bool waitingToDisplayLineBetUnlock = false;
    protected bool waitingToDisplayAutospinUnlock = false;

    static Dictionary<string, int> faq = null;

    #endregion Member Variables

    /// <summary>
    /// Returns the instance stored in the base class's shared instance field. The static is hidden
    /// with new so callers get this subtype.
    /// </summary>
    public static new SlotsTutorialManager GetInstance()
    {
        return Manager.GetInstance<SlotsTutorialManager, TutorialManager>(ref TutorialManager.instance);
    }

    protected override void Initialize()
    {
        base.Initialize();

        EventManager.LevelUpStart += OnLevelUpStart;
        EventManager.WagerComplete += OnWagerComplete;
        EventManager.WagerStart += OnWagerStart;
    }

    #region Checking Tutorial States

    /// <summary>
    /// Does nothing while CanShroud is false. On Home, the hourly bonus is offered only when
    /// Collect is 0, Spin is at least 2 and a bonus can be awarded; otherwise the Games card is
    /// highlighted while Spin is still 0. On Games, a game card is highlighted while Spin is 0.
    /// </summary>
    protected override void CheckTutorialStates(SubViewController subView)
    {
        if (!CanShroud)
            return;

        switch (subView.GetSubviewName())
        {
            case "Home":
                if (GetTutorialStepState(TutorialStep.Collect) == 0 &&
                   GetTutorialStepState(TutorialStep.Spin) >= 2 &&
                   GetTutorialStepState(TutorialStep.Collect) == 0 &&
                   CanAwardHourlyBonus())
                {
                    // Bonus availability is checked again inside the callback, so no highlight
                    // starts if the bonus stopped being awardable before the callback ran.
                    StartCoroutine(coWaitThenNudge(() =>
                    {
                        if (CanAwardHourlyBonus())
                            StartCoroutine(coShroudHourlyBonus(subView));
                    }));
                }
                else if (GetTutorialStepState(TutorialStep.Spin) == 0)
                {
                    StartCoroutine(coWaitThenNudge(() =>
                    {
                        StartCoroutine(coShroudHomeGameCard((HomeView)subView));
                    }));
                }
                break;

            case "Games":
                if (GetTutorialStepState(TutorialStep.Spin) == 0)
                {
                    StartCoroutine(coWaitThenNudge(() =>
                    {
                        StartCoroutine(coShroudGameCard(subView));
                    }));
                }
                break;
        }
    }

    /// <summary>
    /// Menu cards use a scale of 6 and leave the effect placement fields at their defaults.
    /// </summary>
    protected ShroudData GetMenuCardShroudData(GameObject target)
    {
        return new ShroudData
        {
            target = target,
            scale = 6f,
        };
    }

    /// <summary>
    /// Looks for the active home card whose title matches "Games" ignoring case. When none is
    /// found, it runs the state check again, which schedules another attempt.
    /// </summary>
    protected IEnumerator coShroudHomeGameCard(HomeView subView)
    {
        string cardName = "Games";

        List<GameObject> cards = subView.GetActivePageCards();
        // Each link is null-checked because a card slot, its HomeCardV2 component or its title may
        // be missing.
        GameObject target = cards.FirstOrDefault(x => x != null &&
                                                      x.GetComponent<HomeCardV2>() != null &&
                                                      x.GetComponent<HomeCardV2>().GetTitle() != null &&
                                                      x.GetComponent<HomeCardV2>().GetTitle().ToLower() == cardName.ToLower());

        if (target == null)
        {
            CheckTutorialStates(subView);
            yield break;
        }

        LogAnalyticsTutorialStep(TutorialStep.Games);

        ShroudData shroudData = GetMenuCardShroudData(target);
        // The yield holds the coroutine until the bundle callback has stored the prefab, so
        // shrouding starts with its effect set.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                       "prefabs/tutorial/TutorialCardEffect",
                                                                       (effectPrefab) =>
        { shroudData.effectPrefab = effectPrefab; });
        
        StartCoroutine(coActivateShrouding(shroudData));
    }

    /// <summary>
    /// Takes the first active card that has a SlotsGameCard with a game name. When none is found,
    /// it retries through CheckTutorialStates only while the player has taken no action.
    /// </summary>
    protected IEnumerator coShroudGameCard(SubViewController subView)
    {
        List<GameObject> cards = ((CardSliderView)subView).GetActivePageCards();
        GameObject target = cards.FirstOrDefault(x => x.GetComponent<SlotsGameCard>() != null &&
                                                      x.GetComponent<SlotsGameCard>().GetGameName() != null);

        if (target == null)
        {
            if (!actionTaken)
                CheckTutorialStates(subView);
            yield break;
        }

        LogAnalyticsTutorialStep(TutorialStep.Excalibur);

        ShroudData shroudData = GetMenuCardShroudData(target);
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                       "prefabs/tutorial/TutorialCardEffect",
                                                                       (effectPrefab) =>
            { shroudData.effectPrefab = effectPrefab; });

        StartCoroutine(coActivateShrouding(shroudData));
    }

    #endregion Checking Tutorial States

    #region Hourly Bonus

    /// <summary>
    /// Asks the hourly bonus ticker on the timed-bonus manager's hourly bonus object whether a
    /// bonus can be collected now.
    /// </summary>
    protected bool CanAwardHourlyBonus()
    {
        return TimedBonusManager.GetInstance().GetHourlyBonus().GetComponent<HourlyBonusTickerController>().CanAwardBonus();
    }

    protected ShroudData GetHourlyBonusShroudData(GameObject target)
    {
        return new ShroudData
        {
            target = target,
            scale = 3f,
            effectPosition = new Vector3(-6.6f, 24.3f, -16f),
            effectRotation = new Vector3(0f, 20f, 0f),
        };
    }

    /// <summary>
    /// Collect is set to 1 before the highlight shows, which keeps the Home branch from offering it
    /// again. When the shroud finishes without a player action, the states are checked again.
    /// </summary>
    protected IEnumerator coShroudHourlyBonus(SubViewController subView)
    {
        GameObject target = TimedBonusManager.GetInstance().GetHourlyBonus().gameObject;
        if (target == null)
        {
            if (!actionTaken)
                CheckTutorialStates(subView);
            yield break;
        }
        SetTutorialStepState(TutorialStep.Collect, 1);
        LogAnalyticsTutorialStep(TutorialStep.Collect);

        ShroudData shroudData = GetHourlyBonusShroudData(target);
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                       "prefabs/tutorial/TutorialBackEffect",
                                                                       (effectPrefab) =>
        { shroudData.effectPrefab = effectPrefab; });

        StartCoroutine(coActivateShrouding(shroudData, () =>
        {
            if (!actionTaken)
                CheckTutorialStates(subView);
        }));
    }

    #endregion Hourly Bonus

    #region Spin Button

    /// <summary>
    /// The spin button uses scale 3.6 and its own effect offset and rotation.
    /// </summary>
    protected ShroudData GetSpinButtonShroudData(GameObject target)
    {
        return new ShroudData
        {
            target = target,
            scale = 3.6f,
            effectPosition = new Vector3(-74.6f, 74.6f, 2.32f),
            effectRotation = new Vector3(0f, 0f, 350f),
        };
    }

    /// <summary>
    /// Public entry that is handed the spin button directly. Before any wager has begun, each call
    /// raises the Spin state by one (0 becomes 1) and shows the highlight. After a wager has begun,
    /// only the step is logged.
    /// </summary>
    public IEnumerator coShroudSpinButton(GameObject spinButton)
    {
        GameObject target = spinButton;
        if (target != null)
        {
            LogAnalyticsTutorialStep(TutorialStep.Spin);
            if (!spinBegun)
            {
                SetTutorialStepState(TutorialStep.Spin, GetTutorialStepState(TutorialStep.Spin) + 1);
                LogAnalyticsTutorialStep(TutorialStep.Spin);

                ShroudData shroudData = GetSpinButtonShroudData(target);
                yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                               "prefabs/tutorial/TutorialSpinButtonEffect",
                                                                               (effectPrefab) =>
                { shroudData.effectPrefab = effectPrefab; });
                
                StartCoroutine(coActivateShrouding(shroudData));
            }
        }
    }

    #endregion Spin Button

    #region Max Bet / Max Auto Spin Buttons

    /// <summary>
    /// Shared by the max-bet, max auto-spin and auto-spin GE2 highlights. Besides scale and
    /// placement, it sets effect layer 16 and effect scale 1.
    /// </summary>
    protected ShroudData GetBetMaxButtonShroudData(GameObject target)
    {
        return new ShroudData
        {
            target = target,
            scale = 2.5f,
            effectPosition = new Vector3(38.84f, 1.6f, 0f),
            effectRotation = new Vector3(0f, 0f, 339f),
            effectLayer = 16,
            effectScale = 1f,
        }; ;
    }

    /// <summary>
    /// Checks that the current view is a SlotsSubView before touching it. It ends auto-spins unless
    /// a bonus game is about to be entered, then unlocks and opens the popsicle before looking up
    /// its bet-max button.
    /// </summary>
    protected IEnumerator coShroudMaxBetButton()
    {
        ViewController viewController = ViewManager.GetInstance().GetViewController();
        if (viewController == null)
        {
            PSLog.LogError("[Slots Tutorial Manager] - view controller resolved to null, cannot shroud bet max button");
            yield break;
        }

        if (!(viewController.GetSubview() is SlotsSubView))
        {
            PSLog.LogError("[SlotsTutorialManager] - subview is not SlotsSubView");
            yield break;
        }

        SlotsSubView subView = (SlotsSubView)viewController.GetSubview();

        // pause auto spins if running
        if (!subView.SpinCompleteHandler.willEnterBonusGame)
            subView.CurrentSpinController.EndAutoSpins();

        // show and unlock the popsicle
        subView.GetPopsicle().Unlock();
        subView.OpenPopsicle();

        // The button is looked up only after the popsicle has had a quarter second to open.
        yield return new WaitForSeconds(0.25f);

        GameObject target = subView.GetPopsicle().GetBetMaxButton();
        if (target == null)
        {
            if (!actionTaken)
                CheckTutorialStates(subView);
            yield break;
        }
        ShroudData shroudData = GetBetMaxButtonShroudData(target);
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                       "prefabs/tutorial/TutorialBetMaxEffect",
                                                                       (effectPrefab) =>
        {
            shroudData.effectPrefab = effectPrefab;
        });

        StartCoroutine(coActivateShrouding(shroudData));
    }

    /// <summary>
    /// Follows the same sequence as coShroudMaxBetButton for the max auto-spin button, reusing the
    /// bet-max layout and effect prefab.
    /// </summary>
    protected IEnumerator coShroudAutoSpinButton()
    {
        SlotsSubView subView = (SlotsSubView)ViewManager.GetInstance().GetViewController().GetSubview();

        // pause auto spins if running
        if (!subView.SpinCompleteHandler.willEnterBonusGame)
            subView.CurrentSpinController.EndAutoSpins();

        // show and unlock the popsicle
        subView.GetPopsicle().Unlock();
        subView.OpenPopsicle();

        yield return new WaitForSeconds(0.25f);

        GameObject target = subView.GetPopsicle().GetMaxAutoSpinButton();
        if (target == null)
        {
            if (!actionTaken)
                CheckTutorialStates(subView);
            yield break;
        }

        ShroudData shroudData = GetBetMaxButtonShroudData(target);
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                       "prefabs/tutorial/TutorialBetMaxEffect",
                                                                       (effectPrefab) => { shroudData.effectPrefab = effectPrefab; });

        StartCoroutine(coActivateShrouding(shroudData));
    }

    /// <summary>
    /// Public variant with the target supplied by the caller. After a quarter-second wait, it
    /// highlights the target with the bet-max layout if the target is not null.
    /// </summary>
    public IEnumerator coShroudAutoSpinButtonGE2(GameObject target)
    {
        yield return new WaitForSeconds(0.25f);

        if (target != null)
        {
            ShroudData shroudData = GetBetMaxButtonShroudData(target);
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                           "prefabs/tutorial/TutorialBetMaxEffect",
                                                                           (effectPrefab) => { shroudData.effectPrefab = effectPrefab; });

            StartCoroutine(coActivateShrouding(shroudData));
        }
    }

    #endregion Max Bet / Max Auto Spin Buttons

    #region Callbacks for Events

    /// <summary>
    /// Only queues the highlights. A level that unlocks both line bet and auto-spin sets both
    /// flags.
    /// </summary>
    protected void OnLevelUpStart(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount)
    {
        if (GameManager.GetInstance().IsLineBetUnlockedAtLevel(newLevel))
            waitingToDisplayLineBetUnlock = true;

        if (GameManager.GetInstance().IsAutoSpinUnlockedAtLevel(newLevel))
            waitingToDisplayAutospinUnlock = true;
    }

    /// <summary>
    /// Each flag is cleared before its coroutine starts, so a highlight runs once per unlock. Both
    /// coroutines can start on the same completion.
    /// </summary>
    protected void OnWagerComplete()
    {
        if (waitingToDisplayLineBetUnlock)
        {
            waitingToDisplayLineBetUnlock = false;
            StartCoroutine(coShroudMaxBetButton());
        }

        if (waitingToDisplayAutospinUnlock)
        {
            waitingToDisplayAutospinUnlock = false;
            StartCoroutine(coShroudAutoSpinButton());
        }
    }

    /// <summary>
    /// The first-spin events go out only while Spin is below 2. Setting Spin to 2 afterwards means
    /// they are sent once; for example, a Spin state of 1 from a shown highlight sends them and
    /// becomes 2.
    /// </summary>
    protected void OnWagerStart()
    {
        spinBegun = true;

        if (GetTutorialStepState(TutorialStep.Spin) < 2)
        {
            Facebook.Unity.FB.LogAppEvent("GameSpin");
            // The "v" parameter carries the install date from AnalyticsConfig.
            DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Tutorial_FirstSpin), new Dictionary<string, string>
            {
                {"v", AnalyticsConfig.GetInstallDate()} });

            DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Tutorial_Step));

            // The Leanplum event is sent only when the slots config enables it.
            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                //Lean Plum Analytics
                DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Tutorial_FirstSpin, new Dictionary<string, object> { { "timeSinceInstall", AnalyticsConfig.GetInstallDate() } });
            }
            SetTutorialStepState(TutorialStep.Spin, 2);
        }
    }

    #endregion Callbacks for Events
}
