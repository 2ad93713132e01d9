using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the base dialog cass that all other dialogs extend from. It accepts and handles all button types
/// </summary>
[SelectionBase]
public class Dialog : MonoBehaviour
{
	/// <summary>
	/// Holds a close handler given before Awake found the close button; Start attaches it once the
	/// button exists.
	/// </summary>
	protected BaseButton.ButtonHandlerDelegate storedCloseDelegate;
	/// <summary>
	/// The is used by the DialogManager to track which dialogs are on the stack by tag.
	/// </summary>
	private DialogManager.DialogTagEnum dialogTag;

	/// <summary>
	/// A reference to the tk2dSprite that is used behind the dialogs for the alpha mask.
	/// </summary>
	protected tk2dSprite alphaMaskSprite;

	/// <summary>
	/// A reference to the dialog body transform.
	/// </summary>
	protected Transform bodyTransform;

	/// <summary>
	/// A callback that is passed for the ok button
	/// </summary>
	protected System.Action<Dialog> okCallback;

	/// <summary>
	/// A callback that is passed for the cancel button
	/// </summary>
	protected System.Action<Dialog> cancelCallback;

	/// <summary>
	/// A callback that is passed for the back button
	/// </summary>
	protected System.Action<Dialog> backCallback;

	/// <summary>
	/// A callback that is used to tell the dialog manager that we are ready to continue
	/// </summary>
	protected System.Action<Dialog> readyCallback;

	/// <summary>
	/// A callback that is used to tell the dialog manager that we have completed closing and entering the dismissed state
	/// </summary>
	protected System.Action dismissedCallback;

	// Buttons for OK, CANCEL, BACK, and CLOSE
	protected ScalingButton okButtonComp;
	protected ScalingButton cancelButtonComp;
	protected ScalingButton closeButtonComp;
	protected ScalingButton backButtonComp;

	public GameObject titleText;
	public GameObject messageText;
	public GameObject okButton;
	public GameObject cancelButton;
	public GameObject closeButton;
	public GameObject backButton;

	/// <summary>
	/// If true, the UI camera will be used for the dialog. If false, the GUI camera will be used.
	/// </summary>
	public bool useUILayer;

	/// <summary>
	/// If true, we are using the mask layer (underneath UI) and we need to set all the children to that layer.
	/// </summary>
	public bool useMask;

	public Dialog restartDialog;

	/// <summary>
	/// The ok button tapped, already did the OK button once, so do not allow again.
	/// </summary>
	protected bool okButtonTapped;

	/// <summary>
	/// Set once the dialog starts to close, so an animate-in still running does not complete.
	/// </summary>
	protected bool isDeactivated;

	/// <summary>
	/// When false, OK runs its callback but leaves the dialog open.
	/// </summary>
	protected bool isOkButtonDismissing = true;
	/// <summary>
	/// If true, game time is paused once the dialog has animated in.
	/// </summary>
	public bool shouldPauseGame = true;

	public bool shouldModifyTime = true;
	public bool shouldAnimateIn = true;
	public bool shouldAnimateOut = true;

	// If we have another animation that already controls the <alphaMaskSprite>'s alpha, it
	// can call this to have the mask present or not
	public bool shouldShowAlphaMask = true;
	public bool shouldHideAlphaMask = true;

	public bool closeButtonAvailable = true;


	/// <summary>
	/// During Awake, we search for standard dialog elements.
	/// Child scripts should NOT rely on Awake, but instead should override OnShow.
	/// </summary>
	protected virtual void Awake()
	{
		// Check for standard ui elements. We can preset our private variables if we want, or the we can search by name if they are not preset.
		GameObject alphaMask = GameObjectUtils.GetChildGameObjectByName(gameObject, "NP-alphaMask");
		if (alphaMask != null)
		{
			alphaMaskSprite = alphaMask.GetComponent<tk2dSprite>();
		}

		GameObject body = GameObjectUtils.GetChildGameObjectByName(gameObject, "Body");
		if (body != null)
		{
			bodyTransform = body.transform;

			if (titleText == null)
			{
				titleText = GameObjectUtils.GetChildGameObjectByName(bodyTransform.gameObject, "NP-titleText");
			}

			CreateShadowForTitleText();

			if (messageText == null)
			{
				messageText = GameObjectUtils.GetChildGameObjectByName(bodyTransform.gameObject, "NP-messageText");
			}

			if (okButton == null)
			{
				okButton = GameObjectUtils.GetChildGameObjectByName(bodyTransform.gameObject, "NP-okButton");
				if (okButton != null)
				{
					okButtonComp = okButton.GetComponent<ScalingButton>();
					// A button with a targetObject is expected to route its own presses, so OnOk
					// is only subscribed when none is set; the same rule holds for the other
					// buttons below.
					if (okButtonComp.targetObject == null)
					{
						okButtonComp.ButtonPressedEvent += OnOk;
					}
				}
			}

			if (cancelButton == null)
			{
				cancelButton = GameObjectUtils.GetChildGameObjectByName(bodyTransform.gameObject, "NP-cancelButton");
				if (cancelButton != null)
				{
					cancelButtonComp = cancelButton.GetComponent<ScalingButton>();
					if (cancelButtonComp.targetObject == null)
					{
						cancelButtonComp.ButtonPressedEvent += OnCancel;
					}
				}
			}

			if (closeButton == null)
			{
				closeButton = GameObjectUtils.GetChildGameObjectByName(bodyTransform.gameObject, "NP-closeButton");
			}

			// Unlike the other buttons, the close component is looked up even when closeButton was
			// assigned in the inspector, because SetOnCloseButtonPressedEvent depends on it.
			if (closeButton != null)
			{
				closeButtonComp = closeButton.GetComponent<ScalingButton>();
				if (closeButtonComp.targetObject == null)
				{
					closeButtonComp.ButtonPressedEvent += OnClose;
				}
			}

			if (backButton == null)
			{
				backButton = GameObjectUtils.GetChildGameObjectByName(bodyTransform.gameObject, "NP-backButton");
				if (backButton != null)
				{
					backButtonComp = backButton.GetComponent<ScalingButton>();
					if (backButtonComp.targetObject == null)
					{
						backButtonComp.ButtonPressedEvent += OnBack;
					}
				}
			}
		}

		// Removing before adding keeps a second Awake on the same object from subscribing twice to
		// AutoDismissDialog.
		EventManager.AutoDismissDialog -= AutoDismissDialog;
		EventManager.AutoDismissDialog += AutoDismissDialog;

		// The dialog camera stays on while any dialog is open; OnAnimateOutComplete turns it off
		// again.
		CameraManager.GetInstance().GetUIDialogCamera().gameObject.SetActive(true);
	}


	/// <summary>
	/// This method is used only if the body is loaded dynamically.
	/// </summary>
	/// <param name="target">Target.</param>
	public void SetBodyTransform(Transform target)
	{
		bodyTransform = target;
	}

	/// <summary>
	/// In Start, we handle the animation in and out. Child scripts should override OnShow and OnHide.
	/// </summary>
	protected virtual void Start()
	{
		if (storedCloseDelegate != null)
		{
			SetOnCloseButtonPressedEvent(storedCloseDelegate);
		}

		// Handle setup for animation and masking
		if (alphaMaskSprite != null)
		{
			// When a child animation controls the mask alpha (shouldShowAlphaMask true,
			// shouldAnimateIn false), the alpha is left as it is.
			if (!shouldShowAlphaMask || shouldAnimateIn) // only want to set alpha to zero here if we are not supporting a custom animation.
				tk2dSpriteUtils.AlphaTo(alphaMaskSprite, 0);
		}

		if (shouldAnimateIn)
		{
			if (bodyTransform != null)
				bodyTransform.localScale = Vector3.zero;

			// Started by name so OnDeactivated and OnClose can stop it with
			// StopCoroutine("coAnimateIn").
			StartCoroutine("coAnimateIn");
		}
		else
		{
			// Without animation, the layers are set and completion runs at once, so input, pause
			// and the ready callback happen in the first frame.
			SetLayerForDialogItems(gameObject);
			OnAnimateInComplete();
		}
	}

	protected virtual void Update()
	{
	}
	
	/// <summary>
	/// We need to unregister from the Event Manager.
	/// </summary>
	protected virtual void OnDestroy()
	{
		EventManager.AutoDismissDialog -= AutoDismissDialog;
	}

	/// <summary>
	/// Gets the dialog tag.
	/// This is used by the DialogManager to track which dialogs are on the stack by tag.
	/// </summary>
	/// <value>The dialog tag.</value>
	public DialogManager.DialogTagEnum DialogTag
	{
		get
		{
			return dialogTag;
		}
		set
		{
			dialogTag = value;
		}
	}

	/// <summary>
	/// Sets the layer of all the children.
	/// Should only be called dynamically, as in OnAnimatingAndLoadingComplete, after all items are created.
	/// </summary>
	protected virtual void SetLayerForDialogItems(GameObject objectToSet)
	{
		if (useUILayer)
		{
			CameraUtils.SetLayerRecursively(objectToSet, 16);
		}
		else
		{
			if (useMask)
			{
				// Objects already on layer 14 or 8 keep their layer; all the others go to 13.
				// Recursion happens only when useMask is set, and when neither flag is set nothing
				// changes.
				if (objectToSet.layer != 14 &&
				    objectToSet.layer != 8)
				{
					objectToSet.layer = 13;
				}

				for (int i = 0; i < objectToSet.transform.childCount; i++)
				{
					SetLayerForDialogItems(objectToSet.transform.GetChild(i).gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Coroutine to play the animate-in sequence.
	/// We can chose to override this animation by setting <shouldAnimateIn> to false and handling the
	/// animation in a child scipt.  We can point directly to the dialog's public variables from the child script.
	/// </summary>
	/// <returns>The animate in.</returns>
	protected IEnumerator Base_Dialog_coAnimateIn()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_ui_coin_rollover, 0.5f, 0.0f,
		                                           false, true, null); // make a sound

		SetLayerForDialogItems(gameObject);
		
		// Listeners are told the dialog is open before the tween, not after it finishes.
		EventManager.OnDialogOpened(this);

        if (this.shouldModifyTime)
            TimeManager.GetInstance().PauseGameTime(false);
		
		if (alphaMaskSprite != null && shouldShowAlphaMask)
		{
			PSLog.Log("dialog alpha tween", false, false);
			// This uses a time-independent tween so the mask fade keeps running while game time is
			// paused.
			StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(alphaMaskSprite, 1.0f,
				ConfigManager.Config.DIALOG_SCALE_INTERVAL));
		}
		
		if (bodyTransform != null)
		{
			GoTween tween = bodyTransform.scaleTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, Vector3.one);
			tween.easeType = GoEaseType.BackOut;

			// ForceTweenPlay is used so the scale tween also plays while game time is paused.
			EffectsManager.GetInstance().ForceTweenPlay(tween);
			yield return StartCoroutine(tween.waitForCompletion());
		}
		
		if (!isDeactivated)
			OnAnimateInComplete();
	}

	/// <summary>
	/// Coroutine to play the animate-in sequence.
	/// We can chose to override this animation by setting <shouldAnimateIn> to false and handling the
	/// animation in a child scipt.  We can point directly to the dialog's public variables from the child script.
	/// If we point to the base method, we need to call base.coAnimateIn().
	/// </summary>
	/// <returns>The animate in.</returns>
	protected virtual IEnumerator coAnimateIn()
	{
		yield return StartCoroutine(Base_Dialog_coAnimateIn());
	}

	/// <summary>
	/// Coroutine to play the animate-out sequence
	/// We can chose to override this animation by setting <shouldAnimateOut> to false and handling the
	/// animation in a child scipt.  We can point directly to the dialog's public variables from the child script.
	/// </summary>
	/// <returns>The animate out.</returns>
	protected IEnumerator Base_Dialog_coAnimateOut()
	{
        if (this.shouldModifyTime)
            TimeManager.GetInstance().PauseGameTime(false);

        if (alphaMaskSprite != null && shouldHideAlphaMask)
        {
            StartCoroutine(tk2dSpriteUtils.AlphaTweenToTimeIndependent(alphaMaskSprite, 0.0f,
                                                                       ConfigManager.Config.DIALOG_SCALE_INTERVAL));
            if (bodyTransform == null)
            {
                // With no body to tween, this wait lets the mask fade finish before the dialog is
                // destroyed.
                yield return new WaitForSeconds(ConfigManager.Config.DIALOG_SCALE_INTERVAL);
            }
        }
		
		if (bodyTransform != null)
		{
			GoTween tween = bodyTransform.scaleTo(ConfigManager.Config.DIALOG_SCALE_INTERVAL, Vector3.zero);
			tween.easeType = GoEaseType.BackIn;
			EffectsManager.GetInstance().ForceTweenPlay(tween);
			yield return StartCoroutine(tween.waitForCompletion());
		}
		
		// OnDialogClosed fires only after the scale tween, so listeners see the dialog fully
		// hidden.
		EventManager.OnDialogClosed(this);
		OnAnimateOutComplete();
	}

	/// <summary>
	/// Coroutine to play the animate-out sequence
	/// We can chose to override this animation by setting <shouldAnimateOut> to false and handling the
	/// animation in a child scipt.  We can point directly to the dialog's public variables from the child script.
	/// If we point to the base method, we need to call base.coAnimateOut().
	/// </summary>
	/// <returns>The animate out.</returns>
	protected virtual IEnumerator coAnimateOut()
	{
		yield return StartCoroutine(Base_Dialog_coAnimateOut());
	}
	
	
	/// <summary>
	/// Build the specified general dialog. We are setting the standard dialog presentation.
	/// </summary>
	/// <param name="useKeys">If set to <c>true</c> use keys.</param>
	/// <param name="titleOrKey">Title or key.</param>
	/// <param name="messageOrKey">Message or key.</param>
	/// <param name="messageLocalizationParams">Message localization parameters.</param>
	/// <param name="messageMaxLineWidth">Message max line width.</param>
	/// <param name="messageWrapText">Message wrap text.</param>
	/// <param name="okTextOrKey">Ok text or key.</param>
	/// <param name="cancelTextOrKey">Cancel text or key.</param>
	/// <param name="okCallback">OK click callback.</param>
	/// <param name="cancelCallback">Cancel click callback.</param>
	public virtual void BuildDialog
	(
		bool useKeys,
		string titleOrKey,
		string messageOrKey,
		Dictionary<string, string> messageLocalizationParams,
		float messageMaxLineWidth,
		bool messageWrapText,
		float messageScale,
		string okTextOrKey,
		string cancelTextOrKey,
		System.Action<Dialog> okCallback,
		System.Action<Dialog> cancelCallback,
        bool hideCloseButton = false,
		bool isOkButtonDismissing = true
	)
	{
		// Set dialog presentation
		SetTitle(useKeys, titleOrKey);
		// Title, message and button texts are set before the callbacks; a null ok or cancel text
		// hides that button and centers the other one.
		SetMessage(useKeys, messageOrKey, messageLocalizationParams, messageMaxLineWidth, messageWrapText, messageScale);
		SetOkText(useKeys, okTextOrKey);
		SetCancelText(useKeys, cancelTextOrKey);
		this.isOkButtonDismissing = isOkButtonDismissing;
		SetOkCallback(okCallback);
		SetCancelCallback(cancelCallback);

        if (closeButton != null)
        {
            // Android back reads closeButtonAvailable, so hiding the close button also stops the
            // back key from cancelling.
            closeButtonAvailable = !hideCloseButton;
            closeButton.SetActive(!hideCloseButton);
        }
    }

    /// <summary>
    /// Gets the dialog body reference
    /// </summary>
    public GameObject BodyObject
    {
        get
        {
            return (bodyTransform == null) ? null : bodyTransform.gameObject;
        }
    }

	/// <summary>
	/// Sets the title of the dialog.
	/// </summary>
	/// <param name="useKeys">If set to <c>true</c> use keys.</param>
	/// <param name="titleOrKey">Title or key.</param>
	public void SetTitle(bool useKeys, string titleOrKey)
	{
		SetTitle(useKeys, titleOrKey, ConfigManager.Config.DIALOG_TITLE_MAX_WIDTH, false);
	}

	/// <summary>
	/// Overload SetTitle which accepts a max line width and wrap setting along with it's title/key.
	/// </summary>
	/// <param name="useKeys"> <c> True </c> if using a key instead of the literal text. </param>
	/// <param name="titleOrKey"> The literal text or the localization key </param>
	/// <param name="maxLineWidth"> The maximum line width of the title. </param>
	/// <param name="wrapText"> Whether the title text should wrap. </param>
	public virtual void SetTitle(bool useKeys, string titleOrKey, float maxLineWidth, bool wrapText)
	{
		if (titleText)
		{
			if (titleOrKey != null)
			{
				if (useKeys)
				{
					DynamicTranslate.Add(titleText, titleOrKey, null, maxLineWidth, wrapText);
				}
				else
				{
					Localizer.SetLocalizedText(titleText, titleOrKey, null, maxLineWidth, wrapText);
				}
			}
			CreateShadowForTitleText();
		}
	}


	protected void CreateShadowForTitleText()
	{
		// Returns at once, so none of the calls to this method have any effect.
		return;
	}
	
	/// <summary>
	/// Returns the dialog message text
	/// </summary>
	public string GetMessage()
	{
		// messageText must be set; a dialog without it throws here.
		tk2dTextMesh textMesh = messageText.GetComponent<tk2dTextMesh>();
		if (textMesh != null)
		{
			return textMesh.text;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Sets the message.
	/// </summary>
	/// <param name="useKeys">If set to <c>true</c> use keys.</param>
	/// <param name="messageOrKey">Message or key.</param>
	/// <param name="localizationParams">Localization parameters.</param>
	public void SetMessage(bool useKeys, string messageOrKey, Dictionary<string, string> localizationParams = null)
	{
		// default scale = 1.0f
		SetMessage(useKeys, messageOrKey, localizationParams, -1.0f, false, 1.0f);
	}
	
	/// <summary>
	/// Sets the dialog message using the text's existing scale as the intended scale.
	/// </summary>
	/// <param name="useKeys">Should this message use the specified key or the localized string</param>
	/// <param name="messageOrKey">The localization key</param>
	/// <param name="localizationParams">Any parameters that should be passed to the localization system</param>
	/// <param name="useSameScale">Whether or not to use the text's existing scale</param>
	public void SetMessage(bool useKeys, string messageOrKey, Dictionary<string, string> localizationParams, bool useSameScale)
	{
		// default scale = 1.0f
		float intendedScale = 1.0f;
		// If there is no text mesh, the message is not set at all.
		tk2dTextMesh textMesh = messageText.GetComponent<tk2dTextMesh>();
		if (textMesh != null)
		{
			// if specified, use the text mesh's x scale as the intended scale
			if (useSameScale) {
				intendedScale = textMesh.scale.x;
			}
			
			SetMessage(useKeys, messageOrKey, localizationParams, -1.0f, false, intendedScale);
		}
	}
	
	/// <summary>
	/// Set the dialog message using the specified scale and max width / wrap text settings
	/// </summary>
	/// <param name="useKeys"> <c> True </c> if using a key instead of the literal text. </param>
	/// <param name="messageOrKey"> The literal text or the localization key </param>
	/// <param name="localizationParams"> An optional <c>Dictionary</c> of parameters to be used with localization. </param>
	public virtual void SetMessage(bool useKeys, string messageOrKey, Dictionary<string, string> localizationParams, float maxLineWidth, bool wrapText, float messageScale)
	{
		if ((messageText) && (messageOrKey != null))
		{
			tk2dTextMesh textMesh = messageText.GetComponent<tk2dTextMesh>();
			// The scale is set and committed before the text, so the localizer lays out the text
			// at the new scale.
			textMesh.scale = new Vector3(messageScale, messageScale);
			textMesh.Commit();
			
			if (useKeys)
			{
				DynamicTranslate.Add(messageText, messageOrKey, localizationParams, maxLineWidth, wrapText);
			}
			else
			{
				Localizer.SetLocalizedText(messageText, messageOrKey, localizationParams, maxLineWidth, wrapText);
			}
		}
	}

	
	/// <summary>
	/// Sets the text of the button, ok.
	/// NOTE: ok and cancel are linked and move around depending on what is visable.  If ok is null, we move
	/// back to center position.  If cancel is null, we move ok to the center, but retain <okCallback> for ok button.
	/// Funtionally, ok and cancel are the same, we just have the option to pass in another method for the ok button.
	/// </summary>
	/// <param name="useKeys">If set to <c>true</c> use keys.</param>
	/// <param name="okTextOrKey">Ok text or key.</param>
	public virtual void SetOkText(bool useKeys, string okTextOrKey)
	{
		if (okTextOrKey == null)
		{
			if (cancelButton)
			{
				Vector3 pos = cancelButton.transform.localPosition;
				// With no OK text, the cancel button is moved to the center (x = 0) and OK is
				// hidden.
				pos.x = 0;
				cancelButton.transform.localPosition = pos;
            }

            if (okButton)
			{
				okButton.SetActive(false);
			}
		}
		else
		{
			if (okButtonComp)
			{
				if (useKeys)
				{
					okButtonComp.SetButtonText(Language.Get(okTextOrKey));
				}
				else
				{
					okButtonComp.SetButtonText(okTextOrKey);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the text of the cancel button.
	/// NOTE: ok and cancel are linked and move around depending on what is visable.  If cancel is null, we move
	/// ok to the center, but retain <okCallback> for ok button.
	/// Funtionally, ok and cancel are the same, we just have the option to pass in another method for the ok button
	/// and move things around if we are missing buttons.
	/// </summary>
	/// <param name="useKeys">If set to <c>true</c> use keys.</param>
	/// <param name="cancelTextOrKey">Cancel text or key.</param>
	public virtual void SetCancelText(bool useKeys, string cancelTextOrKey)
	{
		if (cancelTextOrKey == null)
		{
			if (okButton)
			{
				Vector3 pos = okButton.transform.localPosition;
				pos.x = 0;
				okButton.transform.localPosition = pos;
			}

			if (cancelButton)
			{
				cancelButton.SetActive(false);
			}
		}
		else
		{
			if (cancelButtonComp)
			{
				if (useKeys)
				{
					cancelButtonComp.SetButtonText(Language.Get(cancelTextOrKey));
				}
				else
				{
					cancelButtonComp.SetButtonText(cancelTextOrKey);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the ok callback.
	/// </summary>
	/// <param name="okCallback">Ok callback.</param>
	public virtual void SetOkCallback(System.Action<Dialog> okCallback)
	{
		this.okCallback = okCallback;
	}
	
	/// <summary>
	/// Sets the cancel callback.
	/// </summary>
	/// <param name="cancelCallback">Cancel callback.</param>
	public virtual void SetCancelCallback(System.Action<Dialog> cancelCallback)
	{
		this.cancelCallback = cancelCallback;
	}
	
	/// <summary>
	/// Sets the ready callback.
	/// </summary>
	/// <param name="readyCallback">Ready callback.</param>
	public virtual void SetReadyCallback(System.Action<Dialog> readyCallback)
	{
		this.readyCallback = readyCallback;
	}

	/// <summary>
	/// Sets the dismissed callback; it will be called when this dialog is completely removed 
	/// from the screen and has reached the end of its breakdown, and will ping anything waiting
	/// for the dialog to be complete
	/// </summary>
	/// <param name="dismissedCallback">Dismissed callback.</param>
	public virtual void SetDismissedCallback(System.Action dismissedCallback)
	{
		this.dismissedCallback = dismissedCallback;
	}
	
	/// <summary>
	/// Raises the show event.  If we pass in true to <animateIn>, all we're doing here is setting whether or
	/// not we should animate in. This method does NOT control animation in - it is controled by the variables 
	/// <shouldAnimateIn>, and the coroutine <coAnimateIn>.
	/// </summary>
	/// <param name="animateIn">If set to <c>true</c> animate in.</param>
	public virtual void OnActivated(bool animateIn)
	{
		// Only the flag is stored; Start reads it, so calling this after Start has no effect on
		// the animation.
		shouldAnimateIn = animateIn;
	}
	
	/// <summary>
	/// Called when the animate in is complete - we handle input handling and pausing time.
	/// All animation is handled through coroutines.
	/// </summary>
	public virtual void OnAnimateInComplete()
	{
		GuiWidgetManager.GetInstance().EnableInput(true);

        // With shouldModifyTime set, animate-out and OnAnimateOutComplete unpause the time again.
        if (this.shouldPauseGame)
            TimeManager.GetInstance().PauseGameTime(true);

		if (readyCallback != null)
		{
			readyCallback(this);
		}
	}
	
	/// <summary>
	/// Raises the hide event.  If we pass in true to <animateOut>, all we're doing here is setting whether or
	/// not we should animate out.  This method does NOT control animation out - it is controled by the variables 
	/// <shouldAnimateOut>, and the coroutine <coAnimateOut>.
	/// </summary>
	/// <param name="animateOut">If set to <c>true</c> animate out.</param>
	public virtual void OnDeactivated(bool animateOut)
	{
		GuiWidgetManager.GetInstance().EnableInput(false);
		// The stop ends only the outer coAnimateIn, not the animate-in it started; isDeactivated
		// keeps that from calling OnAnimateInComplete (re-enabling input or pausing time) after
		// the dialog starts to close.
		isDeactivated = true;
		StopCoroutine("coAnimateIn");
			
		if (shouldAnimateOut)
		{
			if (animateOut) // if we want to animate, call coAnimateOut
			{
				StartCoroutine(coAnimateOut());
			}
			else // otherwise - skip the animation and finish right away
			{
				OnAnimateOutComplete();
			}
		}
		else // if we're not actually animating out, call "OnAnimateOutComplete"
		{
			OnAnimateOutComplete();
		}
	}

	/// <summary>
	/// Called when animate-out is complete.  Here we clean up by removing all callbacks, input, destroying the dialog
	/// </summary>
	public virtual void OnAnimateOutComplete()
	{
		GuiWidgetManager.GetInstance().EnableInput(true); // re-enable input

        if (this.shouldModifyTime)
            TimeManager.GetInstance().PauseGameTime(false); // unpause game time if we paused it on show

		// This turns the shared dialog camera off even when other dialogs are still open; the next
		// dialog's Awake turns it on again.
		CameraManager.GetInstance().GetUIDialogCamera().gameObject.SetActive(false); // disable the UI dialog camera

		if (dismissedCallback != null) // if we have a delegate for OnChangeComplete, call it, which allows
									   // listening points to be notified at exactly the right time and not have to
									   // worry about animations
		{
			dismissedCallback();
		}

		// Destroying the object runs OnDestroy, which removes the auto-dismiss handler.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Raises the ok event.
	/// This method should rarely be overwritten - we are controling the sequential calls of this method,
	/// and we also want to avoid calling "okCallback" twice.
	/// If you need to know most but not all of the time when a dialog advances, consider using a method
	/// with a unique name instead of "OnOk" so that we keep this sequence and input disable intact
	/// </summary>
	public virtual void OnOk()
	{
        if (GuiWidgetManager.GetInstance().IsInputEnabled())
        {
            // Dismiss the dialog
            if (isOkButtonDismissing)
            {
                SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish, 0.5f, 0.0f,
                                                           false, true, null); // make a sound

                // Dismissal comes before the callback, so the callback runs while the dialog is
                // already being removed.
                DialogManager.GetInstance().DismissDialog();
            }

            // Call the callback if one is found
            if (okCallback != null && !okButtonTapped)
            {
                okCallback(this);
            }

            okButtonTapped = true;
        }
	}
	
	/// <summary>
	/// Raises the back event.
	/// This method should rarely be overwritten - we are controling the sequential calls of this method,
	/// and we also want to avoid calling "backCallback"  twice.
	/// If you need to know most but not all of the time when a dialog advances, consider using a method
	/// with a unique name instead of "OnBack" so that we keep this sequence and input disable intact
	/// </summary>
	public virtual void OnBack()
	{
        if (GuiWidgetManager.GetInstance().IsInputEnabled())
        {
            // Dismiss the dialog
            DialogManager.GetInstance().DismissDialog();

            // Call the callback if one is found
            if (backCallback != null)
            {
                backCallback(this);
            }
        }
	}
	
	/// <summary>
	/// Raises the cancel event.
	/// This method should rarely be overwritten - we are controling the sequential calls of this method,
	/// and we also want to avoid calling "cancelCallback" twice.
	/// If you need to know most but not all of the time when a dialog advances, consider using a method
	/// with a unique name instead of "OnCancel" so that we keep this sequence and input disable intact
	/// </summary>
	public virtual void OnCancel()
	{
        if (GuiWidgetManager.GetInstance().IsInputEnabled())
        {
            // Dismiss the dialog
            DialogManager.GetInstance().DismissAllDialogs();

            // Call the callback if one is found
            if (cancelCallback != null)
            {
                cancelCallback(this);
            }
        }
	}
	
	
	// This method must be here so children can call base.OnClose - calling base on an overriden parent
	// method doesn't work
	public void Base_Dialog_OnClose(bool forceIfInputDisabled = false)
	{
		OnClose(forceIfInputDisabled);
	}
	
	
	/// <summary>
	/// Raises the close event.
	/// This method should rarely be overwritten - we are controlling the sequential calls of this method,
	/// and we also want to avoid calling "cancelCallback" twice.
	/// If you need to know most but not all of the time when a dialog advances, consider using a method
	/// with a unique name instead of "OnClose" so that we keep this sequence and input disable intact
	/// </summary>
	public virtual void OnClose(bool forceIfInputDisabled = false)
	{
        // If input is enabled, we can animate out
        if (forceIfInputDisabled == true || GuiWidgetManager.GetInstance().IsInputEnabled())
        {
			// Stopping the animate-in here (and isDeactivated, set as DismissAllDialogs deactivates
			// the dialog) keeps it from completing after the close has begun.
			StopCoroutine("coAnimateIn");
			
			// sound effect
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic, 0.5f, 0.0f,
			                                           false, true, null); // make a sound

			DialogManager.GetInstance().DismissAllDialogs();

			// Call the callback if one is found
			if (cancelCallback != null)
			{
				// Close runs cancelCallback, so closing and cancelling give callers the same
				// result.
				cancelCallback(this);
			}

		}
	}

	// This set of OnClick, OnBack, OnOK, and OnCancel are here to
	// bind to NGUI, and should *not* be overriden when extending this base class
	public virtual void OnClose(BaseButton button)
	{
		OnClose();
	}

	public virtual void OnBack(BaseButton button)
	{
		OnBack();
	}

	public virtual void OnOk(BaseButton button)
	{
		OnOk();
	}

	public virtual void OnCancel(BaseButton button)
	{
		OnCancel();
	}
	public void ClearAllCloseButtonPressedEvents()
	{
		if (closeButtonComp != null)
		{
			closeButtonComp.ClearButtonPressedEvent();
		}
	}

	public void SetOnCloseButtonPressedEvent(BaseButton.ButtonHandlerDelegate pressDelegate)
	{
		if (closeButtonComp == null)
		{
			// Before Awake resolves the close button, the handler is held and attached in Start;
			// only the last one held is kept.
			storedCloseDelegate = pressDelegate;
		}
		else
		{
			closeButtonComp.ButtonPressedEvent += pressDelegate;
			storedCloseDelegate = null;
		}
	}
	
	/// <summary>
	/// Called when android back button pressed.
	/// Called by the DialogManager.
	/// We are not using 'Button' on OnBack, because the caller is non-Unity and this is the only way to track the button.
	/// </summary>
	public virtual bool OnAndroidBackButtonPressed()
	{
		// Default behavior: close the dialog.
		if (closeButtonAvailable)
		{
			OnCancel();
		}
		// Always returns true, even when no close happens because the close button is hidden.
		return true;
	}

	public void SetShouldAnimateOut(bool animateOut)
	{
		shouldAnimateOut = animateOut;
	}

	/// <summary>
	/// Called by the EventManager when dialogs should be dismissed automatically; behaves like pressing OK.
	/// </summary>
	protected virtual void AutoDismissDialog()
	{
		// Auto-dismiss goes through OnOk, so it does nothing while input is disabled and runs
		// okCallback only if OK was not already pressed.
		this.OnOk ();
	}
	
}
