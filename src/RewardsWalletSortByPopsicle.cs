/*
 * Drives a pop-up sort panel for the rewards wallet: a grip button toggles it between an open and
 * a closed height, and four filter buttons (pending, redeemed, expired, refunded) receive click
 * handlers from the owner. Awake finds every child by name under the slider's anchor/ui node and
 * highlights the pending button. Handlers or message text set before those lookups are kept and
 * applied in Start. OnOpen and OnClose are coroutines that tween the panel's local y and spin the
 * slide symbol, and DelayedClose makes the next close wait briefly first.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A generic, slide out wallet window for "pops open" 
/// </summary>
public class RewardsWalletSortByPopsicle : PopSlideItem
{
  /// <summary>
  /// Target local y for the open and closed tweens; x and z are kept from the current position.
  /// </summary>
  private const float OPEN_Y_POS = 425f;
  private const float CLOSED_Y_POS = 130f; 
    /// <summary>
    /// Set by DelayedClose and cleared after OnClose has waited once.
    /// </summary>
    private bool delayClose = false;
    private const float CLOSE_DELAY_TIME = 0.75f;

    // Visible and hidden positions for New Promo Popsicle small
    public static Vector3 POPSICLE_HIDDEN_POS = new Vector3(0, -130, -300);
    public static Vector3 POPSICLE_VISIBLE_POS = new Vector3(0, 130, -300);

    private ScalingButton sliderGripButton = null;

    private ScalingButton pendingButton = null;
    /// <summary>
    /// Handler and tag pairs held while the matching button is not yet found; only the latest call
    /// before Start is kept.
    /// </summary>
    private BaseButton.ButtonDelegateTagPair storedPendingButtonDelegate = null;
    private ScalingButton redeemedButton = null;
    private BaseButton.ButtonDelegateTagPair storedRedeemedButtonDelegate = null;
    private ScalingButton expiredButton = null;
    private BaseButton.ButtonDelegateTagPair storedExpiredButtonDelegate = null;
    private ScalingButton refundedButton = null;
    private BaseButton.ButtonDelegateTagPair storedRefundedButtonDelegate = null;
    private tk2dTextMesh sortMessageText = null;
    private string storedSortMessageText = null;
    /// <summary>
    /// Gradient pairs read from config when the component is created: index 0 is the top colour and
    /// index 1 the bottom.
    /// </summary>
    private Color[] activeColors = new Color[] { ConfigManager.Config.COLOR_BUTTON_ACTIVE_GRADIENT_TOP, ConfigManager.Config.COLOR_BUTTON_ACTIVE_GRADIENT_BOTTOM };
    private Color[] inactiveColors = new Color[] { ConfigManager.Config.COLOR_BUTTON_INACTIVE_GRADIENT_TOP, ConfigManager.Config.COLOR_BUTTON_INACTIVE_GRADIENT_BOTTOM };

    private Transform slideDirectionSymbolTransform = null;

    protected override void Awake()
    {
        base.Awake();
        // The lookups depend on the exact child names under slider, anchor and ui as written, so
        // the prefab hierarchy must keep them.
        GameObject ui = GameObjectUtils.GetChildGameObjectByName(GameObjectUtils.GetChildGameObjectByName(slider.gameObject, "anchor"), "ui");
        sliderGripButton = (GameObjectUtils.GetChildGameObjectByName(ui, "Grip")).GetComponent<ScalingButton>();
        sliderGripButton.ButtonPressedEvent += OnPopPopsicle;
        sortMessageText = GameObjectUtils.GetChildGameObjectByName(GameObjectUtils.GetChildGameObjectByName(ui, "MessageBar"), "Text").GetComponent<tk2dTextMesh>();
        slideDirectionSymbolTransform = GameObjectUtils.GetChildGameObjectByName(GameObjectUtils.GetChildGameObjectByName(ui, "SlideIndicator"), "SlideSymbol").transform;
        pendingButton = GameObjectUtils.GetChildGameObjectByName(ui, "NP-PendingButton").GetComponent<ScalingButton>();
        redeemedButton = GameObjectUtils.GetChildGameObjectByName(ui, "NP-RedeemedButton").GetComponent<ScalingButton>();
        expiredButton = GameObjectUtils.GetChildGameObjectByName(ui, "NP-ExpiredButton").GetComponent<ScalingButton>();
        refundedButton = GameObjectUtils.GetChildGameObjectByName(ui, "NP-RefundedButton").GetComponent<ScalingButton>();
        // Starts with the pending filter shown as active.
        ButtonSelected(pendingButton);
        delayClose = false;

        // Each drag start pushes a raycast limit of 100 and each drag end pops one, so these two
        // events must stay paired.
        this.slider.startDragEvent += PopsicleOnSliderStartDrag;
        this.slider.endDragEvent += PopsicleOnSliderEndDrag;
    }

    /// <summary>
    /// Only arms the delay; the wait itself happens in OnClose.
    /// </summary>
    public void DelayedClose()
    {
        delayClose = true;
        base.Reset();
    }

    /// <summary>
    /// Paints all four filter buttons inactive, then the chosen one active. The chosen button is
    /// painted last, so it ends up active even though it is one of the four. If it has no
    /// GradientController underneath, nothing is recoloured.
    /// </summary>
    public void ButtonSelected(BaseButton selected)
    {
        if (ButtonHasGradient(selected))
        {
            SetButtonGradient(expiredButton, inactiveColors[0], inactiveColors[1]);
            SetButtonGradient(redeemedButton, inactiveColors[0], inactiveColors[1]);
            SetButtonGradient(refundedButton, inactiveColors[0], inactiveColors[1]);
            SetButtonGradient(pendingButton, inactiveColors[0], inactiveColors[1]);
            SetButtonGradient(selected, activeColors[0], activeColors[1]);
        }
    }

    private bool ButtonHasGradient(BaseButton button)
    {
        return button.GetComponentInChildren<GradientController>() != null;
    }

    /// <summary>
    /// Buttons without a GradientController in their children are skipped.
    /// </summary>
    private void SetButtonGradient(BaseButton button, Color start, Color end)
    {
        GradientController gradientController = button.GetComponentInChildren<GradientController>();
        if (gradientController != null)
        {
            gradientController.SetGradient(GradientController.Direction.TopToBottom, start, end, true);
        }
    }

    /// <summary>
    /// Applies whatever was stored while the buttons or text were missing, then clears each store
    /// so it is applied once.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (storedPendingButtonDelegate != null)
        {
            SetPendingButtonDelegate(storedPendingButtonDelegate.ButtonDelegate, storedPendingButtonDelegate.ButtonTag);
            storedPendingButtonDelegate = null;
        }

        if (storedRedeemedButtonDelegate != null)
        {
            SetRedeemedButtonDelegate(storedRedeemedButtonDelegate.ButtonDelegate, storedRedeemedButtonDelegate.ButtonTag);
            storedRedeemedButtonDelegate = null;
        }

        if (storedExpiredButtonDelegate != null)
        {
            SetExpiredButtonDelegate(storedExpiredButtonDelegate.ButtonDelegate, storedExpiredButtonDelegate.ButtonTag);
            storedExpiredButtonDelegate = null;
        }

        if (storedRefundedButtonDelegate != null)
        {
            SetRefundedButtonDelegate(storedRefundedButtonDelegate.ButtonDelegate, storedRefundedButtonDelegate.ButtonTag);
            storedRefundedButtonDelegate = null;
        }

        if (storedSortMessageText != null)
        {
            SetSortMessageText(storedSortMessageText);
            storedSortMessageText = null;
        }
    }

    /// <summary>
    /// If the button exists, ClearButtonPressedEvent runs before the new handler is subscribed and
    /// the tag set. Otherwise the pair waits for Start. The redeemed, expired and refunded setters
    /// follow the same pattern.
    /// </summary>
    public void SetPendingButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
    {
        if (pendingButton != null)
        {
            pendingButton.ClearButtonPressedEvent();
            pendingButton.ButtonPressedEvent += buttonDelegate;
            pendingButton.Tag = buttonTag;
        }
        else
        {
            storedPendingButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
        }
    }

    public void SetRedeemedButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
    {
        if (redeemedButton != null)
        {
            redeemedButton.ClearButtonPressedEvent();
            redeemedButton.ButtonPressedEvent += buttonDelegate;
            redeemedButton.Tag = buttonTag;
        }
        else
        {
            storedRedeemedButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
        }
    }

    public void SetExpiredButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
    {
        if (expiredButton != null)
        {
            expiredButton.ClearButtonPressedEvent();
            expiredButton.ButtonPressedEvent += buttonDelegate;
            expiredButton.Tag = buttonTag;
        }
        else
        {
            storedExpiredButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
        }
    }
    
    public void SetRefundedButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
    {
        if (refundedButton != null)
        {
            refundedButton.ClearButtonPressedEvent();
            refundedButton.ButtonPressedEvent += buttonDelegate;
            refundedButton.Tag = buttonTag;
        }
        else
        {
            storedRefundedButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
        }
    }

    /// <summary>
    /// Uses the same deferral as the button setters: text set before the mesh is found is applied
    /// in Start.
    /// </summary>
    public void SetSortMessageText(string text)
    {
        if (sortMessageText != null)
        {
            sortMessageText.SetText(text);
        }
        else
        {
            storedSortMessageText = text;
        }
    }

    // Handle a slider button press - this will pop/close the slider
    private void OnPopPopsicle(BaseButton button)
    {
        // Presses in any state other than OPEN or CLOSED are ignored.
        switch (state)
        {
            case State.OPEN:
                PopClose();
                break;
            case State.CLOSED:
                PopOpen();
                break;
        }
    }

    // Wallet slide animation functionality
    public void AnimateIn()
    {
        // Bounces to RewardSortByPopsicle.POPSICLE_VISIBLE_POS with a (0, 20, 0) bounce offset;
        // both durations are scaled by MasterAnimationTuner.
        GoTweenEffects.BounceTransform(transform,
            RewardSortByPopsicle.POPSICLE_VISIBLE_POS,
            new Vector3(0f, 20, 0),
            ConfigManager.Config.MasterAnimationTuner(0.25f),       // Full in duration
            ConfigManager.Config.MasterAnimationTuner(0.125f),       // Bounce up duration
            GoEaseType.ExpoInOut,
            GoEaseType.QuadOut,
            GoEaseType.QuadIn
            );
    }

    public void AnimateOut()
    {
        // Slides to RewardSortByPopsicle.POPSICLE_HIDDEN_POS over the tuned 0.25 s with a cubic
        // ease-in.
        base.transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(0.25f), RewardSortByPopsicle.POPSICLE_HIDDEN_POS, false).easeType = GoEaseType.CubicIn;
    }

    private void PopsicleOnSliderStartDrag(Slider _slider)
    {
        RaycastManager.GetInstance().PushRayLimit(100);
    }

    private void PopsicleOnSliderEndDrag(Slider _slider, Vector2 dragOffset)
    {
        RaycastManager.GetInstance().PopRayLimit();
    }

    // Actual handling of slider pop open animation
    protected override IEnumerator OnOpen()
    {
        // Moves only y, to OPEN_Y_POS. The coroutine then waits the same tuned interval, so it
        // ends when the move tween does; the symbol turn has its own interval and may end earlier
        // or later.
        base.transform.localPositionTo(
        ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL),
        new Vector3(
        base.transform.localPosition.x,
        OPEN_Y_POS,
        base.transform.localPosition.z), false).easeType = GoEaseType.QuadIn;

        // The symbol turns to z = 0 when open and to -180 when closed.
        slideDirectionSymbolTransform.localEularAnglesTo(
            ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_SYMBOL_ROTATE_INTERVAL),
            new Vector3(
            slideDirectionSymbolTransform.localEulerAngles.x,
            slideDirectionSymbolTransform.localEulerAngles.y,
            0), false).easeType = GoEaseType.QuadIn;

        yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL));
    }

    // Actual handling of slider pop close animation
    protected override IEnumerator OnClose()
    {
        if (delayClose)
        {
            // Delay the close if it's called during forced reload to update the message
            float startTime = TimeManager.GetInstance().RealTime;
            // Yields one frame per pass against TimeManager real time, so the wait lasts at least
            // CLOSE_DELAY_TIME (0.75 s).
            while (TimeManager.GetInstance().RealTime - startTime <= CLOSE_DELAY_TIME)
            {
                yield return null;
            }
            // Cleared so that only this one close is delayed.
            delayClose = false;
        }

        // Moves only y, down to CLOSED_Y_POS, over the same tuned pop interval that the closing
        // wait below uses.
        base.transform.localPositionTo(
        ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL),
        new Vector3(
        base.transform.localPosition.x,
        CLOSED_Y_POS,
        base.transform.localPosition.z), false).easeType = GoEaseType.QuadIn;

        slideDirectionSymbolTransform.localEularAnglesTo(
            ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_SYMBOL_ROTATE_INTERVAL),
            new Vector3(
            slideDirectionSymbolTransform.localEulerAngles.x,
            slideDirectionSymbolTransform.localEulerAngles.y,
            -180), false).easeType = GoEaseType.QuadIn;

        yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL));
    }
}
