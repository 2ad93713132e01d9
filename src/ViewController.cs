/*
 * Routes navigation events to menu, game and bonus-game transitions, using the subview stack and
 * current subview that this class inherits from TieredController. Each forward transition follows
 * the same pattern: dismiss the alert and dialog, hide the shared widgets (top nav, bottom banner,
 * popup menu, timed bonus), and wait for the current subview's closing animation. It then starts a
 * ViewManager loader with two callbacks. One detaches the shared widgets, destroys the old subview
 * and pushes the new stack entry. The other re-anchors those widgets onto the new subview and
 * shows it. isTransitioning is set during this work and cleared by the base-class hooks overridden
 * below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Facebook.Unity;
using DorveRo.Ads;
using DorveRo.Analytics;
using static GameEngine2.GameEngineCommonConfig;
using DorveRo.CacheDataManager;

public class ViewController : TieredController
{

    /// <summary>
    /// True from the start of a menu or game transition until OnSubViewLoaded or
    /// SubViewOpeningAnimationComplete clears it. It is also cleared straight away when the
    /// requested menu is already loaded.
    /// </summary>
    public bool isTransitioning { get; private set; }
    /// <summary>
    /// Set while the TopNav prefab is being fetched asynchronously in UpdateTopNav. Repeated calls
    /// in the meantime therefore do not start a second load or create a second instance.
    /// </summary>
    private bool topNavLoading = false;

    //===========================================================
    //  Unity Method(s)
    //===========================================================
    // Called when the script instance is being loaded.
    protected void Awake()
    {
        isTransitioning = false;
    }

    // Called on the frame when a script is enabled just before any of the Update methods is called the first time.
    protected void Start()
    {
        // Subscribing in Start means navigation events raised through EventManager are all handled
        // by the transition methods of this controller.
        EventManager.TransitionToPrevious += TransitionToPrevious;
        EventManager.TransitionToHome += OnTransitionToHome;
        EventManager.TransitionToMenu += OnTransitionToMenu;
        EventManager.TransitionToGame += TransitionToGame;

        EventManager.TransitionToMegaLuckyMachine += TransitionToMegaLuckyMachine;
        EventManager.TransitionToBonusGame += TransitionToBonusGame;

        // Any change in video ad status makes the hourly bonus re-evaluate its video ad option.
        UniversalAdManager.Instance.OnVideoAdStatusChanged += OnVideoAdStatusUpdate;
    }

    /// <summary>
    /// Base-class hook: once the new subview has finished animating open, the controller is no
    /// longer transitioning.
    /// </summary>
    protected override void SubViewOpeningAnimationComplete()
    {
        isTransitioning = false;
    }

    //===========================================================
    //  Helper Method(s)
    //===========================================================
    void TransitionToMenu(string menuViewName, bool clearSubViewStack = false)
    {
        Trace.TraceInformation("Transitioning: IAP THOUGH! " + UniversalIAPManager.GetInstance().outstandingRecoveredPurchases.Count);
        // The transition is wrapped in a delegate so it can either run at once or be handed to the
        // daily bonus as a callback.
        Action ExecuteTransitionToMenu = () => 
        {
            isTransitioning = true;
            MenuTransitionHelper("main", MessyUtilNeedsCleanup.GetPrefabPathForView(menuViewName), clearSubViewStack);
        };

        // Only Home can be preceded by the daily bonus. If TryShowDaily returns true, the
        // transition is left to the callback it was given. If it returns false, the transition
        // runs immediately, so in either case it happens exactly once from here.
        if(menuViewName == "Home")
        {
            bool showedhourlyBonus = TimedBonusManager.GetInstance().TryShowDaily(() => { ExecuteTransitionToMenu(); });
            if (!showedhourlyBonus)
            {
                ExecuteTransitionToMenu();
            }
        }
        else
        {
            ExecuteTransitionToMenu();
        }
    }

    //Added for Mega Lucky Game
    void TransitionToMegaLuckyMachine(string gameName, ViewTransition.Type transitionType)
    {
        // Logs the game card click with the st2 parameter fixed to the room tag, not the game
        // name.
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_GameCardClick), new Dictionary<string, string> { { "st2", "Super_Lucky_Room" } }, null);

        SoundManager.GetInstance().StopAllLoopingSoundEffects();

        // The MegaLucky load starts only when the top stack entry is non-null. The click sound
        // below plays either way.
        SubViewStackData topSvsd = (SubViewStackData)subViewStack.Peek();
        if (topSvsd != null)
        {
            StartCoroutine(MLMTransitionHelper(gameName, transitionType));
        }

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_game_card_click);
    }


    /// <summary>
    /// Both GameID and PreviousGameID are set to the requested name before the stack is inspected.
    /// What happens next depends on the type of the top stack entry; for any type other than GAME
    /// or MENU, no transition starts and only the click sound plays.
    /// </summary>
    void TransitionToGame(string gameName, object gameState, ViewTransition.Type transitionType, bool popBonusGameSubView)
    {
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_GameCardClick), new Dictionary<string, string> { { "st2", gameName } }, null);

        SoundManager.GetInstance().StopAllLoopingSoundEffects();

        GameManager.GetInstance().GameID = (gameName);
        GameManager.GetInstance().PreviousGameID = (gameName);

        // NOTE: Assume the next sub-view in the stack will always be a game and
        //       only handle when it is a game view.

        SubViewStackData topSvsd = (SubViewStackData)subViewStack.Peek();

        if (topSvsd != null)
        {
            SubViewStackData.Type dataType = topSvsd.GetDataType();

            switch (dataType)
            {
                case SubViewStackData.Type.GAME:
                    IGameModelsMetaData gameMetaData = GameManager.GetInstance().GetMetaData();
                    if (gameMetaData != null)
                    {
                        // Tells the game metadata which config-resolved slots game to launch. This
                        // is the same resolved name used below to decide whether the previous game
                        // can be resumed.
                        gameMetaData.GameToLaunch = ConfigManager.Config.GetGameName(gameName, CommonConfig.CommonGameTypes.Slots);
                    }

                    PopSubView(false); // Pop current game view.

                    // After the current game is popped, the entry underneath decides whether the
                    // previous game is resumed. Example: with the stack [Home, GameA, GameB] and a
                    // request that resolves to GameA, GameB is popped, then GameA is popped.
                    // Because the names match, GameA is reloaded with the passed gameState and
                    // gameStateRequired false.
                    topSvsd = (SubViewStackData)subViewStack.Peek();

                    if (topSvsd != null)
                    {
                        dataType = topSvsd.GetDataType();

                        if (dataType == SubViewStackData.Type.GAME)
                        {
                            GameViewStackData svsd = topSvsd as GameViewStackData;
                            string targetGameName = svsd.GetGameName();

                            PopSubView(false); // Pop previous game view.

                            if (targetGameName == ConfigManager.Config.GetGameName(gameName, CommonConfig.CommonGameTypes.Slots))
                            {
                                GameTransitionHelper(targetGameName, gameState, false, transitionType); // Transition to previous game.
                            }
                            else
                            {
                                GameTransitionHelper(gameName, null, true, transitionType); // New game requires new game state.
                            }
                        }
                        else
                        {
                            GameTransitionHelper(gameName, null, true, transitionType); // New game requires new game state.
                        }
                    }
                    else
                    {
                        GameTransitionHelper(gameName, null, true, transitionType); // New game requires new game state.
                    }
                    break;

                case SubViewStackData.Type.MENU:
                    GameTransitionHelper(gameName, null, true, transitionType); // New game requires new game state.
                    break;

                default:
                    break;
            }
        }

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_game_card_click);
    }

    void TransitionToBonusGame(string bonusGameName, object bonusGameState, ViewTransition.Type transitionType)
    {
        // Bonus games always pass their state through with gameStateRequired true. Unlike
        // TransitionToGame, the stack is not touched here.
        GameTransitionHelper(bonusGameName, bonusGameState, true, transitionType); // New game requires new game state with no game model required.
    }

    /// <summary>
    /// If the requested view is already the loaded subview, nothing is loaded and isTransitioning
    /// is reset, because the caller had already set it to true.
    /// </summary>
    void MenuTransitionHelper(string menuViewBundleName, string menuViewPrefabPath, bool clearSubViewStack)
    {
        // don't transition in the same view that is already shown
        if (SubViewCurrentlyLoaded(menuViewBundleName, menuViewPrefabPath) == false)
        {
            // we need to update the top nav now or it will appear to blank out when changing menu views
            if (subView != null) UpdateTopNav();

            // Input is disabled here for the whole transition. This method does not turn it back
            // on.
            GuiWidgetManager.GetInstance().EnableInput(false);
            ViewTransition.Type viewTransitionType = ViewTransition.Type.MENU;
            // The Count check keeps Peek away from an empty stack. The default MENU transition is
            // replaced only when the top entry asks to override its forward transition.
            if(subViewStack.Count > 0)
            {
                SubViewStackData svsd = (SubViewStackData)subViewStack.Peek();
                if (svsd.ShouldOverrideForwardViewTransition())
                {
                    viewTransitionType = svsd.GetForwardViewTransitionType();
                }
            }
            StartCoroutine(coMenuTransitionHelper(menuViewBundleName, menuViewPrefabPath, viewTransitionType, clearSubViewStack));
        }
        else
        {
            // NOTE: This can occur when tapping on a game icon that is already selected.
            isTransitioning = false;
        }
    }

    /// <summary>
    /// Runs the menu transition as a coroutine so the closing animation can finish before the
    /// loader starts. Back navigation also uses it, passing clearSubViewStack false.
    /// </summary>
    IEnumerator coMenuTransitionHelper(string menuViewBundleName, string menuViewPrefabPath, ViewTransition.Type transitionType, bool clearSubViewStack = false)
    {
        AlertManager.GetInstance().DismissAlert();
        DialogManager.GetInstance().DismissDialog();

        // The widgets below are hidden only when a subview exists, because they are anchored to
        // it.
        OnSubViewWillDisappear();
        if (subView != null)
        {
            TopNavController topNav = TopNavController.instance;
            if (topNav != null)
            {
                topNav.Hide();
            }
            PopupMenuManager.GetInstance().HidePopupMenu();
            PromoManager.GetInstance().bottomBannerController.HideBanner();
            TimedBonusManager.GetInstance().HideTimedBonus();
        }
        // Waits for the old subview's closing animation, so the loader never starts while that
        // subview is still animating out.
        yield return StartCoroutine(coPlaySubViewClosingAnimation());

        // The first callback re-anchors the shared widgets onto the new subview and then shows it.
        // The top nav is anchored at a 200-unit upward offset and -200 depth.
        StartCoroutine(ViewManager.GetInstance().StartMenuLoader(transitionType, delegate ()
        {
            TopNavController topNav = TopNavController.instance;
            if (topNav != null)
            {
                subView.AnchorPrefab(topNav.gameObject, NinePointAnchor.Location.UpperCenter, new Vector3(0, 200, -200));
            }
            BottomBannerController bottomBanner = PromoManager.GetInstance().bottomBannerController;
            if (bottomBanner != null)
            {
                bottomBanner.AnchorBanner();
            }

            PopupMenuManager.GetInstance().AnchorPopupMenu();

            TimedBonusManager.GetInstance().AnchorBonus();

            if (topNav != null)
            {
                topNav.Show();
            }
            ShowSubView();

        }, delegate ()
        {
            // Shared widgets are detached from the old subview before DestroySubView. Destroying a
            // Unity GameObject also destroys its children, so this keeps them from being torn down
            // with it.
            OnSubViewDidDisappear();
            if (TopNavController.instance != null)
            {
                TopNavController.instance.DetachParent();
            }
            if (PromoManager.GetInstance().bottomBannerController != null && PromoManager.GetInstance().bottomBannerController.promoBanner != null)
            {
                PromoManager.GetInstance().bottomBannerController.DetachBannerParent();
            }
            if (PopupMenuManager.GetInstance().mainMenuHUDItem != null)
            {
                PopupMenuManager.GetInstance().DetachPopupMenuParent();
            }

            TimedBonusManager.GetInstance().DetachTimedBonusParent();

            DestroySubView();
            // The new menu entry is pushed only after the old subview is destroyed. Home and
            // Rewards pass true here, which clears the stack beneath the new entry.
            PushSubView(new MenuViewStackData(menuViewBundleName, menuViewPrefabPath), clearSubViewStack);
            UpdateTopNav();

            // The popup menu is rebuilt after the push, so it reflects the new stack.
            PopupMenuManager.GetInstance().BuildPopupMenu();
        }));
    }

    /// <summary>
    /// Works like the game transition but always loads with null state and gameStateRequired false.
    /// Here TopNavController.instance is used without a null check while hiding and showing.
    /// </summary>
    IEnumerator MLMTransitionHelper(string gameName, ViewTransition.Type transitionType)
    {
        isTransitioning = true;

        AlertManager.GetInstance().DismissAlert();
        DialogManager.GetInstance().DismissDialog();

        OnSubViewWillDisappear();
        if (subView != null)
        {
            TopNavController.instance.Hide();
            PromoManager.GetInstance().bottomBannerController.HideBanner();
            PopupMenuManager.GetInstance().HidePopupMenu();
            TimedBonusManager.GetInstance().HideTimedBonus();
        }
        yield return StartCoroutine(coPlaySubViewClosingAnimation());

        StartCoroutine(ViewManager.GetInstance().StartGameLoader(gameName, null, false, transitionType, delegate ()
        {
            PromoManager.GetInstance().bottomBannerController.AnchorBanner();
            subView.AnchorPrefab(TopNavController.instance.gameObject, NinePointAnchor.Location.UpperCenter, new Vector3(0, 200, -200));
            PopupMenuManager.GetInstance().AnchorPopupMenu();
            TimedBonusManager.GetInstance().AnchorBonus();
            TopNavController.instance.Show();
            ShowSubView();

        }, delegate (string validatedGameName, object validatedGameState)
        {
            OnSubViewDidDisappear();
            if (TopNavController.instance != null)
            {
                TopNavController.instance.DetachParent();
            }
            if (PromoManager.GetInstance().bottomBannerController != null && PromoManager.GetInstance().bottomBannerController.promoBanner != null)
            {
                PromoManager.GetInstance().bottomBannerController.DetachBannerParent();
            }
            PopupMenuManager.GetInstance().DetachPopupMenuParent();
            TimedBonusManager.GetInstance().DetachTimedBonusParent();

            DestroySubView();

            string bundleName;
            string bundlePath;

            // Picks where the subview prefab is loaded from, based on the validated name. Names
            // without a leading underscore, and underscore names containing "Bonus", are looked up
            // in config. Other underscore names use the original gameName: for "X", the bundle
            // comes from GetBundleForGame("X") and the path is "prefabs/subviews/XSlots".
            if (!validatedGameName.StartsWith("_"))
            {
                ConfigManager.Config.GetBundleAndSubViewPathForGame(validatedGameName, out bundleName, out bundlePath);
            }
            else if(!validatedGameName.Contains("Bonus"))
            {

                bundleName = ConfigManager.Config.GetBundleForGame(gameName);
                bundlePath = "prefabs/subviews/" + gameName + "Slots";
            }
            else
            {
                ConfigManager.Config.GetBundleAndSubViewPathForGame(validatedGameName, out bundleName, out bundlePath);
            }

            // The entry is pushed as a MegaLucky entry under the original gameName, without
            // clearing the stack.
            PushSubView(new MegaLuckyMachineStackData(gameName, bundleName, bundlePath, false), false, gameName);
            UpdateTopNav();

            PopupMenuManager.GetInstance().BuildPopupMenu();
        }));
    }

    void GameTransitionHelper(string gameName, object gameState, bool gameStateRequired, ViewTransition.Type transitionType)
    {
        // Input is disabled before the coroutine starts, so no tap can be taken during the wait
        // for the closing animation.
        GuiWidgetManager.GetInstance().EnableInput(false);
        StartCoroutine(coGameTransitionHelper(gameName, gameState, gameStateRequired, transitionType));

    }

    // NOTE : function is replaced by generic coGameTransitionHelper
    IEnumerator coGameGE2TransitionHelper(string gameName, object gameState, ViewTransition.Type transitionType)
    {
        isTransitioning = true;

        AlertManager.GetInstance().DismissAlert();
        DialogManager.GetInstance().DismissDialog();

        OnSubViewWillDisappear();
        if (subView != null)
        {
            TopNavController.instance.Hide();
            PromoManager.GetInstance().bottomBannerController.HideBanner();
            PopupMenuManager.GetInstance().HidePopupMenu();
            TimedBonusManager.GetInstance().HideTimedBonus();
        }
        yield return StartCoroutine(coPlaySubViewClosingAnimation());
    }

    IEnumerator coGameTransitionHelper(string gameName, object gameState, bool gameStateRequired, ViewTransition.Type transitionType)
    {
        isTransitioning = true;

        // The engine version is looked up by name before anything yields. Both the state rule and
        // the bundle choice in the callback depend on it.
        var engineVersion = CachedDataManager.Instance.GetController<GameListController>().getVersionByGameName(gameName);

        AlertManager.GetInstance().DismissAlert();
        DialogManager.GetInstance().DismissDialog();

        OnSubViewWillDisappear();
        if (subView != null)
        {
            TopNavController.instance.Hide();
            PromoManager.GetInstance().bottomBannerController.HideBanner();
            PopupMenuManager.GetInstance().HidePopupMenu();
            TimedBonusManager.GetInstance().HideTimedBonus();
        }

        yield return StartCoroutine(coPlaySubViewClosingAnimation());

        // Version2 games never load with required state, whatever the caller asked for.
        if (engineVersion == GameEngineVersion.Version2)
        {
            // ge2 doesn't use game state
            gameStateRequired = false;
        }

        StartCoroutine(ViewManager.GetInstance().StartGameLoader(gameName, gameState, gameStateRequired, transitionType, delegate ()
        {
            PromoManager.GetInstance().bottomBannerController.AnchorBanner();
            subView.AnchorPrefab(TopNavController.instance.gameObject, NinePointAnchor.Location.UpperCenter, new Vector3(0, 200, -200));
            PopupMenuManager.GetInstance().AnchorPopupMenu();
            TimedBonusManager.GetInstance().AnchorBonus();
            TopNavController.instance.Show();
            ShowSubView();

        }, delegate (string validatedGameName, object validatedGameState)
        {
            OnSubViewDidDisappear();
            if (TopNavController.instance != null)
            {
                TopNavController.instance.DetachParent();
            }
            if (PromoManager.GetInstance().bottomBannerController != null && PromoManager.GetInstance().bottomBannerController.promoBanner != null)
            {
                PromoManager.GetInstance().bottomBannerController.DetachBannerParent();
            }
            PopupMenuManager.GetInstance().DetachPopupMenuParent();
            TimedBonusManager.GetInstance().DetachTimedBonusParent();

            DestroySubView();

            string bundleName;
            string bundlePath;

            // Version1 chooses the bundle and prefab path with the same underscore and "Bonus"
            // rules as the MegaLucky path. Every other engine version uses the shared prefab in
            // the main bundle and hands the game and its state to the GE2 game manager.
            if (engineVersion == GameEngineVersion.Version1)
            {
                if (!validatedGameName.StartsWith("_"))
                {
                    ConfigManager.Config.GetBundleAndSubViewPathForGame(validatedGameName, out bundleName, out bundlePath);
                }
                else if (!validatedGameName.Contains("Bonus"))
                {
                    bundleName = ConfigManager.Config.GetBundleForGame(gameName);
                    bundlePath = "prefabs/subviews/" + gameName + "Slots";
                }
                else
                {
                    ConfigManager.Config.GetBundleAndSubViewPathForGame(validatedGameName, out bundleName, out bundlePath);
                }
            }
            else
            {
                bundleName = "main";
                bundlePath = "prefabs/GameEngine2/SubView";
                var metad = new GameEngine2.GE2MetaData();
                var reflectionHandler = new GameEngine2.GE2ReflectionHandler();
                var downloadHandler = DownloadHandler.Instance;
                GameEngine2.GE2GameManager.GetInstance().TransitionToGame(gameName, gameState, metad, reflectionHandler, downloadHandler);
            }
            // The stack entry records gameStateRequired after the Version2 override. A pushed
            // Version2 entry therefore always carries false.
            PushSubView(new GameViewStackData(gameName, bundleName, bundlePath, gameStateRequired), false, gameName);
            UpdateTopNav();

            PopupMenuManager.GetInstance().BuildPopupMenu();
        }));
    }

    /// <summary>
    /// Going back needs at least two entries, because the current entry and the one to return to
    /// are both popped and the target is pushed again by its transition. Example: [Home, Rewards]
    /// pops both, then the menu transition pushes Home back. With fewer entries, the controller
    /// goes Home, which clears the stack.
    /// </summary>
    void PreviousTransitionHelper()
    {
        GuiWidgetManager.GetInstance().EnableInput(false);

        if (subViewStack.Count > 1)
        {
            coPreviousTransitionHelper();
        }
        else
        {
            // We should NOT be able to roll back to the splash screen and once the user
            // has logged in we should always be at the home menu or have no stack at all
            TransitionToHome();
        }
    }

    void coPreviousTransitionHelper()
    {
        // Both pops happen before any loading starts. The transition type is the top entry's back
        // override if it has one, otherwise the target entry's own back transition.
        SubViewStackData topSvsd = PopSubView();
        SubViewStackData nextSvsd = PopSubView();

        switch (nextSvsd.GetDataType())
        {
            case SubViewStackData.Type.MENU:
                {

                    StartCoroutine(coMenuTransitionHelper(
                        nextSvsd.GetBundleName(),
                        nextSvsd.GetPrefabPath(),
                        topSvsd.ShouldOverrideBackViewTransition() ? topSvsd.GetBackViewTransitionType() : nextSvsd.GetBackViewTransitionType(),
                        clearSubViewStack: false
                    ));
                    break;
                }
            case SubViewStackData.Type.GAME:
                {
                    GameViewStackData gameSvsd = (GameViewStackData)nextSvsd;

                    // A previous game is reloaded by its base name with no state and
                    // gameStateRequired true.
                    StartCoroutine(coGameTransitionHelper(
                        ConfigManager.Config.GetBaseGameName(gameSvsd.GetGameName()),
                        null,// No new game state, just transition to previous game.
                        true,
                        topSvsd.ShouldOverrideBackViewTransition() ? topSvsd.GetBackViewTransitionType() : nextSvsd.GetBackViewTransitionType()
                    ));

                    break;
                }
            case SubViewStackData.Type.MEGALUCKYMACHINE:
                {
                    MegaLuckyMachineStackData mlmSvsd = (MegaLuckyMachineStackData)nextSvsd;

                    // A MegaLucky entry goes back through the ordinary game transition with
                    // gameStateRequired false. That path pushes a GameViewStackData entry, not a
                    // MegaLucky entry.
                    StartCoroutine(coGameTransitionHelper(
                        ConfigManager.Config.GetBaseGameName(mlmSvsd.GetMegaLuckyMachineName()),
                        null, // No new game state, just transition to previous game.
                        false,
                        topSvsd.ShouldOverrideBackViewTransition() ? topSvsd.GetBackViewTransitionType() : nextSvsd.GetBackViewTransitionType()
                    ));

                    break;
                }

        }
    }
    //===========================================================
    //  event Handlers
    //===========================================================
    void OnVideoAdStatusUpdate()
    {
        // The toggle runs as a coroutine owned by this controller.
        StartCoroutine(TimedBonusManager.GetInstance().ToggleHourlyBonusVideoAd());
    }

    public override void TransitionToPrevious()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_back_button);
        
        // if top nav has an override queued up, do that instead.
        if (!TopNavController.instance.TryActivateBackButtonOverride())
        {
            PreviousTransitionHelper();
        }
    }

    public void TransitionToRewards()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_rewards_card_click);

        // Rewards clears the stack, so going back from it leads Home.
        TransitionToMenu("Rewards", true);
    }

    public override void TransitionToHome()
    {
        TransitionToMenu("Home", true);
    }

    public override void TransitionToDailyBonus()
    {
        // Daily bonus menus keep the stack, so going back returns to the view that opened them.
        TransitionToMenu("DailyBonus");
    }

    public override void TransitionToDailyBonusChest()
    {
        TransitionToMenu("DailyBonusChest");
    }

    public override bool IsSubViewCurrentlyLoaded(string menuViewName)
    {
        // Uses the main bundle and the prefab path for the view name, matching how
        // TransitionToMenu identifies menus.
        return SubViewCurrentlyLoaded("main", MessyUtilNeedsCleanup.GetPrefabPathForView(menuViewName));
    }

    /// <summary>
    /// Event-driven menu and Home transitions stop looping sounds first. The direct
    /// TransitionToHome override does not.
    /// </summary>
    void OnTransitionToMenu(string menuViewName, bool shouldClearViewStack)
    {
        SoundManager.GetInstance().StopAllLoopingSoundEffects();

        TransitionToMenu(menuViewName, shouldClearViewStack);
    }

    void OnTransitionToHome()
    {
        SoundManager.GetInstance().StopAllLoopingSoundEffects();

        TransitionToHome();
    }

    protected override void OnSubViewLoaded()
    {
        // Ends the loader and clears the transition flag as soon as the base class reports the new
        // subview as loaded.
        ViewManager.GetInstance().EndLoader();

        isTransitioning = false;
    }

    public void UpdateTopNav()
    {
        // The gameObject check also catches a top nav whose instance reference remains after Unity
        // has destroyed it.
        if (TopNavController.instance == null || TopNavController.instance.gameObject == null)
        {
            if (subView != null)
            {
                if (!topNavLoading)
                {

                    topNavLoading = true;

                    // The prefab arrives asynchronously. By then the subview may be gone, in which
                    // case nothing is instantiated. topNavLoading is always cleared in the
                    // callback, so a later call can try again.
                    AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/TopNav", (prefab) =>
                    {
                        if (null != subView)
                        {
                            if (prefab != null)
                            {
                                // A freshly loaded top nav is anchored at a 300-unit upward
                                // offset, unlike the 200 used when re-anchoring an existing one.
                                subView.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.UpperCenter, new Vector3(0, 300, -200));

                                if (null != TopNavController.instance)
                                {
                                    TopNavController.instance.UpdateTopNav();
                                }
                            }
                            else
                            {
                                Trace.TraceError("ViewController - UpdateTopNav: TopNav prefab is null");
                            }
                        }
                        topNavLoading = false;
                    });
                }
            }
        }
        else
        {
            // An existing top nav is refreshed and its back button shown, without any loading.
            TopNavController.instance.UpdateTopNav();
            TopNavController.instance.ShowBackbutton();
        }
    }
}
