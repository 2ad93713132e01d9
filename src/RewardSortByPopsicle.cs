/*
 * Runs a slide-up panel holding four sort buttons (featured, partners, categories, price), a
 * message bar and a slide-direction symbol. Awake finds these controls under slider/anchor/ui,
 * makes a grip press toggle between open and closed, and brackets each slider drag with a push and
 * a pop of a raycast limit. The delegate and text setters act at once when their control has been
 * found; otherwise they store the value, and Start applies each stored value once. OnOpen and
 * OnClose tween the panel's local y to 425 or 130 and turn the symbol to 0 or -180 degrees, and
 * DelayedClose adds a 0.75-second real-time pause before the close tween.
 */
using System.Collections;
using UnityEngine;

public class RewardSortByPopsicle : PopSlideItem
{
	/// <summary>
	/// AnimateIn and AnimateOut move between these two; they differ only in y (130 and -130), and
	/// the visible y equals the closed y that OnClose uses.
	/// </summary>
	public static Vector3 POPSICLE_HIDDEN_POS = new Vector3(0f, -130f, -300f);

	public static Vector3 POPSICLE_VISIBLE_POS = new Vector3(0f, 130f, -300f);

	/// <summary>
	/// OnOpen and OnClose use the literals 425, 130 and 0.75, which match these three values.
	/// </summary>
	private const float OPEN_Y_POS = 425f;

	private const float CLOSED_Y_POS = 130f;

	private const float CLOSE_DELAY_TIME = 0.75f;

	/// <summary>
	/// This is set by DelayedClose and cleared by OnClose, so only the next close waits.
	/// </summary>
	private bool delayClose;

	/// <summary>
	/// Index 0 is the top color and index 1 is the bottom color of the vertical gradient that
	/// ButtonSelected applies.
	/// </summary>
	private Color[] activeColors;

	private Color[] inactiveColors;

	private ScalingButton sliderGripButton;

	private ScalingButton featuredButton;

	private BaseButton.ButtonDelegateTagPair storedFeaturedButtonDelegate;

	private ScalingButton partnersButton;

	private BaseButton.ButtonDelegateTagPair storedPartnersButtonDelegate;

	private ScalingButton categoriesButton;

	private BaseButton.ButtonDelegateTagPair storedCategoriesButtonDelegate;

	private ScalingButton priceButton;

	private BaseButton.ButtonDelegateTagPair storedPriceButtonDelegate;

	private tk2dTextMesh sortMessageText;

	private string storedSortMessageText;

	private Transform slideDirectionSymbolTransform;

	protected override void Awake()
	{
		this.activeColors = new Color[]
		{
			ConfigManager.Config.COLOR_BUTTON_ACTIVE_GRADIENT_TOP,
			ConfigManager.Config.COLOR_BUTTON_ACTIVE_GRADIENT_BOTTOM
		};
		this.inactiveColors = new Color[]
		{
			ConfigManager.Config.COLOR_BUTTON_INACTIVE_GRADIENT_TOP,
			ConfigManager.Config.COLOR_BUTTON_INACTIVE_GRADIENT_BOTTOM
		};
		base.Awake();
		// The grip, message text, slide symbol and all four sort buttons are looked up under this
		// "ui" object.
		GameObject childGameObjectByName = GameObjectUtils.GetChildGameObjectByName(GameObjectUtils.GetChildGameObjectByName(this.slider.gameObject, "anchor"), "ui");
		this.sliderGripButton = GameObjectUtils.GetChildGameObjectByName(childGameObjectByName, "Grip").GetComponent<ScalingButton>();
		this.sliderGripButton.ButtonPressedEvent += this.OnPopPopsicle;
		this.sortMessageText = GameObjectUtils.GetChildGameObjectByName(GameObjectUtils.GetChildGameObjectByName(childGameObjectByName, "MessageBar"), "Text").GetComponent<tk2dTextMesh>();
		this.slideDirectionSymbolTransform = GameObjectUtils.GetChildGameObjectByName(GameObjectUtils.GetChildGameObjectByName(childGameObjectByName, "SlideIndicator"), "SlideSymbol").transform;
		this.featuredButton = GameObjectUtils.GetChildGameObjectByName(childGameObjectByName, "NP-FeaturedButton").GetComponent<ScalingButton>();
		this.partnersButton = GameObjectUtils.GetChildGameObjectByName(childGameObjectByName, "NP-PartnerButton").GetComponent<ScalingButton>();
		this.categoriesButton = GameObjectUtils.GetChildGameObjectByName(childGameObjectByName, "NP-CategoriesButton").GetComponent<ScalingButton>();
		this.priceButton = GameObjectUtils.GetChildGameObjectByName(childGameObjectByName, "NP-PriceButton").GetComponent<ScalingButton>();
		// The partners button starts highlighted as the selected sort.
		this.ButtonSelected(this.partnersButton.GetComponent<BaseButton>());
		this.delayClose = false;
		// Each drag start pushes one ray limit and each drag end pops one, so the stack stays
		// balanced only if every start is followed by an end.
		this.slider.startDragEvent += this.PopsicleOnSliderStartDrag;
		this.slider.endDragEvent += this.PopsicleOnSliderEndDrag;
	}

	public void DelayedClose()
	{
		// The flag must be set before Reset, so that the close OnClose runs next sees it.
		this.delayClose = true;
		base.Reset();
	}

	public void ButtonSelected(BaseButton selected)
	{
		// If the selected button has no GradientController, nothing is repainted and the earlier
		// highlight stays. The chosen button is painted inactive along with the rest and then
		// repainted active.
		if (this.ButtonHasGradient(selected))
		{
			this.SetButtonGradient(this.featuredButton, this.inactiveColors[0], this.inactiveColors[1]);
			this.SetButtonGradient(this.partnersButton, this.inactiveColors[0], this.inactiveColors[1]);
			this.SetButtonGradient(this.priceButton, this.inactiveColors[0], this.inactiveColors[1]);
			this.SetButtonGradient(this.categoriesButton, this.inactiveColors[0], this.inactiveColors[1]);
			this.SetButtonGradient(selected, this.activeColors[0], this.activeColors[1]);
		}
	}

	private bool ButtonHasGradient(BaseButton button)
	{
		return button.GetComponentInChildren<GradientController>() != null;
	}

	private void SetButtonGradient(BaseButton button, Color start, Color end)
	{
		GradientController componentInChildren = button.GetComponentInChildren<GradientController>();
		if (componentInChildren != null)
		{
			componentInChildren.SetGradient(GradientController.Direction.TopToBottom, start, end, true);
		}
	}

	protected override void Start()
	{
		base.Start();
		// Each stored value is applied through its public setter and then cleared, so it is
		// replayed only once; if the control is still missing, the setter stores the value again.
		if (this.storedFeaturedButtonDelegate != null)
		{
			this.SetFeaturedButtonDelegate(this.storedFeaturedButtonDelegate.ButtonDelegate, this.storedFeaturedButtonDelegate.ButtonTag);
			this.storedFeaturedButtonDelegate = null;
		}
		if (this.storedPartnersButtonDelegate != null)
		{
			this.SetPartnersButtonDelegate(this.storedPartnersButtonDelegate.ButtonDelegate, this.storedPartnersButtonDelegate.ButtonTag);
			this.storedPartnersButtonDelegate = null;
		}
		if (this.storedCategoriesButtonDelegate != null)
		{
			this.SetCategoriesButtonDelegate(this.storedCategoriesButtonDelegate.ButtonDelegate, this.storedCategoriesButtonDelegate.ButtonTag);
			this.storedCategoriesButtonDelegate = null;
		}
		if (this.storedPriceButtonDelegate != null)
		{
			this.SetPriceButtonDelegate(this.storedPriceButtonDelegate.ButtonDelegate, this.storedPriceButtonDelegate.ButtonTag);
			this.storedPriceButtonDelegate = null;
		}
		if (this.storedSortMessageText != null)
		{
			this.SetSortMessageText(this.storedSortMessageText);
			this.storedSortMessageText = null;
		}
	}

	public void SetFeaturedButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
	{
		if (this.featuredButton != null)
		{
			// Clearing the event first leaves exactly one handler on the button, so repeated calls
			// replace the handler instead of adding more.
			this.featuredButton.ClearButtonPressedEvent();
			this.featuredButton.ButtonPressedEvent += buttonDelegate;
			this.featuredButton.Tag = buttonTag;
		}
		else
		{
			// Only the latest handler and tag are kept; each call before Start overwrites the one
			// before.
			this.storedFeaturedButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
		}
	}

	public void SetPartnersButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
	{
		if (this.partnersButton != null)
		{
			this.partnersButton.ClearButtonPressedEvent();
			this.partnersButton.ButtonPressedEvent += buttonDelegate;
			this.partnersButton.Tag = buttonTag;
		}
		else
		{
			this.storedPartnersButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
		}
	}

	public void SetCategoriesButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
	{
		if (this.categoriesButton != null)
		{
			this.categoriesButton.ClearButtonPressedEvent();
			this.categoriesButton.ButtonPressedEvent += buttonDelegate;
			this.categoriesButton.Tag = buttonTag;
		}
		else
		{
			this.storedCategoriesButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
		}
	}

	public void SetPriceButtonDelegate(BaseButton.ButtonHandlerDelegate buttonDelegate, object buttonTag)
	{
		if (this.priceButton != null)
		{
			this.priceButton.ClearButtonPressedEvent();
			this.priceButton.ButtonPressedEvent += buttonDelegate;
			this.priceButton.Tag = buttonTag;
		}
		else
		{
			this.storedPriceButtonDelegate = new BaseButton.ButtonDelegateTagPair(buttonDelegate, buttonTag);
		}
	}

	public void SetSortMessageText(string text)
	{
		if (this.sortMessageText != null)
		{
			tk2dTextMeshUtils.SetText(this.sortMessageText, text);
		}
		else
		{
			// A later call made before Start overwrites this, so only the last text is shown.
			this.storedSortMessageText = text;
		}
	}

	private void OnPopPopsicle(BaseButton button)
	{
		// Any state other than OPEN or CLOSED is ignored, so a grip press does nothing in that
		// case.
		switch (this.state)
		{
		case PopSlideItem.State.OPEN:
			this.PopClose();
			break;
		case PopSlideItem.State.CLOSED:
			this.PopOpen();
			break;
		}
	}

	public void AnimateIn()
	{
		float startTime = ConfigManager.Config.MasterAnimationTuner(0.25f);
		float time = ConfigManager.Config.MasterAnimationTuner(0.125f);
		// The panel ends at POPSICLE_VISIBLE_POS, and AnimateOut later sends it to
		// POPSICLE_HIDDEN_POS, 260 units lower on y.
		GoTweenEffects.BounceTransform(base.transform, RewardSortByPopsicle.POPSICLE_VISIBLE_POS, new Vector3(0f, 20f, 0f), startTime, time, GoEaseType.ExpoInOut, GoEaseType.QuadOut, GoEaseType.QuadIn);
	}

	public void AnimateOut()
	{
		float time = ConfigManager.Config.MasterAnimationTuner(0.25f);
		GoKitTweenExtensions.localPositionTo(base.transform, time, RewardSortByPopsicle.POPSICLE_HIDDEN_POS, false).easeType = GoEaseType.CubicIn;
	}

	private void PopsicleOnSliderStartDrag(Slider slider)
	{
		RaycastManager.GetInstance().PushRayLimit(100f);
	}

	private void PopsicleOnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		RaycastManager.GetInstance().PopRayLimit();
	}

	protected override IEnumerator OnOpen()
	{
		// Only y changes to 425; x and z keep their current values.
		GoTween posTween = GoKitTweenExtensions.localPositionTo(base.transform, ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL), new Vector3(base.transform.localPosition.x, 425f, base.transform.localPosition.z), false);
		posTween.easeType = GoEaseType.QuadIn;
		// The symbol's z angle goes to 0 here and to -180 in OnClose, which flips the direction
		// indicator.
		GoTween rotTween = GoKitTweenExtensions.localEularAnglesTo(this.slideDirectionSymbolTransform, ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_SYMBOL_ROTATE_INTERVAL), new Vector3(this.slideDirectionSymbolTransform.localEulerAngles.x, this.slideDirectionSymbolTransform.localEulerAngles.y, 0f), false);
		rotTween.easeType = GoEaseType.QuadIn;
		// The wait uses the pop interval only, so if the symbol's rotate interval is longer, the
		// rotation can still be running when this coroutine ends.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL));
		yield break;
	}

	protected override IEnumerator OnClose()
	{
		if (this.delayClose)
		{
			float time = TimeManager.GetInstance().RealTime;
			// The delay is measured against TimeManager's RealTime and yields once per frame until
			// more than 0.75 has passed.
			while (TimeManager.GetInstance().RealTime - time <= 0.75f)
			{
				yield return null;
			}
			this.delayClose = false;
		}
		// As in OnOpen, only y moves, here back to 130.
		GoTween posTween = GoKitTweenExtensions.localPositionTo(base.transform, ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL), new Vector3(base.transform.localPosition.x, 130f, base.transform.localPosition.z), false);
		posTween.easeType = GoEaseType.QuadIn;
		GoTween rotTween = GoKitTweenExtensions.localEularAnglesTo(this.slideDirectionSymbolTransform, ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_SYMBOL_ROTATE_INTERVAL), new Vector3(this.slideDirectionSymbolTransform.localEulerAngles.x, this.slideDirectionSymbolTransform.localEulerAngles.y, -180f), false);
		rotTween.easeType = GoEaseType.QuadIn;
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.POPSICLE_POP_INTERVAL));
		yield break;
	}
}
