using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog that contains a slider
/// </summary>
public class SliderDialog : Dialog
{
    public int cardIndex = 0;                               ///< what card you are on. 
    public Slider slider;                                   ///< Slider object for dialog. 
    public List<GameObject> cards = new List<GameObject>(); ///< card game objects.

	protected float SLIDE_SPEED = 3.0f;							///< speed of card animation.

    [SerializeField] protected float maskInsetTop = 0.0f;	///< top area of mask.
    [SerializeField] protected float maskInsetBottom = 0.0f;	///< bottom area of mask.
	protected Vector3? maskScale = null;						///< scale of mask.
	protected bool bSliderUpdated = false;						///< if slider was updated by the derived class
    protected CardSliderPageIndicator pageIndicator = null;		///< card index indicator.
    protected ScalingButton leftButton;							///< left button after instansiation.
    protected ScalingButton rightButton;						///< right button after instansiation.
    protected Coroutine createLeftRightButtonsCoroutine = null; ///< coroutine reference, left right button creation.
    public float PAGE_DRAG_THRESHOLD = 150.0f;					///< slider threshold before card changes.
  
    [SerializeField] protected float CARD_OFFSET = 1750.0f;     ///< distance between cards.
    protected float ARROW_BUTTON_OFFSET = 920.0f;               ///< distance of arrow buttons

    [SerializeField] protected bool shouldCreateLeftRightButtons = true; ///< if we should create the left and right buttons or not
	[SerializeField] protected float maskInsetRight = 18.0f;	///< right area of mask.
    [SerializeField] protected float maskInsetLeft = 18.0f;		///< left area of mask.
    protected bool shouldCreateDialogMask = true;				///< if the dialog mask should be created
    protected virtual string LeftButtonPrefabLocation { get { return "prefabs/widgets/NP-leftButton"; } }	///< location of left button path
    protected virtual string RightButtonPrefabLocation { get { return "prefabs/widgets/NP-rightButton"; } } ///< location of right button path

    private bool _allowSliding = true;
    /// <summary>
    /// Getters and setters for if the dialog is sliding.
    /// </summary>
    protected bool allowSliding
    {
        get { return _allowSliding; }
        set
        {
            _allowSliding = value;

            // Setting the flag to false locks the slider at once. Setting it to true does not
            // unlock it here; SlideToPosition does that after the next slide finishes.
            if (null != slider && !_allowSliding)
            {
                slider.SetSlideable(false);
            }
        }
    }

    /// Awake - hooks up the slider and creates the arrow buttons
    /// - be sure to call base.Awake()
    protected override void Awake()
    {
        //hook up slider "end drag" event handler
        slider.endDragEvent += this.OnSliderEndDrag;

		// The arrow prefabs load from an asset bundle over several frames, so they may not exist
		// yet when UpdateUI or ReactivateRLButtons first run. Those methods return early until
		// both buttons are set.
		if (shouldCreateLeftRightButtons)
		{
			createLeftRightButtonsCoroutine = StartCoroutine(CreateLeftRightButtons());
		}
		
        base.Awake();
    }

	/// Start()
	/// Subclasses that overide this function should always call the base.Start()
	protected override void Start()
	{
		// Start is the fallback that sets the slider bounds if a derived class has not.
		if (!bSliderUpdated)
		{
			PSLog.Log(this, "Slider not updated by derived class, update it automatically now.");
			UpdateSlider();
		}

		base.Start();
	}

    protected IEnumerator Base_SliderDialog_coAnimateIn()
    {
        // The mask is built before the base animate-in. The mask step zeroes the body scale, and
        // the base animation is left to grow it back.
        yield return StartCoroutine(coCreateDialogMasks());
    
        yield return StartCoroutine(Base_Dialog_coAnimateIn());
    }

    /// <summary>
    /// coAnimateIn
    /// The Dialog co-routine for trasition in the body
    /// - child class should ovverride this one
    /// </summary>
    protected override IEnumerator coAnimateIn()
    {
        yield return StartCoroutine(Base_SliderDialog_coAnimateIn());
    }

	///<summary>
	/// Create Dialog Mask, required for all slider dialogs.
	///</summary>
    protected IEnumerator Base_SliderDialog_coCreateDialogMasks()
    {
        if (shouldCreateDialogMask)
        {
            // Hide Dialog for now while Dialog Masks are being created
            bodyTransform.gameObject.SetActive(false);

            // Reset Dialog Body Scale to 1 so correct values are calculated when Dialog Mask is created
            bodyTransform.localScale = Vector3.one;

            // Set the parent transform for the mask
            Transform frame = transform.Find("Body/NP-frame");

            // Create the mask
            DialogMask mask = frame.gameObject.AddComponent<DialogMask>();

            // Dialog starts off completely masked
            yield return StartCoroutine(mask.coCreate(DialogMask.AnchorType.GAMEOBJECT, maskInsetLeft, maskInsetRight, maskInsetTop, maskInsetBottom, default(Vector3),
                (maskGO) => 
                {
                    maskGO.name = "DialogMask";

                    maskGO.transform.parent = frame;

					if (maskScale.HasValue)
					{
						maskGO.transform.localScale = maskScale.Value;
					}
                }));

            // Reset scale of Dialog Body
            bodyTransform.localScale = Vector3.zero;

            // Reenable Dialog as masks are created
            bodyTransform.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// coCreateDialogMasks
    /// Creates the dialog masks if a mask is attached to a dialog
    /// - child class should overide
    /// </summary>
    protected virtual IEnumerator coCreateDialogMasks()
    {
        yield return StartCoroutine(Base_SliderDialog_coCreateDialogMasks());
    }


    /// SetAllowSliding -  Used to set whether the dialog allows sliding left and right or not.
    public virtual void SetAllowSliding(bool allowSlide)
    {
        allowSliding = allowSlide;
    }

    /// <summary>
    /// CreateLeftRightButtons
    /// - Loads the left and right buttons
    /// </summary>
    protected IEnumerator CreateLeftRightButtons()
    {
        Transform ui = transform.Find("Body");

        // create left button
        Coroutine<GameObject> leftButtonCor = AssetBundleManager.GetAssetFromBundle<GameObject>(
            "main", LeftButtonPrefabLocation);
        // This yields until the bundle load is done; Instantiate needs the loaded prefab.
        yield return leftButtonCor.coroutine;
        GameObject btnLeft = (GameObject)Instantiate(leftButtonCor.Value);
        leftButton = btnLeft.GetComponentInChildren<ScalingButton>();
        if (leftButton)
            leftButton.targetObject = this.gameObject;
        btnLeft.transform.parent = ui.transform;
        btnLeft.transform.localScale = Vector3.one;
        btnLeft.transform.localPosition = new Vector3(-ARROW_BUTTON_OFFSET, 0, 0);

        // The left button starts hidden because the dialog opens on card 0. ReactivateRLButtons
        // below sets the real state.
        btnLeft.SetActive(false);

        // create right button
        Coroutine<GameObject> rightButtonCor = AssetBundleManager.GetAssetFromBundle<GameObject>("main", RightButtonPrefabLocation);
        yield return rightButtonCor.coroutine;

        GameObject btnRight = (GameObject)Instantiate(rightButtonCor.Value);
        rightButton = btnRight.GetComponentInChildren<ScalingButton>();
        if (rightButton)
            rightButton.targetObject = this.gameObject;
        btnRight.transform.parent = ui.transform;
        btnRight.transform.localScale = Vector3.one;
        btnRight.transform.localPosition = new Vector3(ARROW_BUTTON_OFFSET, 0, 0);

        btnRight.SetActive(true);

        // reactivate them if they should be created and active
        if(shouldCreateLeftRightButtons)
            ReactivateRLButtons();
    }


    /// HideLeftRightButtons - Used to hide the left and right buttons.
    public void HideLeftRightButtons()
    {
		if (null != createLeftRightButtonsCoroutine)
        {
            // Stopping the coroutine keeps it from creating or showing the buttons after they were
            // asked to be hidden.
            StopCoroutine(createLeftRightButtonsCoroutine);
            createLeftRightButtonsCoroutine = null;
        }
        
		if (null != leftButton)
		{
        	leftButton.gameObject.SetActive(false);
		}
		
		if (null != rightButton)
		{
        	rightButton.gameObject.SetActive(false);
		}
    }

	/// UpdateSlider -	Updates the range of the slider
	/// 			-	Derived class should make sure it updates the slider
	///				-	Start function will automatically update the slider if derived class doesn't
	public void UpdateSlider()
	{
		// The slider range runs from 0 to (cards.Count-1)*CARD_OFFSET, so three cards at the
		// default 1750 give a width of 3500. With one card the range is zero, and with no cards it
		// goes negative.
		slider.SetUIBounds(0, 0, (cards.Count-1)*CARD_OFFSET, 0);

		if(pageIndicator == null)
		{
			pageIndicator = gameObject.GetComponentInChildren<CardSliderPageIndicator>();
		}

        if (pageIndicator != null)
        {
            // The page indicator is built from the card count, so it must be rebuilt whenever
            // cards are added or removed.
            StartCoroutine(pageIndicator.Build(cards.Count, 1, PageIndicatorButtonPressed));
        }

		// Start checks this flag and calls UpdateSlider itself if a derived class has not already
		// done so.
		bSliderUpdated = true;
	}

    ///PageIndicatorButtonPressed
    protected void PageIndicatorButtonPressed(int page) 
    {
        // The indicator's current page gives the step size, so a jump of several pages moves
        // cardIndex by the same amount in one step.
        int increment = page - pageIndicator.CurrentPage();
        cardIndex += increment;
        pageIndicator.ChangePage(increment);
        UpdateUI();
    }

    /// OnSliderEndDrag
    protected virtual void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
    {
        //has user pulled far enough? (only bother checking horizontal drag)
        if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
        {
            //user is dragging one way or the other?
            if (dragOffset.x > 0)
            {
                // A positive drag pulls the content right, which means the previous card. At card
                // 0 nothing changes.
                if (cardIndex > 0)
                {
                    cardIndex--;
					NewPageActive(cardIndex);
                    if (pageIndicator != null)
                    {
                        pageIndicator.ChangePage(-1);
                        // The page sound plays only when a page indicator exists.
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_WindowPrev, 0.5f);
                    }
                }
            }
            else
            {
                // A negative drag moves to the next card, as long as cardIndex stays at or below
                // cards.Count-1.
                if (cardIndex < cards.Count - 1)
                {
                    cardIndex++;
					NewPageActive(cardIndex);
                    if (pageIndicator != null)
                    {
                        pageIndicator.ChangePage(1);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_WindowNext, 0.5f);
                    }
                }
            }
        }
        // UpdateUI runs even when the drag did not pass the threshold, so the slider snaps back to
        // the current card.
        UpdateUI();
    }

    /// Sets the slider to the current position based on the current card index
    private IEnumerator SlideToPosition()
    {
        // When sliding is locked, the slider is neither moved nor unlocked.
        if (allowSliding == false) yield break;

        DateTime startTime = DateTime.Now;
        Vector3 currentPosition = slider.GetUIPos();

        // This uses wall-clock time, so a slide lasts 1/SLIDE_SPEED seconds, about 0.33 s at 3.0.
        // Each frame lerps from the start position toward cardIndex*CARD_OFFSET to the left.
        while ((float)(DateTime.Now - startTime).TotalSeconds < 1.0f / SLIDE_SPEED)
        {
            slider.SetUIPos(Vector3.Lerp(currentPosition, cardIndex * CARD_OFFSET * Vector3.left, Mathf.Clamp01((float)(DateTime.Now - startTime).TotalSeconds * SLIDE_SPEED)));
            yield return new WaitForEndOfFrame();
        }

        // The loop can end short of the target, so the exact final position is set here.
        slider.SetUIPos(cardIndex * CARD_OFFSET * Vector3.left);

        if (allowSliding == true)
        {
            slider.SetSlideable(true);
        }

    }

    /// <summary>
    /// UpdateUI
    /// - basing the UI on the currect cardIndex and reactivating the buttons
    /// </summary>
    protected void UpdateUI()
    {
        if (allowSliding == true)
        {
            // The slider is locked during the slide so a new drag cannot fight the animation.
            // SlideToPosition unlocks it at the end.
            slider.SetSlideable(false);
        }

        StartCoroutine(SlideToPosition());

        // update the buttons
        if(shouldCreateLeftRightButtons)
            ReactivateRLButtons();
    }

    /// ReactivateRLButtons  - Used to deactivate and reactivate buttons as needed.
    protected void ReactivateRLButtons()
    {
        // Both buttons may be null while the bundle load is still running.
        if (leftButton == null || rightButton == null)
            return;

        if (allowSliding == false)
        {
            leftButton.gameObject.SetActive(false);
            rightButton.gameObject.SetActive(false);
        }
        else
        {
            // check the card number
            if (cardIndex == 0)
            {
                leftButton.gameObject.SetActive(false);
                rightButton.gameObject.SetActive(true);
            }
            else if (cardIndex == cards.Count - 1)
            {
                leftButton.gameObject.SetActive(true);
                rightButton.gameObject.SetActive(false);
            }
            else
            {
                leftButton.gameObject.SetActive(true);
                rightButton.gameObject.SetActive(true);
            }
        }
    }

    /// message handlers for pressing left or right button is pressed
    protected virtual void LeftButtonPressed()
    {
        // This fakes a drag one unit past the threshold so the arrow buttons share the drag's
        // paging, sound and snap.
        OnSliderEndDrag(slider, new Vector2(PAGE_DRAG_THRESHOLD + 1f, 0));
    }

    protected virtual void RightButtonPressed()
    {
        OnSliderEndDrag(slider, new Vector2(-PAGE_DRAG_THRESHOLD - 1f, 0));
    }

    /// OnClose
    public override void OnClose(bool forceIfInputDisabled=false)
    {
        if (forceIfInputDisabled || GuiWidgetManager.GetInstance().IsInputEnabled() == true)
        {
            // dectivate the other cards so they don't take up anymore performance than they need to
            foreach (GameObject go in cards)
            {
                // This assumes cardIndex is a valid index into cards.
                if (go != cards[cardIndex])
                {
                    go.SetActive(false);
                }
            }

            // The force flag is passed on so the base honours the same request.
            base.OnClose(forceIfInputDisabled);
        }
    }

    /// ResetSliderDialogToFirstPage - Used to reset the dialog to defaults and the first.
    public void ResetSliderDialogToFirstPage()
    {
        if(cardIndex != 0)
        {
            // Only the slider position and index are reset. The card GameObjects that OnClose
            // turned off stay off.
            slider.ResetUIPosToStart();
            cardIndex = 0;
            if (pageIndicator != null)
            {
                pageIndicator.SetToMinPage();
            }
        }

        ReactivateRLButtons();
    }
	
	///<summary>
	///Called when dialog transition to another page, used for overriding
	///</summary>
    protected virtual void NewPageActive(int pageNumber){}	
}
