using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the visual handling of the Bingo game when game sessions can end
/// with both wins and losses.
/// </summary>
public class BingoProgressDialog : Dialog
{
    /// <summary>
    /// The gap in the text leaves room for a ball icon placed in the layout. Values below 10 get a
    /// leading space in coShowGetMoreDialog so that one-digit counts stay aligned with two-digit
    /// ones.
    /// </summary>
    private const string formattedGetMoreBallsString = "You need {0} more        to play!";

    /// <summary>
    /// A reference to display of the players bingo card.
    /// </summary>
    public BingoCardView BingoCard;

    /// <summary>
    /// A reference to display of the bingo machine.
    /// </summary>
    public BingoHopperView HopperView;

    /// <summary>
    /// A reference to the message area of the info frame.
    /// </summary>
    public tk2dTextMesh MessageText;

    /// <summary>
    /// A reference to the prize amount display in the info frame.
    /// </summary>
    public tk2dTextMesh PrizeString;

    /// <summary>
    /// A reference to the alpha-able sprite contained in the info frame.
    /// </summary>
    public GameObject TicketPrize;

    /// <summary>
    /// A reference to the ticket sprite contained in the info frame.
    /// </summary>
    public tk2dSprite Ticket;

    /// <summary>
    /// A reference to the help button.
    /// </summary>
    public ScalingButton HelpButton;

    /// <summary>
    /// A reference to the closer help button.
    /// </summary>
    public ScalingButton HelpCloseButton;

    /// <summary>
    /// A reference to the help dialog.
    /// </summary>
    public BingoHelpDialog HelpDialog;

    /// <summary>
    /// A reference to the cheat menu button.
    /// </summary>
    public ScalingButton CheatButton;

    /// <summary>
    /// A reference to the cheat menu.
    /// </summary>
    public BingoCheatView CheatView;

    /// <summary>
    /// A reference to the win dialog elements.
    /// </summary>
    public GameObject EndGame;

    /// <summary>
    /// A reference to the alha-able sprite in the win dialog.
    /// </summary>
    public tk2dSprite EndGameAlpha;

    /// <summary>
    /// A reference to the collection button.
    /// </summary>
    public ScalingButton CollectButton;

    /// <summary>
    /// A reference to the win text.
    /// </summary>
    public GameObject WinnerText;

    /// <summary>
    /// A reference to the loss dialog elements.
    /// </summary>
    public GameObject Loser;

    /// <summary>
    /// A reference to the retry text in the loss dialog.
    /// </summary>
    public tk2dTextMesh LoserRetryText;

    /// <summary>
    /// A reference to the tickets addied text in the loss dialog.
    /// </summary>
    public tk2dTextMesh LoserTicketsAddedText;

    /// <summary>
    /// A reference to the retry button.
    /// </summary>
    public ScalingButton RetryButton;

    /// <summary>
    /// A reference to the needs more balls notification text.
    /// </summary>
    public tk2dTextMesh GetMoreBallsText;

    /// <summary>
    /// A reference to the needs more balls notification dialog.
    /// </summary>
    public GameObject GetMoreBallsDialog;

    /// <summary>
    /// A reference to the timer for the event.
    /// </summary>
    public tk2dTextMesh Timer;

    /// <summary>
    /// A flag for if a bingo has been found or not.
    /// </summary>
    public bool BingoFound = false;

    private BingoController Controller = null;
    private bool showingPlacingSequence = false;
    private bool showingGetMoreDialog = false;
    private bool showingHelpDialog = false;
    private Coroutine showGetMoreInvokeCoroutine = null;
    private bool showHelpDialogUponOpening = false;
    private bool celebrationEnded = false;
    private bool resetReady = false;
    private float informationFrameStartingLocalPos = -420f;
    private float informationFrameWidth = 820f;

    #region initialization
    /// <summary>
    /// Called when the progress dialog is opened in order to perform any
    /// initialization required.
    /// </summary>
    /// <param name="ctrl">the instance of the primary game controller</param>
    /// <param name="showHelp">whether or not to show the help dialog automatically</param>
    public void SetupProgressDialog(BingoController ctrl, bool showHelp = false)
    {
        this.Controller = ctrl;
        this.EndGame.SetActive(false);

        // The background loop runs and the close button is hidden only when balls are available to
        // play at opening.
        if (this.Controller.Hopper.CanReleaseHopper())
        {
            SoundManager.GetInstance().PlaySoundEffect(this.Controller.AssetConfig.SFX_BGLoop, 1.0f, true, 0.0f);
            this.closeButton.SetActive(false);
        }

        this.showHelpDialogUponOpening = showHelp;
        // Retry and Collect share one handler, so either one ends the celebration wait and asks
        // the server for a new game.
        this.RetryButton.ButtonPressedEvent += this.CollectButtonPressed;
        this.CollectButton.ButtonPressedEvent += this.CollectButtonPressed;
        this.RetryButton.gameObject.SetActive(false);
        this.CollectButton.gameObject.SetActive(false);
        this.HopperView.PlayButton.ButtonPressedEvent += this.PlayButtonPressed;
        this.CheatButton.gameObject.SetActive(false);
        // Must run after Controller is assigned, because it builds the card and hopper views from
        // it.
        this.ResetDialogState();
        this.SetupGetMoreInvoke();
    }

    /// <summary>
    /// The base handling for immediately after the progress dialog has animated
    /// in we use it to finish setup the help dialog and possibly show it,
    /// if that feature was requested in the overall setup of the progress
    /// dialog.
    /// </summary>
    public override void OnAnimateInComplete()
    {
        base.OnAnimateInComplete();
        ReadyHelpDialog();
        if (showHelpDialogUponOpening)
        {
            StartCoroutine(ShowHelpDialog());
        }
    }

    /// <summary>
    /// Event triggered by begin closed.
    /// </summary>
    /// <param name="forceIfInputDisabled">
    /// If set to <c>true</c> force if input disabled.
    /// </param>
    public override void OnClose(bool forceIfInputDisabled = false)
    {
        base.OnClose(forceIfInputDisabled);
        // Stops the background loop started in SetupProgressDialog or left running after a win or
        // loss.
        SoundManager.GetInstance().StopSoundEffect(this.Controller.AssetConfig.SFX_BGLoop);
    }

    /// <summary>
    /// Resets the visual representation of the state of the bingo gmae.
    /// </summary>
    private void ResetDialogState()
    {
        this.BingoCard.SetupBingoCardView(this.Controller, this);
        this.HopperView.SetupBingoHopperView(this.Controller.Hopper, this);
        this.UpdatePrizeText();
        this.CancelGetMoreInvoke();
        this.celebrationEnded = false;
    }

    /// <summary>
    /// Called when cheat menu is closed to re-sync the progress dialog
    /// to the cheat settings.
    /// </summary>
    /// <param name="btn">the active cheat menu button</param>
    private void CheatMenuClosed(BaseButton btn)
    {
        this.CancelGetMoreInvoke();
        DialogManager.GetInstance().DismissAllDialogs();
    }

    /// <summary>
    /// Updates the clock of the timer.
    /// </summary>
    protected override void Update()
    {
        // Runs every frame; once the event is over it also cancels any pending "get more balls"
        // prompt each frame, which stops the prompt from reappearing.
        if (this.Controller.IsBingoEventOver())
        {
            tk2dTextMeshUtils.SetText(this.Timer, "EVENT HAS ENDED!");
            this.CancelGetMoreInvoke();
        }
        else
        {
            tk2dTextMeshUtils.SetText(this.Timer, "EVENT ENDS IN " + this.Controller.CurrentEventTimeLeftString());
        }
    }
    #endregion

    #region show win dialog
    /// <summary>
    /// A coroutine for fading in the message area.
    /// </summary>
    private IEnumerator fadeInMessageArea(float time)
    {
        this.PrizeString.gameObject.SetActive(true);
        this.Ticket.gameObject.SetActive(true);
        this.MessageText.gameObject.SetActive(true);

        tk2dSpriteUtils.AlphaTo(this.MessageText, 0);
        tk2dSpriteUtils.AlphaTo(this.PrizeString, 0);
        tk2dSpriteUtils.AlphaTo(this.Ticket, 0);

        StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.MessageText, 1, time, 0));
        StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.PrizeString, 1, time, 0));
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.Ticket, 1, time, 0));
    }

    /// <summary>
    /// Updates the prize authored prize amount displayed and re-arranges the
    /// positions of the prize values to coordinate with all of the changing
    /// lengths involved.
    /// </summary>
    private void UpdatePrizeText()
    {
        string val = this.Controller.GetCurrentPrizeValue().ToString();
        tk2dTextMeshUtils.SetText(this.PrizeString, val);

        float prizeWidth = this.PrizeString.GetEstimatedMeshBoundsForString(val).size.x;
        float messageWidth = this.MessageText.GetEstimatedMeshBoundsForString(this.MessageText.text).size.x;
        // Half the ticket width, so adding it to a left edge lands on the ticket's centre.
        float ticketWidth = this.Ticket.GetBounds().size.x / 2;
        // Prize text, a 15-unit gap and the full ticket sprite width; for example a prize 60 wide
        // with a ticket 40 wide gives 60 + 15 + 40 = 115.
        float totalPrizeCoinWidth = prizeWidth + 15 + ticketWidth * 2;

        this.PrizeString.transform.localPosition = new Vector3(-totalPrizeCoinWidth + prizeWidth, 0, 0);
        this.Ticket.transform.localPosition = new Vector3(-totalPrizeCoinWidth + prizeWidth + 5 + ticketWidth, 0, 0);

        // Centres message, prize and ticket inside the 820-wide frame; with message 400, prize 60
        // and ticket 40 the offset is (820 - 505) / 2 = 157.5.
        float msgAdjustedPos = (this.informationFrameWidth - (prizeWidth + messageWidth + 5 + ticketWidth * 2)) / 2;
        float msgTransformPos = this.informationFrameStartingLocalPos + msgAdjustedPos;
        // Clamp so a long message cannot push the text further left than -432.
        if (msgTransformPos < -432)
        {
            msgTransformPos = -432;
        }
        this.MessageText.transform.localPosition = new Vector3(msgTransformPos, 0, 0);

        // Positions the prize group to the right of the message using the same centring offset as
        // the message.
        this.TicketPrize.transform.localPosition = new Vector3(msgAdjustedPos + this.informationFrameStartingLocalPos + messageWidth + 15 + totalPrizeCoinWidth, 0, 0);
    }
    #endregion

    #region bingo hopper/play sequence handling
    /// <summary>
    /// Handler to see if it is OK for us to invoke the auto-play sequence.
    /// </summary>
    private void InvokeAutoPlay()
    {
        // Prevents a second placing sequence while one is already in progress.
        if (this.showingPlacingSequence)
        {
            return;
        }

        StartCoroutine(ShowPlacingSequence());
    }

    private void PlayButtonPressed(BaseButton button)
    {
        // Ignores presses while a play sequence, the more-balls prompt or the help dialog is
        // running.
        if (this.showingPlacingSequence || this.showingGetMoreDialog || this.showingHelpDialog)
        {
            return;
        }

        SoundManager.GetInstance().PlaySoundEffect(this.Controller.AssetConfig.SFX_PlayButtonPushed, 1.0f, false, 0.0f);
        if (this.Controller.Hopper.CanReleaseHopper())
        {
            StartCoroutine(ShowPlacingSequence());
        }
        else
        {
            // Cancels the scheduled prompt so that it is not shown twice alongside this immediate
            // one.
            this.CancelGetMoreInvoke();
            this.ShowGetMoreDialog();
        }
    }

    /// <summary>
    /// The bingo seuqence has begun, time to quiet down inter-system bickering
    /// and start the bingo sequence.
    /// Run a coroutine in charge of all of the goings-on of the bingo play sequence
    /// </summary>
    private IEnumerator ShowPlacingSequence()
    {
        this.showingPlacingSequence = true;

        DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_Play));

        this.closeButton.SetActive(false);
        // showingPlacingSequence stays true until the win or lose coroutine finishes and clears
        // it.
        yield return this.HopperView.RunPlaySequence(this.Controller, this.BingoCard, this.FinishPlaySequence);
    }

    /// <summary>
    /// A cool down for the hopper and then either win or lose the round.
    /// </summary>
    private void FinishPlaySequence(List<List<BingoBoardPosition>> bingos)
    {
        // Both outcomes wait on celebrationEnded, which only CollectButtonPressed sets, so it is
        // cleared here before either sequence starts.
        this.celebrationEnded = false;

        // A win needs at least BingoObjective completed lines. When there are several, one of them
        // is picked at random to highlight.
        if (bingos.Count >= this.Controller.Config.BingoObjective)
        {
            this.BingoFound = true;
            int winningBingoIndex = UnityEngine.Random.Range(0, bingos.Count);
            StartCoroutine(this.coRunWinSequence(bingos[winningBingoIndex]));
        }
        else
        {
            StartCoroutine(this.coRunLoseSequence());
        }
    }

    /// <summary>
    /// This is a combination of the old prize sequence and win dialog.
    /// </summary>
    private IEnumerator coRunWinSequence(List<BingoBoardPosition> bingo)
    {
        // Fade in the notification dialog (overtop the BG and preserving the GUI)
        yield return TimeManager.GetInstance().WaitForSecondsRealTime(0.75f);
        this.EndGame.SetActive(true);

        tk2dSpriteUtils.AlphaTo(this.EndGameAlpha, 0);

        yield return
            StartCoroutine(
              tk2dSpriteUtils.AlphaTweenToTimeIndependent(
              this.EndGameAlpha,
              1,
              this.Controller.AssetConfig.WinLossUIAnimationSpeed,
              0)
            );

        this.MessageText.gameObject.SetActive(false);
        BingoWinEffectsViewController winEffect = UnityEngine.Object.Instantiate(this.Controller.AssetConfig.BingoWinEffects) as BingoWinEffectsViewController;
        winEffect.transform.SetParent(this.WinnerText.transform.parent);
        winEffect.transform.localPosition = Vector3.zero;
        winEffect.transform.localScale = Vector3.one;
        // Fireworks are shown only for prizes of 50 or more.
        winEffect.EnableFireWorks(this.Controller.GetCurrentPrizeValue() >= 50);
        SoundManager.GetInstance().StopSoundEffect(this.Controller.AssetConfig.SFX_BGLoop);
        SoundManager.GetInstance().PlaySoundEffect(this.Controller.AssetConfig.SFX_BingoWin, 1.0f, false, 0.0f);

        // Make the bingo space(s) flash a bit to make the winning space stand out
        foreach (BingoBoardPosition pos in bingo)
        {
            // SpaceLayout is indexed column-major with five rows per column, so column 2, row 3
            // maps to index 13; this must match the layout BingoCardView builds.
            BingoCardView.BingoBoardSpace sp = this.BingoCard.SpaceLayout[pos.Column * 5 + pos.Row];
            sp.ApplyBingo();
            // A z of -145 puts the winning spaces in front of the celebration overlay;
            // postTicketHandling resets them to -1 afterwards.
            sp.Number.transform.parent.transform.localPosition =
            new Vector3(sp.Number.transform.parent.transform.localPosition.x,
                        sp.Number.transform.parent.transform.localPosition.y,
                        -145.0f); // Move the winning space up on the Z axis to get it on top of the celebration screen
        }

        for (int i = 0; i < 2; i++)
        {
            this.WinnerText.transform.localScale = Vector3.zero;
            this.WinnerText.gameObject.SetActive(true);
            GoTween WinnerScaleUp = this.WinnerText.transform.scaleTo(this.Controller.AssetConfig.WinLossUIAnimationSpeed, Vector3.one);
            WinnerScaleUp.easeType = GoEaseType.BackOut;
            EffectsManager.GetInstance().ForceTweenPlay(WinnerScaleUp);
            yield return StartCoroutine(WinnerScaleUp.waitForCompletion());

            yield return TimeManager.GetInstance().WaitForSecondsRealTime(this.Controller.AssetConfig.HoldWinLossMessageTime * 0.75f);
            GoTween WinnerScaleDown = this.WinnerText.transform.scaleTo(this.Controller.AssetConfig.WinLossUIAnimationSpeed, Vector3.zero);
            WinnerScaleDown.easeType = GoEaseType.BackIn;
            EffectsManager.GetInstance().ForceTweenPlay(WinnerScaleDown);
            yield return StartCoroutine(WinnerScaleDown.waitForCompletion());
        }

        this.CollectButton.gameObject.SetActive(true);

        // Saves the position so postTicketHandling can put the prize back after the ticket
        // fly-out.
        Vector3 TicketPrizeOriginalPos = this.TicketPrize.transform.localPosition;
        this.TicketPrize.transform.localPosition = new Vector3(this.TicketPrize.transform.localPosition.x, this.TicketPrize.transform.localPosition.y, -145);
        GoTween scalePrizeUp = this.TicketPrize.transform.scaleTo(this.Controller.AssetConfig.WinLossUIAnimationSpeed, Vector3.one * 2.5f);
        GoTween movePrize = this.TicketPrize.transform.localPositionTo(this.Controller.AssetConfig.WinLossUIAnimationSpeed, new Vector3(130 + this.PrizeString.GetEstimatedMeshBoundsForString(this.PrizeString.text).size.x * 1.25f, 0, -145));
        EffectsManager.GetInstance().ForceTweenPlay(movePrize);
        EffectsManager.GetInstance().ForceTweenPlay(scalePrizeUp);
        yield return StartCoroutine(scalePrizeUp.waitForCompletion());

        // Waits until Collect is pressed.
        while (!this.celebrationEnded)
        {
            yield return null;
        }

        this.CollectButton.gameObject.SetActive(false);
        GameObject destination = GameObjectUtils.GetChildGameObjectByName(this.TicketPrize, "TicketSymbol");
        Vector3 destinationPosition = destination.transform.position;
        destinationPosition = new Vector3(destinationPosition.x, destinationPosition.y, -550);

        System.Action postTicketHandling = delegate ()
        {
            this.WinnerText.gameObject.SetActive(false);
            this.TicketPrize.SetActive(false);
            this.TicketPrize.transform.localScale = Vector3.one;
            this.TicketPrize.transform.localPosition = TicketPrizeOriginalPos;

            foreach (BingoBoardPosition pos in bingo)
            {
                // Uses the same column-major index as when the spaces were raised, so the same
                // spaces are moved back down.
                BingoCardView.BingoBoardSpace sp = this.BingoCard.SpaceLayout[pos.Column * 5 + pos.Row];
                sp.Number.transform.parent.transform.localPosition =
                new Vector3(sp.Number.transform.parent.transform.localPosition.x,
                            sp.Number.transform.parent.transform.localPosition.y,
                            -1); // Move the winning space back down on the Z axis
            }

            // This destroys the effect's GameObject placed under the WinnerText parent.
            UnityEngine.Object.DestroyImmediate(winEffect.gameObject);
            this.HopperView.DestroyBallsInMotion();
            this.HopperView.StopAllCoroutines();
            StartCoroutine(this.coPostDooberReset());
        };

        // The claim is registered with the meter before the chips fly to it. postTicketHandling
        // runs after the chips have been created, as a callback.
        EffectsManager.GetInstance().CreateTokenChipsWithClaim(destinationPosition,
                                                               TokenMeter.instance.AddClaim(this.Controller.GetCurrentPrizeValue()),
          this.Controller.GetCurrentPrizeValue(), 16, postTicketHandling);
    }

    /// <summary>
    /// Coroutine to handle post roll of the bingo death doobers into the credit meter
    /// </summary>
    private IEnumerator coPostDooberReset()
    {
        yield return StartCoroutine(
            tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.EndGameAlpha,
              0,
              this.Controller.AssetConfig.WinLossUIAnimationSpeed,
              0)
        );

        this.EndGame.SetActive(false);
        SoundManager.GetInstance().PlaySoundEffect(this.Controller.AssetConfig.SFX_BoardClear, 1.0f, false, 0.0f);
        yield return this.BingoCard.ClearBingoBoard();

        // resetReady is set by the GameReset handler that CollectButtonPressed registers. The
        // board is not rebuilt until the server has reset the game.
        while (!this.resetReady)
        { // Secondary trigger, to let outside services report in if we have a bonus to tally, before resetting the board
            yield return null;
        }

        this.ResetDialogState();
        yield return this.BingoCard.FadeInNewBingoBoard();
        this.TicketPrize.SetActive(true);
        this.closeButton.SetActive(true);
        this.Controller.Accumulator.ResetAccumulatorState();
        // Clearing this flag re-enables the Play and Help buttons.
        this.showingPlacingSequence = false;
        yield return StartCoroutine(this.fadeInMessageArea(this.Controller.AssetConfig.WinLossUIAnimationSpeed));
    }
    #endregion

    #region show lose sequence
    /// <summary>
    /// A coroutine for running the lose sequence.
    /// </summary>
    private IEnumerator coRunLoseSequence()
    {
        // When players cannot lose, the whole sequence is skipped and only the close button,
        // accumulator and play flag are reset.
        if (this.Controller.Config.PlayersCanLose)
        {
            // Fade in the notification dialog (overtop the BG and preserving the GUI)
            yield return TimeManager.GetInstance().WaitForSecondsRealTime(0.75f);

            this.EndGame.SetActive(true);

            tk2dSpriteUtils.AlphaTo(this.EndGameAlpha, 0);

            yield return
              StartCoroutine(
                tk2dSpriteUtils.AlphaTweenToTimeIndependent(
                this.EndGameAlpha,
                1,
                this.Controller.AssetConfig.WinLossUIAnimationSpeed,
                0)
              );


            SoundManager.GetInstance().StopSoundEffect(this.Controller.AssetConfig.SFX_BGLoop);
            SoundManager.GetInstance().PlaySoundEffect(this.Controller.AssetConfig.SFX_BingoLose, 1.0f, false, 0.0f);

            this.Loser.SetActive(true);
            // This captures a world position and restores it with positionTo, unlike the local
            // position used in the win sequence.
            Vector3 TicketPrizeOriginalPos = this.TicketPrize.transform.position;
            this.TicketPrize.transform.localPosition = new Vector3(380, 0, -148);
            this.TicketPrize.SetActive(false);
            this.TicketPrize.transform.localScale = Vector3.one * 1.5f;
            tk2dSpriteUtils.AlphaTo(this.LoserRetryText, 0);
            tk2dSpriteUtils.AlphaTo(this.LoserTicketsAddedText, 0);
            this.LoserRetryText.gameObject.SetActive(true);

            yield return
              StartCoroutine(
                tk2dSpriteUtils.AlphaTweenToTimeIndependent(
                this.LoserRetryText,
                1,
                this.Controller.AssetConfig.WinLossUIAnimationSpeed,
                0)
              );

            yield return TimeManager.GetInstance().WaitForSecondsRealTime(this.Controller.AssetConfig.HoldWinLossMessageTime);

            yield return
              StartCoroutine(
                tk2dSpriteUtils.AlphaTweenToTimeIndependent(
                this.LoserRetryText,
                0,
                this.Controller.AssetConfig.WinLossUIAnimationSpeed,
                0)
              );

            this.LoserRetryText.gameObject.SetActive(false);
            this.RetryButton.gameObject.SetActive(true);
            this.LoserTicketsAddedText.gameObject.SetActive(true);

            StartCoroutine(
              tk2dSpriteUtils.AlphaTweenToTimeIndependent(
                this.LoserTicketsAddedText,
                1,
                this.Controller.AssetConfig.WinLossUIAnimationSpeed,
                0)
              );

            this.TicketPrize.SetActive(true);
            this.PrizeString.gameObject.SetActive(true);
            this.MessageText.gameObject.SetActive(false);
            this.Ticket.gameObject.SetActive(true);

            tk2dSpriteUtils.AlphaTo(this.PrizeString, 0);
            tk2dSpriteUtils.AlphaTo(this.Ticket, 0);

            StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.PrizeString, 1, this.Controller.AssetConfig.WinLossUIAnimationSpeed, 0));
            yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.Ticket, 1, this.Controller.AssetConfig.WinLossUIAnimationSpeed, 0));

            // Retry sets celebrationEnded through CollectButtonPressed, which also starts the
            // server reset.
            while (!this.celebrationEnded)
            {
                yield return null; // Wait until the player has asked us to commistionerize the doobers
            }

            this.Loser.SetActive(false);
            this.RetryButton.gameObject.SetActive(false);

            StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.LoserTicketsAddedText, 1, .30f, 0));
            StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.EndGameAlpha, 0, .30f, 0));

            SoundManager.GetInstance().PlaySoundEffect(this.Controller.AssetConfig.SFX_BoardClear, 1.0f, false, 0.0f);

            yield return this.BingoCard.ClearBingoBoard();

            while (!this.resetReady)
            { // Secondary trigger, to let outside services report in if we have a bonus to tally, before resetting the board
                yield return null;
            }

            this.EndGame.SetActive(false);
            this.MessageText.gameObject.SetActive(true);
            tk2dSpriteUtils.AlphaTo(this.MessageText, 0);
            StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(this.MessageText, 1, .30f, 0));

            GoTween scalePrizeDown = this.TicketPrize.transform.scaleTo(.3f, Vector3.one);
            scalePrizeDown.easeType = GoEaseType.ExpoIn;
            GoTween movePrizeBack = this.TicketPrize.transform.positionTo(.3f, TicketPrizeOriginalPos);
            EffectsManager.GetInstance().ForceTweenPlay(movePrizeBack);
            EffectsManager.GetInstance().ForceTweenPlay(scalePrizeDown);
            // The tween is not awaited; the board reset below runs while the prize moves back.
            StartCoroutine(movePrizeBack.waitForCompletion());

            this.ResetDialogState();
            yield return this.BingoCard.FadeInNewBingoBoard();
        }

        this.closeButton.SetActive(true);
        this.Controller.Accumulator.ResetAccumulatorState();
        // Without this, Play and Help would stay blocked after a loss.
        this.showingPlacingSequence = false;
    }
    #endregion

    #region callbacks
    /// <summary>
    /// Trigger the Bingo sequence by coordinating with the outside services.
    /// </summary>
    /// <param name="btn">the collect button</param>
    private void CollectButtonPressed(BaseButton btn)
    {
        // The handler removes itself, so it fires only once per press. resetReady is cleared
        // here so each round waits for its own server reset.
        this.celebrationEnded = true;
        this.resetReady = false;

        BingoController.GameResetHandler handler = null;
        handler = delegate ()
        {
            this.Controller.GameReset -= handler;
            this.resetReady = true;
        };
        this.Controller.GameReset += handler;
        this.Controller.Server.Play();
    }
    #endregion

    #region get more balls message handling
    /// <summary>
    /// During the win state of the bingo machine, setup the needs more balls
    /// prompt.
    /// </summary>
    private void SetupGetMoreInvoke()
    {
        // The prompt is scheduled only when no balls can be released and the event is still
        // running.
        if (!this.Controller.Hopper.CanReleaseHopper() && !this.Controller.IsBingoEventOver())
        {
            // The prompt appears after 1 second normally, or after 3 seconds if the celebration
            // has just ended.
            float delay = 1;
            if (this.celebrationEnded)
            {
                delay = 3;
            }

            // This is an invoke by method name, so renaming ShowGetMoreDialog would break it
            // silently.
            this.showGetMoreInvokeCoroutine = TimeManager.GetInstance().InvokeRealtime(this.gameObject, "ShowGetMoreDialog", delay);
        }
    }

    /// <summary>
    /// Stop the invocation of the "get more balls" prompt if the use is done
    /// playing.
    /// </summary>
    private void CancelGetMoreInvoke()
    {
        if (this.showGetMoreInvokeCoroutine != null)
        {
            StopCoroutine(this.showGetMoreInvokeCoroutine);
            this.showGetMoreInvokeCoroutine = null;
        }
    }

    /// <summary>
    /// Calls the coroutine version of the "get more" dialog show function.
    /// </summary>
    /// <returns>
    /// the coroutine handle
    /// </returns>
    private Coroutine ShowGetMoreDialog()
    {
        return StartCoroutine(this.coShowGetMoreDialog());
    }

    /// <summary>
    /// Prompt the player to collect more balls to progress in the bingo game.
    /// </summary>
    private IEnumerator coShowGetMoreDialog()
    {
        // Cancels first so a pending timed call cannot start a second copy of this prompt.
        this.CancelGetMoreInvoke();
        this.showingGetMoreDialog = true;
        if (this.Controller.Hopper.GetNumberOfBallDropsNeededToPlay() < 10)
        {
            // A single-digit count is padded with one leading space to keep the gap in line with
            // the icon.
            tk2dTextMeshUtils.SetText(this.GetMoreBallsText, BingoProgressDialog.formattedGetMoreBallsString.Insert(0, " ").Replace("{0}", this.Controller.Hopper.GetNumberOfBallDropsNeededToPlay().ToString()));
        }
        else
        {
            tk2dTextMeshUtils.SetText(this.GetMoreBallsText, string.Format(BingoProgressDialog.formattedGetMoreBallsString, this.Controller.Hopper.GetNumberOfBallDropsNeededToPlay().ToString()));
        }

        SoundManager.GetInstance().PlaySoundEffect(this.Controller.AssetConfig.SFX_GetMoreBallsDialogAppear, 1.0f, false, 0.0f);
        yield return StartCoroutine(this.Sub_Dialog_AnimateIn(this.GetMoreBallsDialog, false, false));

        yield return TimeManager.GetInstance().WaitForSecondsRealTime(this.Controller.AssetConfig.TimeToHoldNeedMoreMsg);

        SoundManager.GetInstance().PlaySoundEffect(
            this.Controller.AssetConfig.SFX_GetMoreBallsDialogDisappear, 1.0f, false, 0.0f);

        yield return
          StartCoroutine(
            this.Sub_Dialog_AnimateOut(this.GetMoreBallsDialog, false, false)
          );

        this.showingGetMoreDialog = false;
        this.CancelGetMoreInvoke();
        // The prompt is rescheduled after TimeBetweenNeedMoreMsg, so it repeats until cancelled.
        // While help is open, ShowHelpDialog reschedules it instead when help closes.
        if (!this.showingHelpDialog)
        {
            this.showGetMoreInvokeCoroutine
            = TimeManager.GetInstance().InvokeRealtime(
                this.gameObject,
                "ShowGetMoreDialog",
                this.Controller.AssetConfig.TimeBetweenNeedMoreMsg);
        }
    }
    #endregion

    #region help dialog handling
    /// <summary>
    /// Instantiate the help dialog from the prefab in the asset config.
    /// </summary>
    private void ReadyHelpDialog()
    {
        // This is instantiated each time the dialog animates in. HelpButtonPressed is subscribed
        // here as well, so it is tied to that call.
        this.HelpDialog = UnityEngine.Object.Instantiate(
            this.Controller.AssetConfig.BingoHelpDialog
          ).GetComponent<BingoHelpDialog>();
        this.HelpDialog.transform.SetParent(this.transform);

        // cache the new dialog's subcomponents
        this.HelpCloseButton = GameObjectUtils.GetChildGameObjectByName(HelpDialog.gameObject, "Body/closeButton").GetComponent<ScalingButton>();

        // A z of -150 keeps the help dialog in front of the board and the celebration layers.
        this.HelpDialog.transform.localPosition = new Vector3(0, 0, -150);
        this.HelpDialog.gameObject.SetActive(false);

        this.HelpButton.ButtonPressedEvent += this.HelpButtonPressed;
    }

    /// <summary>
    /// Handle the press of the help button, depending on the state we may
    /// not divert to the help dialog and we will simply bail.
    /// </summary>
    /// <param name="button">the help gutton</param>
    private void HelpButtonPressed(BaseButton button)
    {
        if (this.showingHelpDialog
            || this.showingPlacingSequence)
        {
            return;
        }

        DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
          ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_TutorialView),
          new Dictionary<string, string>()
          {
                { "st2", this.Controller.currentActiveGame }
          }
        );

        StartCoroutine(ShowHelpDialog());
    }

    /// <summary>
    /// Set up and show the help dialog
    /// </summary>
    private IEnumerator ShowHelpDialog()
    {
        // The content is prepared before the prompt is cancelled and the dialog opens.
        yield return StartCoroutine(this.HelpDialog.coSetupBingoHelpDialog(this.Controller));

        this.CancelGetMoreInvoke();
        this.showingHelpDialog = true;
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_window_open, .5f, 0.0f, false, true);
        yield return
          StartCoroutine(
            this.Sub_Dialog_AnimateIn(this.HelpDialog.gameObject)
          );

        this.HelpDialog.OpenHelpDialog();

        // Hook the help dialog button, since its actual behavior
        // is to open the regular dialog.
        bool closeHelpDialogPressed = false;
        BaseButton.ButtonHandlerDelegate buttonHandler =
          delegate (BaseButton button)
          {
              closeHelpDialogPressed = true;

              DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                    ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_TutorialClose),
                    new Dictionary<string, string>()
                    {
                    { "st2", this.Controller.currentActiveGame }
                    }
                );
          };
        this.HelpCloseButton.ButtonPressedEvent += buttonHandler;

        while (!closeHelpDialogPressed)
        {
            yield return null;
        }

        this.HelpCloseButton.ButtonPressedEvent -= buttonHandler;

        this.HelpDialog.CloseHelpDialog();
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_coin_rollover, .5f, 0.0f, false, true);
        // The close button is restored only when balls can be released; otherwise it stays hidden.
        yield return
          StartCoroutine(
            this.Sub_Dialog_AnimateOut(this.HelpDialog.gameObject, !this.Controller.Hopper.CanReleaseHopper())
          );

        this.HelpDialog.ResetSliderDialogToFirstPage();
        this.showingHelpDialog = false;
        this.CancelGetMoreInvoke();
        // Restarts the "get more balls" cycle that was paused while help was open.
        this.SetupGetMoreInvoke();
    }
    #endregion

    #region dialog animation
    private IEnumerator Sub_Dialog_AnimateIn(GameObject mainObject, bool hideCloseButton = true, bool useAlphaMask = true)
    {
        if (hideCloseButton)
        {
            this.closeButton.SetActive(false);
        }

        mainObject.SetActive(true);

        if (useAlphaMask)
        {
            // The mask is optional; dialogs without an "NP-alphaMask" child only scale.
            tk2dBaseSprite alphaMask = GameObjectUtils.GetChildComponent<tk2dBaseSprite>(mainObject, "NP-alphaMask");
            if (alphaMask != null)
            {
                alphaMask.gameObject.SetActive(true);
                tk2dSpriteUtils.AlphaTo(alphaMask, 0f);
                StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(alphaMask, 1f, ConfigManager.Config.DIALOG_SCALE_INTERVAL, 0f));
            }
        }

        GameObject BodyTransform = GameObjectUtils.GetChild(mainObject, "Body");

        // It's sometimes possible to get no body if we're checked out.
        if (BodyTransform != null)
        {
            BodyTransform.transform.localScale = Vector3.zero;
            GoTween tween = BodyTransform.transform.scaleTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, Vector3.one);
            tween.easeType = GoEaseType.BackOut;
            EffectsManager.GetInstance().ForceTweenPlay(tween);

            yield return StartCoroutine(tween.waitForCompletion());
        }
    }

    private IEnumerator Sub_Dialog_AnimateOut(GameObject mainObject, bool showCloseButton = true, bool useAlphaMask = true)
    {
        if (useAlphaMask)
        {
            tk2dBaseSprite Alpha = GameObjectUtils.GetChildComponent<tk2dBaseSprite>(mainObject, "NP-alphaMask");
            if (Alpha != null)
            {
                StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(Alpha, 0f, ConfigManager.Config.DIALOG_SCALE_INTERVAL, 0f));
            }
        }

        GameObject BodyTransform = GameObjectUtils.GetChild(mainObject, "Body");

        // It's sometimes possible to get no body if we're checked out.
        if (BodyTransform != null)
        {
            GoTween tween = BodyTransform.transform.scaleTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, Vector3.zero);
            tween.easeType = GoEaseType.BackIn;
            EffectsManager.GetInstance().ForceTweenPlay(tween);
            yield return StartCoroutine(tween.waitForCompletion());
        }

        if (showCloseButton)
        {
            this.closeButton.SetActive(true);
        }

        // The object is deactivated after the scale-out, so the tween finishes visibly first.
        mainObject.SetActive(false);
    }
    #endregion
}
