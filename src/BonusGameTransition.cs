/*
 * Animates the full-screen interstitial shown on entering or leaving a bonus game. Loading hides
 * every piece, fills the dialog bubble's texts by transition type and adds a blocking panel. It
 * then pops the background items in, slides the character in and grows the bubble. On exit it
 * either hides and destroys the view straight away or, if sharing qualifies, pauses game time
 * until a Share or Cancel press. readyToExit links PrepareToExit with the share coroutines, and
 * the virtual Set/Config hooks let subclasses supply per-game text.
 */
using System;
using System.Collections;
using UnityEngine;

public class BonusGameTransition : ViewTransition
{
  private const float BACKGROUND_ITEM_SCALE_INTERVAL = 0.25f;
  private const float BACKGROUND_ITEM_SCALE_FACTOR_MIN = 0.75f;
  private const float BACKGROUND_ITEM_SCALE_FACTOR_MAX = 1f;
  private const float CHARACTER_POSITION_INTERVAL = 0.4f;
  private const float CHARACTER_SCALE_INTERVAL = 0.4f;
  private const float CHARACTER_VISIBLE_XPOS = -600f;
  private const float DIALOG_BUBBLE_SCALE_INTERVAL = 0.4f;
  private const float TRANSITION_IN_PAUSE_INTERVAL = 0.25f;
  private const float TRANSITION_OUT_PAUSE_INTERVAL = 0.25f;
  /// <summary>
  /// Background items start at one-hundredth of unit scale and tween back to the scale they had in
  /// the scene.
  /// </summary>
  private static Vector3 BACKGROUND_ITEM_SCALE_MIN = Vector3.one * 0.01f;
  private static Vector3 DIALOG_BUBBLE_SCALE_MAX = new Vector3(0.75f, 0.75f, 1f);
  private static Vector3 DIALOG_BUBBLE_MSG_SCALE_IN = new Vector3(0.5f, 0.5f, 1f);
  private static Color DIALOG_BUBBLE_MSG_COLOR_TOP_IN = new Color(128f / 255f, 115f / 255f, 103f / 255f, 1f);
  private static Color DIALOG_BUBBLE_MSG_COLOR_BOTTOM_IN = new Color(0f, 0f, 0f, 1f);
  private static Vector3 DIALOG_BUBBLE_MSG_SCALE_OUT = new Vector3(0.6f, 0.6f, 1f);
  private static Color DIALOG_BUBBLE_MSG_COLOR_TOP_OUT = new Color(151f / 255f, 100f / 255f, 224f / 255f, 1f);
  private static Color DIALOG_BUBBLE_MSG_COLOR_BOTTOM_OUT = new Color(121f / 255f, 45f / 255f, 176f / 255f, 1f);
  /// <summary>
  /// Local position given to the blocking panel, whether an existing child is reused or a new one
  /// is instantiated.
  /// </summary>
  private static Vector3 ALPHA_MASK_POS = new Vector3(0f, 0f, -29f);
  public GameObject ShareButton;
  public GameObject CancelButton;
  public GameObject ShareRoot;
  /// <summary>
  /// Set by UpdateShareStatus during PrepareToLoad; coEndTransition and PrepareToExit read it to
  /// decide whether exit waits for a share choice.
  /// </summary>
  public bool shouldShowShareButton;
  protected string gameName;
  protected GameObject backgroundItems;
  protected GameObject character;
  protected GameObject dialogBubble;
  protected tk2dTextMesh dialogBubbleGameText;
  protected tk2dTextMesh dialogBubbleBonusText;
  protected tk2dTextMesh dialogBubbleMessageText;
  /// <summary>
  /// Guards Share and CancelShare so only the first press of either button starts a coroutine;
  /// nothing here clears it again.
  /// </summary>
  private bool HasPressed;
  /// <summary>
  /// Set at the end of PrepareToExit; the share coroutines poll it every 0.2 s so hiding cannot
  /// start before the exit pause has run.
  /// </summary>
  public bool readyToExit;

  /// <summary>
  /// Children are found by fixed names, so the prefab must contain BackgroundItems, Character and
  /// DialogBubble with gameText, bonusText and messageText; a missing one throws here. The
  /// session-restart subscription is removed in EndTransition.
  /// </summary>
  protected virtual void Awake()
  {
    EventManager.SessionRestart += new EventManager.SessionRestartHandler(OnSessionRestart);
    backgroundItems = transform.Find("BackgroundItems").gameObject;
    character = transform.Find("Character").gameObject;
    dialogBubble = transform.Find("DialogBubble").gameObject;
    dialogBubbleGameText = dialogBubble.transform.Find("gameText").GetComponent<tk2dTextMesh>();
    dialogBubbleBonusText = dialogBubble.transform.Find("bonusText").GetComponent<tk2dTextMesh>();
    dialogBubbleMessageText = dialogBubble.transform.Find("messageText").GetComponent<tk2dTextMesh>();
    EffectsManager.GetInstance().ReattachAllDefaultChildren(gameObject);
  }

  /// <summary>
  /// A session restart ends the transition at once, and EndTransition also unsubscribes this
  /// handler.
  /// </summary>
  private void OnSessionRestart()
  {
    EndTransition(restartingSession: true);
  }

  /// <summary>
  /// Each background child is shrunk, activated and tweened back to its scene scale, and every even
  /// index first waits a tiny random time, so later items resume a frame or more after earlier
  /// ones. Then the character slides to x = -600 with the bubble active; after 0.4 s the bubble
  /// grows to 0.75 scale, and a further 0.4 s lets that tween finish.
  /// </summary>
  public IEnumerator Base_BonusGameTransition_coShowTransition()
  {
    Transform child = null;
    int i = 0;
    while (i < backgroundItems.transform.childCount)
    {
      child = backgroundItems.transform.GetChild(i);
      if (!(child == null))
      {
        // The scene scale is captured before shrinking so the tween has a target to return to.
        Vector3 originalScale = child.localScale;
        child.localScale = BACKGROUND_ITEM_SCALE_MIN;
        child.gameObject.SetActive(value: true);
        if (i % 2 == 0)
        {
          float randomWaitTime = UnityEngine.Random.Range(0f, 2E-09f);
          yield return new WaitForSeconds(randomWaitTime);
        }
        child.transform.scaleTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, originalScale, true).easeType = GoEaseType.BackOut;
      }
      i++;
    }
    GoTween tweenCharacter = character.transform.localPositionTo(0.4f, new Vector3(CHARACTER_VISIBLE_XPOS, character.transform.localPosition.y, character.transform.localPosition.z));
    tweenCharacter.easeType = GoEaseType.Linear;
    dialogBubble.SetActive(value: true);
    yield return new WaitForSeconds(0.4f);
    GoTween tweenBubble = dialogBubble.transform.scaleTo(0.4f, DIALOG_BUBBLE_SCALE_MAX, true);
    tweenBubble.easeType = GoEaseType.BackOut;
    dialogBubble.SetActive(value: true);
    yield return new WaitForSeconds(0.4f);
  }

  /// <summary>
  /// Virtual so subclasses can replace the show animation while still reaching the base version
  /// through Base_BonusGameTransition_coShowTransition.
  /// </summary>
  public virtual IEnumerator coShowTransition()
  {
    yield return StartCoroutine(Base_BonusGameTransition_coShowTransition());
  }

  /// <summary>
  /// Runs the show in reverse: character and bubble shrink to zero together; after 0.4 s the
  /// background items shrink in index order with the same even-index wait; after a final 0.25 s the
  /// parent object is destroyed.
  /// </summary>
  public virtual IEnumerator coHideTransition()
  {
    GoTween tweenCharacter = character.transform.scaleTo(0.4f, Vector3.zero);
    tweenCharacter.easeType = GoEaseType.BackIn;
    GoTween tweenBubble = dialogBubble.transform.scaleTo(0.4f, Vector3.zero);
    tweenBubble.easeType = GoEaseType.BackIn;
    yield return new WaitForSeconds(0.4f);
    int i = 0;
    while (i < backgroundItems.transform.childCount)
    {
      Transform child = backgroundItems.transform.GetChild(i);
      if (i % 2 == 0)
      {
        float randomWaitTime = UnityEngine.Random.Range(0f, 2E-09f);
        yield return new WaitForSeconds(randomWaitTime);
      }
      GoTween tween = child.transform.scaleTo(0.25f, Vector3.zero);
      tween.easeType = GoEaseType.BackIn;
      i++;
    }
    yield return new WaitForSeconds(0.25f);
    // Destroys the parent rather than this object, so the object holding this transition is
    // removed with it.
    UnityEngine.Object.Destroy(transform.parent.gameObject);
  }

  /// <summary>
  /// Puts the view in its pre-show state: background items and bubble hidden, bubble at zero scale,
  /// character moved to minus half the scaled screen height (a scaled height of 1280 gives y =
  /// -640). The Config/Set text hooks run in pairs, share status is computed, then the show
  /// animation plays.
  /// </summary>
  protected IEnumerator Base_BonusGameTransition_PrepareToLoad()
  {
    Transform child = null;
    int i = 0;
    while (i < backgroundItems.transform.childCount)
    {
      child = backgroundItems.transform.GetChild(i);
      if (!(child == null))
      {
        child.gameObject.SetActive(value: false);
      }
      i++;
    }
    dialogBubble.SetActive(value: false);
    Vector2 scaledResolution = CameraUtils.GetScaledResolution();
    character.transform.localPosition = new Vector3(character.transform.localPosition.x, (0f - scaledResolution.y) / 2f, character.transform.localPosition.z);
    dialogBubble.SetActive(value: false);
    dialogBubble.transform.localScale = Vector3.zero;
    bool hasAlphaMask = false;
    // An exit transition reuses an existing BlockingPanelTransition child; otherwise, including
    // for every entry transition, a new panel is loaded from Resources and parented here.
    if (base.TransitionType == global::ViewTransition.Type.BONUSGAME_OUT)
    {
      Transform alphaMask = base.transform.Find("BlockingPanelTransition");
      if (alphaMask != null)
      {
        alphaMask.localPosition = ALPHA_MASK_POS;
        hasAlphaMask = true;
      }
    }
    if (!hasAlphaMask)
    {
      GameObject alphaMaskGO = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effects/BlockingPanelTransition") as GameObject);
      alphaMaskGO.transform.parent = base.transform;
      alphaMaskGO.transform.localPosition = ALPHA_MASK_POS;
    }
    // These hooks switch on TransitionType, so it has to be set before PrepareToLoad runs to get
    // the intended pose and texts.
    SetCharacterPose();
    ConfigDialogBubbleGameText();
    SetDialogBubbleGameText();
    ConfigDialogBubbleBonusText();
    SetDialogBubbleBonusText();
    ConfigDialogBubbleMessageText();
    SetDialogBubbleMessageText();
    // Runs before the show so a share root inside the bubble scales in together with it.
    UpdateShareStatus();
    yield return StartCoroutine(coShowTransition());
  }

  protected override IEnumerator PrepareToLoad()
  {
    yield return StartCoroutine(Base_BonusGameTransition_PrepareToLoad());
  }

  /// <summary>
  /// Share and CancelShare match the message names given to the buttons in coEndTransition;
  /// whichever is pressed first sets HasPressed and the other then does nothing.
  /// </summary>
  public void Share()
  {
    if (!HasPressed)
    {
      HasPressed = true;
      StartCoroutine(CoShare());
    }
  }

  public void CancelShare()
  {
    if (!HasPressed)
    {
      HasPressed = true;
      StartCoroutine(CoCancelShare());
    }
  }

  /// <summary>
  /// Resumes the game time paused in coEndTransition, waits in 0.2 s steps until readyToExit is
  /// set, then hides, ends and returns to IDLE.
  /// </summary>
  public virtual IEnumerator CoCancelShare()
  {
    TimeManager.GetInstance().PauseGameTime(paused: false);
    while (!readyToExit)
    {
      yield return new WaitForSeconds(0.2f);
    }
    yield return StartCoroutine(coHideTransition());
    OnEnding();
    SetState(global::ViewTransition.State.IDLE);
  }

  /// <summary>
  /// Same steps as CoCancelShare; both are virtual, so an override can give either path its own
  /// behavior.
  /// </summary>
  public virtual IEnumerator CoShare()
  {
    TimeManager.GetInstance().PauseGameTime(paused: false);
    while (!readyToExit)
    {
      yield return new WaitForSeconds(0.2f);
    }
    yield return StartCoroutine(coHideTransition());
    OnEnding();
    SetState(global::ViewTransition.State.IDLE);
  }

  /// <summary>
  /// Waits 0.25 s for either bonus type and not at all for other types. Without a share prompt the
  /// hide runs here; with one, hiding is left to the share coroutines, which readyToExit releases.
  /// </summary>
  protected override IEnumerator PrepareToExit()
  {
    switch (TransitionType)
    {
      case global::ViewTransition.Type.BONUSGAME_IN:
        yield return new WaitForSeconds(0.25f);
        break;
      case global::ViewTransition.Type.BONUSGAME_OUT:
        yield return new WaitForSeconds(0.25f);
        break;
    }
    if (!shouldShowShareButton)
    {
      yield return StartCoroutine(coHideTransition());
    }
    readyToExit = true;
  }

  public override void EndTransition(bool restartingSession)
  {
    // Subtracting a new delegate built from the same method removes the earlier subscription, so
    // later restarts no longer reach OnSessionRestart.
    EventManager.SessionRestart -= new EventManager.SessionRestartHandler(OnSessionRestart);
    base.EndTransition(restartingSession);
  }

  /// <summary>
  /// Waits one frame, enters ENDING and runs PrepareToExit. With a share prompt it pauses game
  /// time, enables GUI input and wires and relabels the buttons, and the state stays ENDING until a
  /// button's coroutine finishes; otherwise it ends and goes to IDLE directly.
  /// </summary>
  public IEnumerator Base_BonusGameTransition_coEndTransition()
  {
    yield return null;
    SetState(global::ViewTransition.State.ENDING);
    yield return StartCoroutine(PrepareToExit());
    if (shouldShowShareButton)
    {
      TimeManager.GetInstance().PauseGameTime(paused: true);
      GuiWidgetManager.GetInstance().EnableInput(enable: true);
      // Re-enables the share button that UpdateShareStatus showed deactivated during the show
      // animation.
      ShareButton.GetComponent<ScalingButton>().ColorButtonDeactivated(deactivate: false);
      ShareButton.GetComponent<ScalingButton>().messageName = "Share";
      CancelButton.GetComponent<ScalingButton>().messageName = "CancelShare";
      Transform btnText = ShareButton.transform.Find("btnText");
      btnText.GetComponent<tk2dTextMesh>().text = "Share";
      btnText.GetComponent<tk2dTextMesh>().Commit();
      Transform fill = ShareButton.transform.Find("Base/Fill");
      // Repaints the button fill as a top-to-bottom gradient from darker to lighter green.
      fill.GetComponent<GradientController>().SetGradient(GradientController.Direction.TopToBottom, new Color(0.05f, 0.33f, 0.02f), new Color(0.1f, 0.73f, 0.02f), true);
    }
    else
    {
      OnEnding();
      SetState(global::ViewTransition.State.IDLE);
    }
  }

  public override IEnumerator coEndTransition()
  {
    yield return StartCoroutine(Base_BonusGameTransition_coEndTransition());
  }

  /// <summary>
  /// Only the exit transition changes the sprite, to "Win"; the entry transition keeps the prefab's
  /// sprite.
  /// </summary>
  protected virtual void SetCharacterPose()
  {
    switch (base.TransitionType)
    {
      case global::ViewTransition.Type.BONUSGAME_IN:
        break;
      case global::ViewTransition.Type.BONUSGAME_OUT:
        tk2dSprite component = character.GetComponent<tk2dSprite>();
        component.SetSprite("Win");
        break;
    }
  }

  /// <summary>
  /// Empty hook that subclasses can use to adjust the game text mesh before SetDialogBubbleGameText
  /// runs.
  /// </summary>
  protected virtual void ConfigDialogBubbleGameText()
  {
  }

  /// <summary>
  /// Entry gets placeholder text for subclasses to replace; exit and any other type get empty text.
  /// </summary>
  protected virtual void SetDialogBubbleGameText()
  {
    string text = string.Empty;
    switch (base.TransitionType)
    {
      case global::ViewTransition.Type.BONUSGAME_IN:
        text = "GAME NAME HERE";
        break;
      case global::ViewTransition.Type.BONUSGAME_OUT:
        text = string.Empty;
        break;
    }
    dialogBubbleGameText.SetText(text);
  }

  /// <summary>
  /// Empty hook that subclasses can use to adjust the bonus text mesh before
  /// SetDialogBubbleBonusText runs.
  /// </summary>
  protected virtual void ConfigDialogBubbleBonusText()
  {
  }

  protected virtual void SetDialogBubbleBonusText()
  {
    string text = string.Empty;
    switch (base.TransitionType)
    {
      case global::ViewTransition.Type.BONUSGAME_IN:
        text = "BONUS";
        break;
      case global::ViewTransition.Type.BONUSGAME_OUT:
        text = "BONUS\nCOMPLETE!";
        // The 170-unit shift is added to the current position, not assigned, so it is relative to
        // wherever the text sits.
        dialogBubbleBonusText.transform.localPosition += new Vector3(0f, 170f);
        break;
    }
    dialogBubbleBonusText.SetText(text);
  }

  /// <summary>
  /// Scale and both colors come from the IN or OUT constants; for any other type the mesh is
  /// committed with its existing values.
  /// </summary>
  protected virtual void ConfigDialogBubbleMessageText()
  {
    switch (base.TransitionType)
    {
      case global::ViewTransition.Type.BONUSGAME_IN:
        dialogBubbleMessageText.scale = DIALOG_BUBBLE_MSG_SCALE_IN;
        dialogBubbleMessageText.color = DIALOG_BUBBLE_MSG_COLOR_TOP_IN;
        dialogBubbleMessageText.color2 = DIALOG_BUBBLE_MSG_COLOR_BOTTOM_IN;
        break;
      case global::ViewTransition.Type.BONUSGAME_OUT:
        dialogBubbleMessageText.scale = DIALOG_BUBBLE_MSG_SCALE_OUT;
        dialogBubbleMessageText.color = DIALOG_BUBBLE_MSG_COLOR_TOP_OUT;
        dialogBubbleMessageText.color2 = DIALOG_BUBBLE_MSG_COLOR_BOTTOM_OUT;
        break;
    }
    dialogBubbleMessageText.Commit();
  }

  /// <summary>
  /// The flag is reset first, so only an exit whose winnings are at least six times the last wager,
  /// with the social account logged in, enables sharing; a wager of 50 needs winnings of 300 or
  /// more.
  /// </summary>
  protected virtual void UpdateShareStatus()
  {
    shouldShowShareButton = false;
    switch (base.TransitionType)
    {
      case global::ViewTransition.Type.BONUSGAME_IN:
        break;
      case global::ViewTransition.Type.BONUSGAME_OUT:
        long lastBonusGameWinnings = GameManagerBase.GetInstance().GetLastBonusGameWinnings();
        if (lastBonusGameWinnings >= GameManagerBase.GetInstance().GetLastWageredAmount() * 6 && DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.IsLoggedIn && DorveRo.Social.Singleton<DorveRo.Social.IFacebookManager, DorveRo.Social.FacebookManager>.Instance.IsLoggedIn)
        {
          shouldShowShareButton = true;
          // The buttons are looked up and shown only when the shareRoot child exists;
          // otherwise the flag is set with no prompt made visible.
          if (transform.Find("DialogBubble/shareRoot") != null)
          {
            ShareButton = transform.Find("DialogBubble/shareRoot/ShareButton").gameObject;
            CancelButton = transform.Find("DialogBubble/shareRoot/CancelButton").gameObject;
            ShareRoot = transform.Find("DialogBubble/shareRoot").gameObject;
            ShareButton.GetComponent<ScalingButton>().ColorButtonDeactivated(deactivate: true);
            ShareRoot.SetActive(value: true);
          }
        }
        break;
    }
  }

  /// <summary>
  /// Exit shows "YOU WON!" above the formatted last bonus winnings; entry and other types leave the
  /// message empty.
  /// </summary>
  protected virtual void SetDialogBubbleMessageText()
  {
    string text = string.Empty;
    switch (base.TransitionType)
    {
      case global::ViewTransition.Type.BONUSGAME_IN:
        break;
      case global::ViewTransition.Type.BONUSGAME_OUT:
        text = "YOU WON!\n" + Util.formatNumber(GameManagerBase.GetInstance().GetLastBonusGameWinnings());
        break;
    }
    dialogBubbleMessageText.SetText(text);
  }

  public void SetGameName(string gameName)
  {
    this.gameName = gameName;
  }
}
