/*
 * Runs a slide-out betting panel for a slots view. The per-line bet is held as an index into the
 * LineBets unlock table. That index is clamped between the server's lowest valid wager and the
 * highest entry the player's level unlocks, and it is saved to PlayerPrefs so RestoreBetline can
 * bring it back. Plus, minus, bet max and credit-based reduction all go through SetBetline, which
 * re-locks the step buttons, refreshes the wager text and notifies listeners. Autospin buttons are
 * wired from the autospin unlock table and locked by level; picking one starts autospin on the
 * parent view's spin controller, highlights it and makes every button unclickable until the panel
 * opens again. Opening and closing are coroutines that tween the panel and its symbol, and the
 * close can be delayed after an autospin pick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.Segmentation;

public class Popsicle : PopSlideItem
{
    /// <summary>
    /// PlayerPrefs key under which the bet is stored as an index into LineBets.Values, not as a
    /// chip amount.
    /// </summary>
    public const string LASTBETKEY = "LastBet";
    /// <summary>
    /// Seconds of TimeManager real time that OnClose waits before sliding down, used only after an
    /// accepted autospin button press.
    /// </summary>
    private const float const_CLOSE_DELAY_TIME = 0.75f;
    /// <summary>
    /// Local Y the panel tweens to in OnOpen; CLOSED_Y_POS is the Y that OnClose tweens it back to.
    /// </summary>
    private const float OPEN_Y_POS = 350.0f;
    private const float CLOSED_Y_POS = 0.0f;
    private const float AUTO_SPIN_DELAY = 1.0f;

    public const float POPSICLE_HIDDEN_X = 0.0f;
    public const float POPSICLE_HIDDEN_Y = -130.0f;
    public const float POPSICLE_HIDDEN_Z = -300.0f;

    public const float POPSICLE_VISIBLE_X = 0.0f;
    public const float POPSICLE_VISIBLE_Y = 130.0f;
    public const float POPSICLE_VISIBLE_Z = -300.0f;

    public const float POPSICLE_TEXT_CYCLE_TIME = 15.0f;

    /** Delegates and events */
    public delegate void WagerChangeCallback();

    /// <summary>
    /// Raised by SetBetline after every call, including calls whose clamping leaves the index
    /// unchanged.
    /// </summary>
    public event WagerChangeCallback OnWagerChanged;

    /** Objects and Components */
    public tk2dSprite gripSprite;
    public tk2dTextMesh message;
    public tk2dTextMesh betLineText;
    public Transform slideSymbol;
    public SlotsSubView parentView;
    /// <summary>
    /// The first Autospins.Values.Count entries pair by index with the autospin unlock table, and
    /// OnAutoSpin reads entries 0 to 4 for tooltip offsets, so at least five buttons are expected.
    /// </summary>
    public PopsicleButton[] buttons;
    public PopsicleButton plusBetButton;
    public PopsicleButton minusBetButton;

    private ScalingButton BetMaxBtn;
    GradientController betMaxGradient;

    tk2dTextMesh betMaxOffText;
    tk2dTextMesh betMaxOnText;
    tk2dTextMesh BetLineTitle;

    Tooltip tooltip;

    /// <summary>
    /// Fills recolored to the locked palette by Lock and back to the unlocked palette by Unlock.
    /// </summary>
    public GradientController[] LockFill;

    /** Properties */
    private bool autoSpinning = false;
    private int remainingAutoSpins = 0;
    public bool waitForSpin = false;
    public bool shouldEndAutospin = false;
    /// <summary>
    /// Set by Lock and cleared by Unlock; while set, plus and minus only play an error sound and
    /// bet max returns at once.
    /// </summary>
    private bool spinLocked;
    /// <summary>
    /// Set by every accepted autospin press so the next OnClose pauses first; OnClose clears it
    /// after the pause.
    /// </summary>
    private bool delayClose = false;

    public int betLineIndex; //Player's current bet in betline multiple

    /// <summary>
    /// Chip value at LineBets.Values[betLineIndex], refreshed by UpdateBetLine and returned by
    /// GetWagerPerLine.
    /// </summary>
    private long currentWager = 10;

    /// <summary>
    /// Autospin button currently highlighted. Non-null means an autospin was started from this
    /// panel; it blocks OnPays and is reported to OnCloseCallback.
    /// </summary>
    private PopsicleButton currentButton;

    /// <summary>
    /// Each palette uses element 0 as the gradient start and element 1 as the end, so all three
    /// arrays need at least two colors.
    /// </summary>
    [SerializeField]
    public Color[] activeColor;
    [SerializeField]
    public Color[] lockedColor;
    [SerializeField]
    public Color[] unlockedColor;

    /// <summary>
    /// One-shot callback: OnClose invokes it with whether an autospin button is highlighted, then
    /// sets it to null.
    /// </summary>
    public System.Action<bool> OnCloseCallback;

    IUnlockablesUnlockable<int> Autospins;
    public IUnlockablesUnlockable<long> LineBets;

    /// <summary>
    /// Static, so it is shared by every Popsicle instance; it mirrors the value written under
    /// LASTBETKEY.
    /// </summary>
    private static int LAST_SESSION_BET = -1;

    /// <summary>
    /// The unlock tables must be fetched before SetupPopsicleButtons runs, because it reads them.
    /// The bet max button, its fill, its on and off texts and the bet title are found by fixed
    /// child paths under this object.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();          
        Autospins = GameManager.GetInstance().GetAutoSpinUnlocks();
        LineBets = GameManager.GetInstance().GetLineBetUnlocks();
        SetupPopsicleButtons();

        // Drag start pushes a raycast limit of 100 and drag end pops it, so each push is matched
        // by one pop.
        slider.startDragEvent += PopsicleOnSliderStartDrag;
        slider.endDragEvent += PopsicleOnSliderEndDrag;
        EventManager.DialogOpened += DialogOpened;
        EventManager.LevelUpStart += OnLevelUpStart;

        BetMaxBtn = GameObjectUtils.GetChildGameObjectByName(gameObject, "Slider/anchor/ui/Betting/NP-betMaxButton").GetComponent<ScalingButton>();
        betMaxGradient = GameObjectUtils.GetChildGameObjectByName(BetMaxBtn.gameObject, "Base/Fill").GetComponent<GradientController>();

        betMaxOffText = GameObjectUtils.GetChildGameObjectByName(BetMaxBtn.gameObject, "offText").GetComponent<tk2dTextMesh>();
        betMaxOnText = GameObjectUtils.GetChildGameObjectByName(BetMaxBtn.gameObject, "onText").GetComponent<tk2dTextMesh>();

        BetLineTitle = GameObjectUtils.GetChildGameObjectByName(gameObject, "Slider/anchor/ui/Betting/BetBox/Text").GetComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Persists and shows the current index. The saved value is raised to the minimum index, but
    /// betLineIndex itself is used unchanged to read LineBets.Values, so callers must pass an
    /// in-range index, as SetBetline does.
    /// </summary>
    void UpdateBetLine()
    {
        LAST_SESSION_BET = betLineIndex;

        if(LAST_SESSION_BET<getMinBetIndex())
        LAST_SESSION_BET = getMinBetIndex();

        PlayerPrefs.SetInt(LASTBETKEY, LAST_SESSION_BET);
        PlayerPrefs.Save();
        currentWager = LineBets.Values[betLineIndex];
        tk2dTextMeshUtils.SetText(betLineText, currentWager.ToString());

        parentView.SetNormalSpinButton();

        PlayerPrefs.Save();

        // Tells the progressive controller the bet index and whether it equals the level-unlocked
        // maximum.
        MetaControllers.GetInstance().ProgressiveController.setCurrentBetLevel(betLineIndex, betLineIndex == getMaxBetIndexByLevel());
    }

    public void SetGameName(string game)
    {   
    }

    private void PopsicleOnSliderStartDrag(Slider slider)
    {
        RaycastManager.GetInstance().PushRayLimit(100.0f);
    }

    private void PopsicleOnSliderEndDrag(Slider slider, Vector2 dragOffset)
    {
        RaycastManager.GetInstance().PopRayLimit();
    }

    /// <summary>
    /// Shows the bet max button with the active palette and on text only when the index equals the
    /// highest level-unlocked entry; otherwise it uses the unlocked palette and off text.
    /// </summary>
    void CheckBetMaxEnabled()
    {
        if (betLineIndex == getMaxBetIndexByLevel())
        {
            betMaxGradient.startColor = activeColor[0];
            betMaxGradient.endColor = activeColor[1];
            betMaxGradient.SetGradient(GradientController.Direction.TopToBottom, activeColor[0], activeColor[1], false);
            betMaxOnText.gameObject.SetActive(true);
            betMaxOffText.gameObject.SetActive(false);
        }
        else
        {
            betMaxGradient.startColor = unlockedColor[0];
            betMaxGradient.endColor = unlockedColor[1];
            betMaxGradient.SetGradient(GradientController.Direction.TopToBottom, unlockedColor[0], unlockedColor[1], false);
            betMaxOnText.gameObject.SetActive(false);
            betMaxOffText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Passes willLevelUp so each button's unlock level is compared one lower, which shows a button
    /// unlocking at currentLevel + 1 as already unlocked.
    /// </summary>
    private void OnLevelUpStart(int newLevel,decimal chipAmount,decimal loyaltyAmount,decimal tokenAmount)
    {
        SetupPopsicleButtons(true);      
    }

    /// <summary>
    /// Any dialog opening slides the panel closed.
    /// </summary>
    private void DialogOpened(Dialog d)
    {
        PopClose();
    }

    /// <summary>
    /// Commit is called after setting text so the tk2d mesh rebuilds with it.
    /// </summary>
    public void ChangeBetLineText(string text)
    {
        if (BetLineTitle != null)
        {
            BetLineTitle.text = text;
            BetLineTitle.Commit();
        }
    }

    /// <summary>
    /// Runs from Awake and on level-up start. The click handler, unlock level and label are set
    /// only while ClickReceived is null, so the first call wires each button and later calls only
    /// refresh lock state and color. The spin count is passed as both label and message, and the
    /// message is what OnAutoSpin later parses.
    /// </summary>
    private void SetupPopsicleButtons(bool willLevelUp = false)
    {
        for (int i = 0; i < Autospins.Values.Count; ++i)
        {
            PopsicleButton button = buttons[i];
            if (button.ClickReceived == null)
            {
                button.ClickReceived = OnAutoSpin;
                button.unlockLevel = Autospins.LevelsUnlocked[i];
                button.SetText(Autospins.Values[i].ToString(), Autospins.Values[i].ToString());
            }

            // Example: unlockLevel 10 and currentLevel 9 stay locked normally, but with
            // willLevelUp 10 - 1 = 9 <= 9, so the button unlocks.
            if (button.unlockLevel - (willLevelUp? 1 : 0) <= PlayerProgressManager.GetInstance().currentLevel)
            {
                button.locked = false;
                button.SetGradient(unlockedColor[0], unlockedColor[1]);
            }
            else
            {
                button.locked = true;
                button.SetGradient(lockedColor[0], lockedColor[1]);
            }
        }
    }

    public int GetCurrentBetLineIndex()
    {
        return betLineIndex;
    }

    public bool AtMinBet()
    {
        return betLineIndex == getMinBetIndex();
    }

    /// <summary>
    /// Reads SlotsState from the game metadata on every call and returns the position of its first
    /// ValidPaylineWagers entry within LineBets.Values. The minimum therefore follows the latest
    /// server state, and that wager array must not be empty.
    /// </summary>
    public int getMinBetIndex()
    {
        DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State betState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");
        long[] min = betState.ValidPaylineWagers;
        return LineBets.Values.IndexOf(min[0]);
    }


    /// <summary>
    /// Reads the saved index, which is -1 when the key is absent. It clamps the index into the
    /// level-unlocked range, writing back any corrected value, then applies it through SetBetline,
    /// which clamps again. Example: saved 7 with max 4 stores 4; saved -1 with min 2 stores 2.
    /// </summary>
    public void RestoreBetline()
    {
        LAST_SESSION_BET = PlayerPrefs.GetInt(LASTBETKEY, -1);

        if(LAST_SESSION_BET > getMaxBetIndexByLevel())
        {
            LAST_SESSION_BET = getMaxBetIndexByLevel();
            PlayerPrefs.SetInt(LASTBETKEY, LAST_SESSION_BET);
        }
        else if(LAST_SESSION_BET < getMinBetIndex())
        {
            LAST_SESSION_BET = getMinBetIndex();
            PlayerPrefs.SetInt(LASTBETKEY, LAST_SESSION_BET);
        }

        // Reached only when the clamps above leave -1; it then falls back to whatever betLineIndex
        // already holds.
        if (LAST_SESSION_BET == -1) //Didnt have last bet
        {
            LAST_SESSION_BET = betLineIndex;
            PlayerPrefs.SetInt(LASTBETKEY, LAST_SESSION_BET);
        }

        SetBetline(LAST_SESSION_BET);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Static index of the button that last started an autospin, set in OnAutoSpin; it is -1 until
    /// then.
    /// </summary>
    private static int AUTO_SPIN_BUTTON_INDEX = -1;
    /// <summary>
    /// Re-highlights the recorded autospin button. It must only run after OnAutoSpin has recorded
    /// an index, since indexing the array at -1 throws.
    /// </summary>
    public void ResumeAutoSpins()
    {
        currentButton = buttons[AUTO_SPIN_BUTTON_INDEX];
        currentButton.SetGradient(activeColor[0], activeColor[1]);
    }

    /// <summary>
    /// Removes the static EventManager subscriptions made in Awake so events no longer reach a
    /// destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        EventManager.DialogOpened -= DialogOpened;
        EventManager.LevelUpStart -= OnLevelUpStart;

        base.OnDestroy();
    }

    /// <summary>
    /// Re-enables the autospin clicks that a started autospin disabled. It re-applies SetBetline so
    /// the index is re-clamped to the current level and server minimum, then tweens the panel up
    /// and the symbol to 0 degrees. OnPopsicleOpened fires only after waiting the same tuned
    /// interval the tween uses.
    /// </summary>
    protected override IEnumerator OnOpen()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].setClickable(true);
        }
        CameraUtils.SetLayerRecursively(gameObject, 16);
        SetBetline(betLineIndex);
        CheckBetMaxEnabled();
        

        transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL), new Vector3(transform.localPosition.x, OPEN_Y_POS, transform.localPosition.z)).easeType = GoEaseType.QuadIn;
        slideSymbol.localEularAnglesTo(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_SYMBOL_ROTATE_INTERVAL), new Vector3(slideSymbol.localEulerAngles.x, slideSymbol.localEulerAngles.y, 0.0f)).easeType = GoEaseType.QuadIn;

        yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL));
        EventManager.OnPopsicleOpened();
        yield return null;
    }

    /// <summary>
    /// Slider interaction stays off from the start of the close until after ForceEndDrag at the
    /// end. Any showing tooltip is hidden first.
    /// </summary>
    protected override IEnumerator OnClose()
    {
        slider.SetInteractionEnabled(false);
        if (tooltip != null)
        {
            tooltip.Hide();
        }

        // Polls once per frame until 0.75 s of real time have passed, then clears the flag so the
        // next close is immediate.
        if (delayClose)
        {
            float startTime = TimeManager.GetInstance().RealTime;
            while (TimeManager.GetInstance().RealTime - startTime <= const_CLOSE_DELAY_TIME) 
            { 
                yield return null; 
            }
            delayClose = false;
        }
        
        // Mirrors OnOpen: the panel goes back to CLOSED_Y_POS, the symbol rotates to -180 degrees,
        // and the wait matches the tween interval.
        transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL), new Vector3(transform.localPosition.x, CLOSED_Y_POS, transform.localPosition.z)).easeType = GoEaseType.QuadIn;
        slideSymbol.localEularAnglesTo(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_SYMBOL_ROTATE_INTERVAL), new Vector3(slideSymbol.localEulerAngles.x, slideSymbol.localEulerAngles.y, -180.0f)).easeType = GoEaseType.QuadIn;

        yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL));

        // The callback receives its flag before StopAutospin clears currentButton, so the order
        // matters; nulling it afterwards limits it to one close.
        if (OnCloseCallback != null)
        {
            OnCloseCallback(currentButton != null);
            StopAutospin();
            OnCloseCallback = null;
        }
        CameraUtils.SetLayerRecursively(gameObject, 16);
        slider.ForceEndDrag();
        slider.SetInteractionEnabled(true);
    }

    /// <summary>
    /// Toggles between OPEN and CLOSED; any other state is ignored.
    /// </summary>
    public void OnPopPopsicle()
    {
        switch (state)
        {
            case State.OPEN:
            {
                if (tooltip != null)
                { 
                    tooltip.Hide();
                }
                PopClose();
                
                break;
            }

            case State.CLOSED:
            {
                PopOpen();
                break;
            }
        }
    }

    public bool IsOpen()
    {
        return state == State.OPEN ? true : false;
    }

    /// <summary>
    /// Returns the first table entry, not the entry at getMinBetIndex.
    /// </summary>
    public long GetMinimumBet()
    {
        return LineBets.Values[0];
    }

    public GameObject GetBetMaxButton()
    {
        return BetMaxBtn.gameObject;
    }

    /// <summary>
    /// Walks the autospin buttons in order and keeps the last one whose unlock level is at or below
    /// the current level; returns null when none are unlocked.
    /// </summary>
    public GameObject GetMaxAutoSpinButton()
    {
        GameObject button = null;
        for (int i = 0; i < Autospins.Values.Count; ++i)
        {
            PopsicleButton autoButton = buttons[i];

            if (autoButton.unlockLevel <= PlayerProgressManager.GetInstance().currentLevel)
                button = autoButton.gameObject;
        }
        return button;
    }

    /// <summary>
    /// The common path for every bet change. The index is clamped to [min, levelMax]; if levelMax
    /// is below min, the result is min. Example: min 2, max 5, request 7 gives 5, so isMaxBet is
    /// true and plus locks, while isMinBet is false and minus stays unlocked.
    /// </summary>
    private void SetBetline(int index)
    {
        index = System.Math.Max(getMinBetIndex(), System.Math.Min(getMaxBetIndexByLevel(), index));
        // False when the index is past the table end; otherwise true at or above the level
        // maximum.
        bool isMaxBet = index >= LineBets.Values.Count ? false : index >= getMaxBetIndexByLevel();
        plusBetButton.locked = isMaxBet;
        plusBetButton.SetGradient(isMaxBet ? lockedColor[0] : unlockedColor[0], isMaxBet ? lockedColor[1] : unlockedColor[1]);

        // Minus locks at the server minimum or at index 0.
        bool isMinBet = index <= getMinBetIndex() || index == 0;
        minusBetButton.locked = isMinBet;
        minusBetButton.SetGradient(isMinBet ? lockedColor[0] : unlockedColor[0], isMinBet ? lockedColor[1] : unlockedColor[1]);

        betLineIndex = index;
        UpdateBetLine();
        CheckBetMaxEnabled();

        // The index is written here only when listeners exist, and without a Save; UpdateBetLine
        // has already saved the min-clamped value.
        if (OnWagerChanged != null)
        {
            PlayerPrefs.SetInt(LASTBETKEY, betLineIndex);
            OnWagerChanged();
        }
    }

    /// <summary>
    /// Steps down until one spin at this bet fits the balance, or until the minimum index. Example:
    /// values [1,2,5,10], index 3, 20 paylines, balance 150: 10×20=200 &gt; 150 gives index 2; then
    /// 5×20=100 ≤ 150 stops. It then applies the index and raises OnBetIndexSet.
    /// </summary>
    public void ReduceBet(int numPaylines)
    {        
        while (betLineIndex > getMinBetIndex())
        {
            if (LineBets.Values[betLineIndex] * numPaylines <= PlayerProgressManager.GetInstance().creditsBalance)
                break;
            betLineIndex--;
        }
        SetBetline(betLineIndex);

        EventManager.OnBetIndexSet(betLineIndex);
    }

    /// <summary>
    /// Ignored while locked or waiting for a spin. Analytics are logged only when the index
    /// actually changed, but SpinButtonPressed runs either way, so bet max also requests a spin.
    /// </summary>
    public void OnBetMax()
    {
        if (spinLocked || waitForSpin)
            return;

        int oldIndex = betLineIndex;
        SetBetline(getMaxBetIndexByLevel());
        EventManager.OnBetIndexSet(betLineIndex);

        if (oldIndex != betLineIndex)
        {
            Debug.Log("Logging LogBetMax!!!!");
            DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_BetMax),
            new Dictionary<string, string> { { "st2", parentView.GetSubviewName() },
                                             { "st3", GameManager.GetInstance().GetGameName() },
                                             { "v", parentView.GetSpinCost().ToString() }, },
            null /* params */);

            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Game_BetMax,
                new Dictionary<string, object> { { "game", GameManager.GetInstance().GetGameName() }});
            }
        }

        parentView.CurrentSpinController.SpinButtonPressed();
    }

    /// <summary>
    /// Returns the index just before the first entry whose unlock level exceeds the player's level,
    /// so later entries are ignored even if their own level is lower. It returns -1 when entry 0 is
    /// locked and the last index when all are unlocked. Example: levels [1,1,5,10] at level 6 stop
    /// at i = 3 and return 2.
    /// </summary>
    private int getMaxBetIndexByLevel()
    {
        var currentPlayerLevel = PlayerProgressManager.GetInstance().currentLevel;

        for (int i = 0; i < LineBets.Values.Count; i++) 
        {
            if (LineBets.LevelsUnlocked[i] > currentPlayerLevel)
                return i- 1;
        }

        return LineBets.Values.Count - 1;
    }

    /// <summary>
    /// Unlock level of the entry just after the level maximum, or 0 when the maximum is the last
    /// entry; it feeds the plus-button tooltip.
    /// </summary>
    private int getNextUnlockLevel()
    {
        var index = getMaxBetIndexByLevel();

        if (index < LineBets.Values.Count - 1)
            return LineBets.LevelsUnlocked[index + 1];

        return 0;
    }
        

    /// <summary>
    /// The paytable can't be opened while an autospin button is highlighted; otherwise a view event
    /// is logged and the paytable is shown.
    /// </summary>
    public void OnPays()
    {
        if (currentButton != null)
            return;

        DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Game_PaytableView),
            new Dictionary<string, string> { { "st2", ViewManager.GetInstance().GetTopViewName() },
                                             {  "st3", "paytable" } },
            null /* params */);
        parentView.ShowPaytable();
    }

    /// <summary>
    /// When blocked, it shows the next unlock level only if the panel isn't locked and a higher
    /// table entry exists, then plays the error sound. Otherwise it steps up one, clamps to the
    /// level maximum, applies the index and logs a bet change.
    /// </summary>
    public void OnBetLinePlus()
    {
        if (spinLocked || plusBetButton.locked)
        {
            // Feature is locked
            if (!isLocked && betLineIndex < LineBets.Values.Count - 1)
            {
                UnlockMessage(getNextUnlockLevel(), plusBetButton.transform, 0);
            }
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_selection_error);
            return;
        }

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_bet_increase);
        betLineIndex++;
        int maxindex = getMaxBetIndexByLevel();
        betLineIndex = maxindex < betLineIndex ? maxindex : betLineIndex;
        SetBetline(betLineIndex);
        EventManager.OnBetIndexSet(betLineIndex);

        DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_BetChanged),
            new Dictionary<string, string> { { "st2", GameManager.GetInstance().GetGameName() },
                                             {  "st3", "increase" },
                                             { "v", parentView.GetSpinCost().ToString() } },
            null /* params */);

        if (SlotsConfig.LEANPLUM_ENABLED)
        {
                            Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Game_BetChanged,
                new Dictionary<string, object> { { "amount", parentView.GetSpinCost() },
                                             {  "direction", "increase" },
                                             { "game", GameManager.GetInstance().GetGameName()} });
        }

        // Also reports a bet max when this step reached the level maximum.
        if (maxindex == betLineIndex)
        {
            DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_BetMax),
            new Dictionary<string, string> { { "st2", GameManager.GetInstance().GetGameName() },
                                             { "v", parentView.GetSpinCost().ToString() }, },
            null /* params */);

            if (SlotsConfig.LEANPLUM_ENABLED)
            {
                Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Game_BetMax,
                new Dictionary<string, object> { { "game", GameManager.GetInstance().GetGameName() }});
            }
        }
    }

    /// <summary>
    /// Steps down one and clamps to both the server minimum and 0, so even a -1 minimum can't yield
    /// a negative index.
    /// </summary>
    public void OnBetLineMinus()
    { 
        if (spinLocked || minusBetButton.locked)
        {
            // Feature is locked
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_selection_error);
            return;
        }

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_bet_decrease);
        betLineIndex--;
        betLineIndex = System.Math.Max(betLineIndex, getMinBetIndex());
        betLineIndex = System.Math.Max(0, betLineIndex);


        SetBetline(betLineIndex);
        EventManager.OnBetIndexSet(betLineIndex);

        DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_BetChanged),
            new Dictionary<string, string> { { "st2", GameManager.GetInstance().GetGameName() },
                                             {  "st3", "decrease" },
                                             { "v", parentView.GetSpinCost().ToString() } },
            null /* params */);

        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Game_BetChanged,
                new Dictionary<string, object> { { "amount", parentView.GetSpinCost() },
                                             {  "direction", "decrease" },
                                             { "game", GameManager.GetInstance().GetGameName()}});
        }
            

    }

    /// <summary>
    /// Loads and instantiates the Tooltip prefab on first use and reuses it afterwards. Each call
    /// toggles it: when hidden, it is parented under the given transform and shown with the level;
    /// when showing, it is hidden.
    /// </summary>
    void UnlockMessage(int level, Transform parent, float offset)
    {
        if (tooltip == null)
        {
            GameObject tooltipObject = Resources.Load("Prefabs/Widgets/Tooltip")as GameObject;
            var spawned = UnityEngine.Object.Instantiate(tooltipObject, new Vector3(0.0f, 0.0f, -10f), Quaternion.identity) as GameObject;
            tooltip = spawned.GetComponent<Tooltip>();
        }

        if (!tooltip.showing)
        {
            tooltip.transform.parent = parent;
            tooltip.transform.localPosition = new Vector3(0, 10, -10);
            tooltip.Show("UNLOCKS AT LEVEL " + level, offset, 2);
        }
        else
            tooltip.Hide();
    }

    /// <summary>
    /// TryParse leaves 0 on failure, so both unparsable text and a literal 0 are rejected with a
    /// warning and the error sound.
    /// </summary>
    public void OnAutoSpin(string spinString, PopsicleButton button)
    {
        int iteration = 0;
        Int32.TryParse(spinString, out iteration);
        if (iteration == 0)
        {
            PSLog.LogWarning(this, "Received non-numeric string from auto spin button!");
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_selection_error);
            return;
        }

        // Feature is locked
        if (button.locked)
        {
            // The offset is the X distance from this button to a neighbor: buttons[4] uses
            // buttons[3], buttons[0] uses buttons[1], and any other button uses buttons[2].
            UnlockMessage(button.unlockLevel, button.transform, button.transform.position.x -
                    (button == buttons[4] ? buttons[3].transform.position.x : button == buttons[0] ? buttons[1].transform.position.x : buttons[2].transform.position.x));

            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_selection_error);
            return;
        }

        // Any press that passes the checks above makes the next close pause.
        delayClose = true;
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_autospin_select);

        // The previous highlight is always cleared; a new one is set only if the spin controller
        // accepts the autospin.
        if (currentButton != null)
        {
            // Button was toggled off
            currentButton.SetGradient(unlockedColor[0], unlockedColor[1]);
        }

        if (currentButton != button)
        {
            // Toggle on the button
            currentButton = null;
            // If TryStartAutoSpin refuses, currentButton stays null and every button stays
            // clickable.
            if (parentView.CurrentSpinController.TryStartAutoSpin(iteration))
            {
                currentButton = button;

                button.SetGradient(activeColor[0], activeColor[1]);
                currentButton = button;
                // Records the button's index statically for ResumeAutoSpins.
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i] == currentButton)
                    {
                        AUTO_SPIN_BUTTON_INDEX = i;
                        break;
                    }
                }
                
                // Every button becomes unclickable, so PopsicleButton.OnAutoSpin drops clicks
                // until OnOpen re-enables them.
                for (int i = 0; i < buttons.Length; i++)
                {                    
                    buttons[i].setClickable(false);
                }
            }
        }
        else
        {
            // Toggled off by the same button
            parentView.CurrentSpinController.StopAutoSpin();
            currentButton = null;
        }

        Reset();
    }

    /// <summary>
    /// Only clears the highlight and currentButton; it doesn't call the spin controller.
    /// </summary>
    public void StopAutospin(bool preserveAutoSpins = false)
    {
        if (currentButton != null)
        {
            currentButton.SetGradient(unlockedColor[0], unlockedColor[1]);
            currentButton = null;
        }
    }

    public void SetMessage(string message)
    {
        tk2dTextMeshUtils.SetText(this.message, message);
    }

    public int GetRemainingAutoSpins()
    {
        return remainingAutoSpins;
    }

    public long GetWagerPerLine()
    {
        return currentWager;
    }

    /// <summary>
    /// Recolors every LockFill to the locked palette, sets spinLocked and shows the disabled grip
    /// arrow. Autospin buttons are gated separately by their clickable flag.
    /// </summary>
    public override void Lock()
    {
        base.Lock();
        foreach (GradientController fill in LockFill)
        {
            fill.SetGradient(GradientController.Direction.TopToBottom, lockedColor[0], lockedColor[1], true);
        }
        spinLocked = true;
        gripSprite.SetSprite("Popsicle_TabArrow_Disabled");

    }

    /// <summary>
    /// Restores the fills and clears spinLocked only when autoSpinning is false; the grip sprite is
    /// restored either way.
    /// </summary>
    public override void Unlock()
    {
        base.Unlock();

        if (!autoSpinning)
        {
            foreach (GradientController fill in LockFill)
            {
                fill.SetGradient(GradientController.Direction.TopToBottom, unlockedColor[0], unlockedColor[1], true);
            }
            spinLocked = false;
        }
        gripSprite.SetSprite("Popsicle_TabArrow");
    }
}

/// <summary>
/// One autospin button: it forwards clicks to ClickReceived only when clickable, which starts
/// false, and shows a lock object that mirrors locked, which starts true.
/// </summary>
public class PopsicleButton : MonoBehaviour
{
    private const float GRADIENT_INTERVAL = .3f;
    public GradientController gradient;
    public GameObject lockObject;
    public int unlockLevel;

    public delegate void onClickResponse(string spinString, PopsicleButton button);
    public onClickResponse ClickReceived;

    bool clickable = false;

    private bool showLock = true;

    public void setClickable(bool state)
    {
        clickable = state;
    }

    /// <summary>
    /// The setter toggles lockObject when one is assigned; the value is stored either way.
    /// </summary>
    public bool locked
    {
        get
        {
            return showLock;
        }

        set
        {
            if (lockObject != null)
            {
                lockObject.SetActive(value);
            }
            showLock = value;
        }
    }

    /// <summary>
    /// When given, message goes to this object's ScalingButton messageString; the text goes to the
    /// first tk2dTextMesh found in children.
    /// </summary>
    public void SetText(string text, string message = null)
    {
        if (message != null)
        {
            GetComponent<ScalingButton>().messageString = message;
        }

        tk2dTextMesh textMesh = GetComponentInChildren<tk2dTextMesh>();
        tk2dTextMeshUtils.SetText(textMesh, text);
    }

    /// <summary>
    /// Ignored until setClickable(true) has been called, and while no handler is assigned.
    /// </summary>
    public void OnAutoSpin(string spinString)
    {
        if (ClickReceived != null && clickable == true)
        {
            ClickReceived(spinString, this);                        
        }
    }

    public void SetGradient(Color start, Color end)
    {
        gradient.SetGradient(GradientController.Direction.TopToBottom, start, end, true);
    }
}
