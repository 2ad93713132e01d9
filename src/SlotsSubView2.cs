/*
 * Abstract base for a slot-game sub view that holds scene references and drives the view lifecycle
 * and opening sequence. OnViewWillAppear subscribes to loyalty and popsicle events, locks the
 * popsicle, overrides the back button and adds the progressive container. OnViewWillDisappear
 * removes the same handlers. PlayOpeningAnimation animates the reels in, replays any saved last
 * spin, shows the HUD, restores the bet line, then lets queued popups through and waits for them
 * before the base opening runs. Subclasses supply the reel count, game name, spin and celebration,
 * and the scene fields must be set before these methods run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Slots;

public abstract class SlotsSubView2 : SubViewController
{

  //****************************************Public Variables*****************************************
 
  /*PUBLIC UNITY SCENE VARIABLES*/	
  public SpinButton spinButton;

  //****************************************Protected Variables**************************************
  /*PROTECTED UNITY SCENE VARIABLES*/  
	protected Popsicle popsicle;
	
	protected GameSidebarController sidebarController;
	protected MetaSidebarController metaSideBarController;

	protected LoyaltyBarAccumulator loyaltyAccumulator;

	protected ScalingButton stripButton;

	protected GameObject helpButton;

	protected SlotReel[] slotReels;

    public ISpinController CurrentSpinController;
    public List<ISpinController> SpinControllers;
    public SpinCompleteHandler SpinCompleteHandler;

    public IGameModelsMetaData metaData;

    /// <summary>
    /// The first entry is shown when the popsicle opens, so the list must not be empty.
    /// </summary>
    public List<string> LoopingPopsicleMessages = new List<string>(new string[] { "Press Spin to Play!", "Bet MAX to Win More!"});

	//****************************************Public Methods*******************************************
	
  public SlotSymbol GetSym(int reelIdx, int symIdx)
  {
    // reelIdx must fall within slotReels; symIdx is passed straight to that reel.
    return slotReels[reelIdx].GetSym(symIdx);
  }

    protected abstract int NumReels();
    public int GetNumberReels()
    {
        return NumReels();
    }

    public SlotReel[] SlotReels
    {
        get { return slotReels; }
    }

  public abstract string GameName();
  public abstract void Spin();
  public abstract void DoCelebration();

  public bool StripButtonActive { get; private set; }

    public void OnPopsicleOpened()
    {
        popsicle.SetMessage(LoopingPopsicleMessages[0]);
    }

    private void OnLoyaltyAccumulator(DorveRo.Network.Models.LoyaltyAccumulator accumulator, bool isLoyaltyAvailable)
    {
        // Unity's object test skips this when the accumulator is missing or destroyed.
        if(loyaltyAccumulator)
        {
            StartCoroutine(loyaltyAccumulator.HandleLoyaltyAccumulation(accumulator, isLoyaltyAvailable));
        }
    }

    public override void OnViewWillAppear()
    {
        EventManager.LoyaltyAccumulator += OnLoyaltyAccumulator;
        EventManager.PopsicleOpened += OnPopsicleOpened;

        popsicle.Lock();

        // Back is redirected to the Games menu transition instead of the default navigation.
        TopNavController.instance.SetBackButtonOverride((obj) =>
        {
            EventManager.OnTransitionToMenu("Games", true);
        }, null, Language.Get("MAIN_VIEW_BACK_BUTTON_BACK_LABEL", null));

        AddProgressiveContainerToView();
    }

    public override void OnViewDidAppear()
    {
        EventManager.OnLockView(true);
  }

    public override void OnViewWillDisappear()
    {
        // Removes exactly the handlers added in OnViewWillAppear, so showing the view again does
        // not leave duplicate subscriptions.
        EventManager.LoyaltyAccumulator -= OnLoyaltyAccumulator;
        EventManager.PopsicleOpened -= OnPopsicleOpened;
        base.OnViewWillDisappear();
    }

  protected void AddProgressiveContainerToView()
  {
    GameObject progressive = SlotsMetaControllers.GetInstance().SlotsProgressiveController.getProgressiveContainerGameObject();
    // Without a progressive container the sidebar is left unchanged.
    if (progressive == null)
    {
      return;
    }
    metaSideBarController.AddTopItem(progressive, "progressiveContainer");

    // Only a container that has a SlotsProgressiveContainerController is given the popsicle, the
    // spin button and the plus-bet button.
    if (progressive.GetComponent<DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive.SlotsProgressiveContainerController>() != null)
    {
      progressive.GetComponent<DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive.SlotsProgressiveContainerController>().setGameAssets(popsicle, spinButton, popsicle.plusBetButton.gameObject);
    }
  }

  public override IEnumerator PlayOpeningAnimation()
  {
    // Waits one frame before preloading sounds and animating the reels.
    yield return null;
    preloadSoundFiles();
    yield return coAnimateReelsIntoPlace();

    DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)metaData.GetState("SlotsState");

    // A saved last spin result is replayed through the current spin controller and awaited before
    // the sequence continues.
    if (slotsState != null && slotsState.LastSpinResult != null)
    {
      yield return StartCoroutine(CurrentSpinController.SpinResultHelper(slotsState.LastSpinResult));
    }

    yield return new WaitForSeconds(0.6f); //for spin from last session to show up
        // The reels-down sound plays only when a last spin was replayed; the two waits around it
        // add up to 1.0s either way.
        if (slotsState != null && slotsState.LastSpinResult != null)
    {// this delay is to give the optional reel_slam the opportunity to play
      SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_reels_down_transition, 0.9f);
    }
    yield return new WaitForSeconds(0.4f);

    // The HUD and the spin controller's opening are started but not awaited, so they run alongside
    // the rest of this sequence.
    StartCoroutine(ShowSubViewHUDItems());

      StartCoroutine(CurrentSpinController.PlayOpeningAnimation());
      popsicle.RestoreBetline();

    yield return new WaitForSeconds(0.5f); //popsicle anim

    // Popups are unsuppressed, then the loop waits frame by frame until no suppressed events
    // remain, so the base opening runs after they are delivered.
    EventManager.OnSuppressPopup(false);
    while(GlobalEventManager.GetInstance().SupressedEventsPending())
    {
      yield return null;
    }

    yield return StartCoroutine(Base_SubViewController_PlayOpeningAnimation());
  }

  /// <summary>
  /// Starts each reel's intro 0.1s apart without waiting for it to finish; five reels return after
  /// 0.5s while the last intro may still be playing.
  /// </summary>
  protected virtual IEnumerator coAnimateReelsIntoPlace()
  {
    foreach (SlotReel sr in slotReels)
    {
      StartCoroutine(sr.IntroAnimation());
      yield return new WaitForSeconds(0.1f);
    }
  }

  /// <summary>
  /// Empty hook called once per opening before the reels animate.
  /// </summary>
  protected virtual void preloadSoundFiles() { }

}
