using UnityEngine;

/// <summary>
/// Dialog that shows a reward's name, location, scrolling description and terms, and gates the next
/// button on the accept-terms checkbox or the level lock. Setters called before Awake has run store
/// their value in the matching m_stored field, and Start applies it.
/// </summary>
public class RewardDescAndTermsDialog : Dialog
{
	#region Init
	[SerializeField] private Slider m_slider;														// Most info box text is here.
	private GameObject m_sliderUiObj = null;
	
	// Scrolling text.
	private tk2dTextMesh m_rewardDescText;
	/// <summary>
	/// Null means nothing is pending. Start only applies stored values that are non-null, so
	/// storing null is the same as storing nothing.
	/// </summary>
	private string m_storedRewardDescText = null;													// Reward description.
	private tk2dTextMesh m_rewardTermsText;
	private string m_storedRewardTermsText = null;													// Reward terms.
	private tk2dTextMesh m_moreInfoText;
	/// <summary>
	/// Only this value decides whether Start shows the more-info section. The stored link text and
	/// url are used only alongside it.
	/// </summary>
	private string m_storedMoreInfoText = null;														// Reward additional information display text. 
	private HyperLinkText m_moreInfoLink;
	private string m_storedMoreInfoLinkUrl = null;													// Reward additional information link.
	private string m_storedMoreInfoLinkText = null;													// Reward additional information link text.
	private HyperLinkText m_fullMyVegasTermsLink;
	
	// Outside the scrolling box.
	private tk2dTextMesh m_rewardNameText;															// Reward name.
	private string m_storedRewardNameText = null;													// Reward name (stored).
	private tk2dTextMesh m_rewardLocationText;														// Reward location.
	private string m_storedRewardLocationText = null;												// Reward location (stored).
	
	// Accept terms and level lock section.
	private GameObject m_acceptTermsObj;
	private GameObjectCheckbox m_acceptTermsCheckbox;
	private GameObject m_levelLockInfoObj;															// Displayed when player does not meet level requirement.
	private VIPIcon m_levelLockIcon;
	
	// Button.
	private ScalingButton m_nextButton;																// Button to proceed to the next step.
	private string m_storedNextButtonText = null;													// Button text (stored).
	private BaseButton.ButtonHandlerDelegate m_storedNextButtonDelegate = null;						// Button delegate (stored).
	
	#endregion
	
	#region Mono Behavior methods
	/// <summary>
	/// Each lookup below assumes the child exists under BodyObject. A renamed prefab child fails
	/// here, before any setter can run.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		// Set up object references.
		m_rewardNameText = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "RewardNameText").GetComponent<tk2dTextMesh>();
		m_rewardLocationText = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "RewardLocationText").GetComponent<tk2dTextMesh>();
		m_nextButton = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "NP-nextButton").GetComponent<ScalingButton>();
		m_acceptTermsObj = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "AcceptTerms");
		m_acceptTermsCheckbox = GameObjectUtils.GetChildGameObjectByName(m_acceptTermsObj, "NP-acceptTermsCheckbox").GetComponent<GameObjectCheckbox>();
		m_levelLockInfoObj = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "LevelLockInfo");
		m_levelLockIcon = GameObjectUtils.GetChildGameObjectByName(m_levelLockInfoObj, "VIPIcon").GetComponent<VIPIcon>();
	
		// Scrolling area object references.
		GameObject scrollArea = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "InnerTextScrollArea");
		m_slider = GameObjectUtils.GetChildGameObjectByName(scrollArea, "Slider").GetComponent<Slider>();
		// The texts live under Slider/anchor/ui, so moving the slider's UI moves them together.
		// Start and OnDeactivated toggle this object.
		m_sliderUiObj = GameObjectUtils.GetChildGameObjectByName(GameObjectUtils.GetChildGameObjectByName(m_slider.gameObject, "anchor"), "ui");
		m_rewardDescText = GameObjectUtils.GetChildGameObjectByName(m_sliderUiObj, "RewardDescText").GetComponent<tk2dTextMesh>();
		m_rewardTermsText = GameObjectUtils.GetChildGameObjectByName(m_sliderUiObj, "RewardTermsText").GetComponent<tk2dTextMesh>();
		m_moreInfoText = GameObjectUtils.GetChildGameObjectByName(m_sliderUiObj, "MoreInfoText").GetComponent<tk2dTextMesh>();

		// Additional Info is hidden until set.
		m_moreInfoText.gameObject.SetActive(false);
		m_moreInfoLink = GameObjectUtils.GetChildGameObjectByName(m_sliderUiObj, "NP-moreInfoLink").GetComponent<HyperLinkText>();
		m_moreInfoLink.gameObject.SetActive(false);
		
		m_fullMyVegasTermsLink = GameObjectUtils.GetChildGameObjectByName(m_sliderUiObj, "NP-fullMyVegasTermsLink").GetComponent<HyperLinkText>();
		// Fixed label and url for the general terms link. They are set once and never changed by
		// this class.
		m_fullMyVegasTermsLink.SetHyperLink("rewards.example/terms-of-service/", "http://www.rewards.example/terms-of-service/");
	}
	
	/// <summary>
	/// The steps here run in order: stored values are applied, then the layout is computed, then
	/// the mask is built, and the slider UI is hidden last so its position is already right when
	/// OnAnimateInComplete shows it.
	/// </summary>
	protected override void Start()
	{
		// The button in this dialog is not always enabled.
		m_nextButton.SetButtonEnabled(false);
		
		// Listen to the level up terms section for changes.
		m_acceptTermsCheckbox.OnCheckboxModifiedEvent += OnTermsAcceptCheckboxModified;
		
		// Set any data that was stored before initiliation.
		if (m_storedNextButtonDelegate != null)
		{
			// Applying the delegate clears any handlers already on the button, so the stored
			// delegate replaces them rather than adding to them.
			SetOnNextButtonPressedEvent(m_storedNextButtonDelegate);
		}
		
		if (m_storedNextButtonText != null)
		{
			SetNextButtonText(m_storedNextButtonText);
		}
		
		if (m_storedRewardDescText != null)
		{
			SetRewardDescriptionText(m_storedRewardDescText);
		}
		
		if (m_storedRewardTermsText != null)
		{
			SetRewardTermsText(m_storedRewardTermsText);
		}
		
		if (m_storedRewardNameText != null)
		{
			SetRewardNameText(m_storedRewardNameText);
		}
		
		if (m_storedRewardLocationText != null)
		{
			SetRewardLocationText(m_storedRewardLocationText);
		}
		
		if (m_storedMoreInfoText != null)
		{
			// The link text and url come from the same stored fields. If they were never stored
			// they may be null here.
			DisplayMoreInfoSection(m_storedMoreInfoText, m_storedMoreInfoLinkText, m_storedMoreInfoLinkUrl);
		}
				
		// This runs after all texts are set, so the bounds it reads include the final text sizes.
		UpdateDialogLayout();
		
		// Configure the dialog mask
		GameObject scrollingMaskObj = GameObjectUtils.GetChildGameObjectByName(this.BodyObject, "InnerTextScrollArea/InnerTextBackground");
		DialogMask mask = scrollingMaskObj.AddComponent<DialogMask>();
		
		// The delegate runs once the mask object exists. It parents the mask under this dialog,
		// pushes it to z 1 and puts it on the dialog UI layer so it clips the scroll area.
		StartCoroutine(mask.coCreate(DialogMask.AnchorType.DIALOG, 0.0f, 0.0f, 0.0f, 5.0f, new Vector3(), delegate(GameObject maskGO)				
		{						
			maskGO.name = "UIDialogMask";
			maskGO.transform.parent = mask.transform;
			maskGO.transform.localPosition = new Vector3(maskGO.transform.localPosition.x, maskGO.transform.localPosition.y, 1.0f);															
			CameraUtils.SetLayerRecursively(maskGO, CommonConfig.LAYER_INDEX_UIDDIALOG);
		}));
		
		// The slider updates the UI objects positions but does not
		// def them since the scroll range is not synched with the
		// dialog animation. Deactivate the main UI object initially
		// until dialog has finished animating. OnAnimateFinished()
		// activates the UI object.
		m_sliderUiObj.SetActive(false);
		
		base.Start();
	}
	
	// Overridden onAnimateInComplete function that is called when the Slider's dialog has finished animating in.
	public override void OnAnimateInComplete ()
	{
		// Turn the slider UI back on since the dialog has finished animating.
		m_sliderUiObj.SetActive(true);
		
		base.OnAnimateInComplete ();
	}	

	/// <summary>
	/// Called when the dialog has been deactivated.
	/// </summary>
	/// <param name="playCloseAnimation">If set to <c>true</c> play close animation.</param>
	public override void OnDeactivated( bool playCloseAnimation )
	{
		// Hide the slider UI while the dialog is deactivated.
		m_sliderUiObj.SetActive(false);
		
		base.OnDeactivated( playCloseAnimation );
	}
	#endregion
	
	#region Event Handlers
	/// <summary>
	/// Revalidates the input when the accept terms checkbox changes.
	/// </summary>
	private void OnTermsAcceptCheckboxModified(CheckboxBase checkbox)
	{
		// Re-evaluates the next button from the checkbox state.
		ValidateDataInput();
	}
	#endregion
	
	#region Public API
	
	/// <summary>
	/// Sets the handler called when the next button is pressed.
	/// </summary>
	/// <param name='pressDelegate'> Handler for the next button. </param>
	public void		SetOnNextButtonPressedEvent(BaseButton.ButtonHandlerDelegate pressDelegate)
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_nextButton)
		{
			// Here the button does not exist yet, so Start hooks the delegate up later.
			m_storedNextButtonDelegate = pressDelegate;
		}
		else
		{
			// Clearing first keeps repeated calls from stacking handlers, so only the last
			// delegate fires.
			m_nextButton.ClearButtonPressedEvent();											// Remove any previous event handlers.
			m_nextButton.ButtonPressedEvent += pressDelegate;
			m_storedNextButtonDelegate = null;												// There is no function being stored.
		}
	}
	
	/// <summary>
	/// Sets the reward description text.
	/// </summary>
	/// <param name='text'> Message to display as the reward description. </param>
	public void 	SetRewardDescriptionText(string text) 
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_rewardDescText)
		{
			m_storedRewardDescText = text;
		}			
		else
		{			
			tk2dTextMeshUtils.SetText(m_rewardDescText, text);
			m_storedRewardDescText = null;													// There is no string being stored.
			
			// Update slide area layout for new text that was added.
			UpdateSlideAreaLayout();
		}
	}

	/// <summary>
	/// Sets the reward terms text.
	/// </summary>
	/// <param name='text'> Message to display as the reward terms. </param>
	public void 	SetRewardTermsText(string text) 
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_rewardTermsText)
		{
			m_storedRewardTermsText = text;
		}			
		else
		{
			tk2dTextMeshUtils.SetText(m_rewardTermsText, text);
			m_storedRewardTermsText = null;													// There is no string being stored.
			
			// Update slide area layout for new text that was added.
			UpdateSlideAreaLayout();
		}
	}
	
	/// <summary>
	/// Sets the reward name text.
	/// </summary>
	/// <param name='text'> The reward name. </param>
	public void 	SetRewardNameText(string text) 
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_rewardNameText)
		{
			m_storedRewardNameText = text;
		}			
		else
		{
			tk2dTextMeshUtils.SetText(m_rewardNameText, text); 
			m_storedRewardNameText = null;													// There is no string being stored.
		}
	}
	
	/// <summary>
	/// Sets the reward location text.
	/// </summary>
	/// <param name='text'> The reward location. </param>
	public void 	SetRewardLocationText(string text) 
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_rewardLocationText)
		{
			m_storedRewardLocationText = text;
		}			
		else
		{
			tk2dTextMeshUtils.SetText(m_rewardLocationText,text); 
			m_storedRewardLocationText = null;												// There is no string being stored.
		}
	}
	
	/// <summary>
	/// Sets the text that appears on the dialog's button.
	/// </summary>
	/// <param name='text'> Text displayed on the dialog's button. </param>
	public void SetNextButtonText(string text)
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_nextButton)
		{
			m_storedNextButtonText = text;
		}			
		else
		{
			m_nextButton.SetButtonText(text);
			m_storedNextButtonText = null;													// There is no string being stored.
		}		
	}
	
	/// <summary>
	/// Displays the section for additional information about the reward.
	/// </summary>
	/// <param name='moreInfoText'> Sets the message to display as the reward's additional information text. </param>
	public void DisplayMoreInfoSection(string moreInfoText, string linkLabel, string urlLink)
	{		
		SetMoreInfoText(moreInfoText);
		SetMoreInfoHyperLink(linkLabel, urlLink);
		
		// Before Awake these fields are null, so the setters above only store their values and
		// Start shows the section later.
		if (null == m_moreInfoText)
		{
			return;
		}
		m_moreInfoText.gameObject.SetActive(true);
		m_moreInfoLink.gameObject.SetActive(true);
		UpdateSlideAreaLayout();
	}
	
	/// <summary>
	/// Hides the section for additional information about the reward.
	/// </summary>
	public void HideMoreInfoSection()
	{
		m_moreInfoText.gameObject.SetActive(false);
		m_moreInfoLink.gameObject.SetActive(false);
		
		UpdateSlideAreaLayout();
	}
	
	/// <summary>
	/// Sets the hyperlink for the reward's additional information section.
	/// </summary>
	/// <param name='linkLabel'> The link label for the reward's additional information.</param>
	/// <param name='urlLink'> The url link for the reward's additional information. </param>
	private void SetMoreInfoHyperLink(string linkLabel, string urlLink)
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_moreInfoLink)
		{
			m_storedMoreInfoLinkText = linkLabel;
			m_storedMoreInfoLinkUrl = urlLink;
		}			
		else
		{
			m_moreInfoLink.SetHyperLink(linkLabel, urlLink);
		}
	}
	
	/// <summary>
	/// Sets the message for the reward's additional information section.
	/// </summary>
	/// <param name='text'> The detail message for the reward's additional information. </param>
	private void SetMoreInfoText(string text)
	{
		// Update now if we are initialized, otherwise delay to Start().
		if (null == m_moreInfoText)
		{
			m_storedMoreInfoText = text;
		}
		else
		{
			tk2dTextMeshUtils.SetText(m_moreInfoText, text);
		}
	}
	#endregion
	/// <summary>
	/// Called when textfield modified.
	/// </summary>
	/// <param name="textfield">Input Textfield.</param>
	private void OnTextfieldModified(InputTextfield textfield)
	{
		ValidateDataInput();
	}
	
	/// <summary>
	/// The button is enabled exactly when the checkbox is ticked. This overrides what
	/// SetLevelLockInfo set.
	/// </summary>
	private void ValidateDataInput()
	{
		// Enable button only when all the input is valid.
		if (m_acceptTermsCheckbox.IsChecked)
		{
			m_nextButton.SetButtonEnabled(true);
		}
		else
		{
			m_nextButton.SetButtonEnabled(false);
		}
	}
	#region UI Sizing functions.
	private const int const_SCROLLING_ELEMENT_Y_SPACING = 20;							// The amount of spacing (in pixels) between the terms text and the bottom of the box. Used to enable down scrolling.
	private const int const_SCROLLING_INPUT_TEXT_SECTION_Y_SPACING = 50;
	
	private void UpdateDialogLayout()
	{
		UpdateSlideAreaLayout();
	}

	/// <summary>
	/// Stacks the content top-down as description, optional link and more-info text, then terms,
	/// then the full-terms link. Each item's y comes from the bounds of the one above it, read in
	/// world space. For example, with a visible height of 300 and content of 500, the slider gets a
	/// range of 200.
	/// </summary>
	private void UpdateSlideAreaLayout()
	{
		Bounds rewardTextBounds = GameObjectUtils.GetGameObjectBounds(m_rewardDescText.gameObject);
		
		// Find out the bottom boundary of the slide control. Starting with the origin point of the list collider we calculate its height base on the scaling factor of the game object and half of the size.
		Vector3 sliderTopPosition = m_slider.gameObject.transform.TransformPoint(0.0f, m_slider.SliderCollider.center.y + m_slider.SliderCollider.size.y / 2.0f, 0.0f);
		Vector3 sliderBottomPosition = m_slider.gameObject.transform.TransformPoint(0.0f, m_slider.SliderCollider.center.y - m_slider.SliderCollider.size.y / 2.0f, 0.0f);
		float visibleRegion = Mathf.Abs(sliderTopPosition.y - sliderBottomPosition.y);

		// If additional info is being displayed, we need to adjust the terms scroll position to be located after the additional info object
		// to make room for it. Else, place the terms right after the reward description and extend the slide region.
		Bounds termsBounds;
		if (m_moreInfoText.gameObject.activeInHierarchy)
		{
			// Access additional information link object bounds and set its position to be directly below reward description object.
			Bounds moreInfoLinkBounds = GameObjectUtils.GetGameObjectBounds(m_moreInfoLink.gameObject);	
			Vector3 formerPosition = m_moreInfoLink.gameObject.transform.position;
			// The link is placed 20 units below the bottom edge of the description, using center
			// minus extents.
			Vector3 linkPosition = m_rewardDescText.gameObject.transform.TransformPoint(0.0f, rewardTextBounds.center.y - rewardTextBounds.extents.y - const_SCROLLING_ELEMENT_Y_SPACING, 0.0f);
			m_moreInfoLink.gameObject.transform.position = new Vector3(formerPosition.x, linkPosition.y, formerPosition.z);
		
			//Access additional Info message object bounds and set position to be directly below the additional information link object.
			Bounds moreInfoBounds = GameObjectUtils.GetGameObjectBounds(m_moreInfoText.gameObject);
			Vector3 formerInfoPosition = m_moreInfoText.gameObject.transform.position;
			Vector3 infoPosition = m_moreInfoLink.gameObject.transform.TransformPoint(0.0f, moreInfoLinkBounds.center.y - moreInfoLinkBounds.extents.y - const_SCROLLING_ELEMENT_Y_SPACING, 0.0f);
			m_moreInfoText.gameObject.transform.position = new Vector3(formerInfoPosition.x, infoPosition.y, formerInfoPosition.z);

			// Access terms & condition object bounds and set its position to be directly below the additional information message object.
			termsBounds = GameObjectUtils.GetGameObjectBounds(m_rewardTermsText.gameObject);
			Vector3 formerTermPosition = m_rewardTermsText.gameObject.transform.position;
			Vector3 termPosition = m_moreInfoText.gameObject.transform.TransformPoint(0.0f, moreInfoBounds.center.y - moreInfoBounds.extents.y - const_SCROLLING_ELEMENT_Y_SPACING, 0.0f);
			m_rewardTermsText.gameObject.transform.position = new Vector3(formerTermPosition.x, termPosition.y, formerTermPosition.z);
		}
		else 
		{
			// Access reward terms object bounds and set its position to be directly below the reward description object.
			termsBounds = GameObjectUtils.GetGameObjectBounds(m_rewardTermsText.gameObject);
			Vector3 formerTermPosition = m_rewardTermsText.gameObject.transform.position;
			Vector3 termPosition = m_rewardDescText.gameObject.transform.TransformPoint(0.0f, rewardTextBounds.center.y - rewardTextBounds.extents.y - const_SCROLLING_ELEMENT_Y_SPACING, 0.0f);
			m_rewardTermsText.gameObject.transform.position = new Vector3(formerTermPosition.x, termPosition.y, formerTermPosition.z);
		}
		
		// Access My Vegas doc link object bounds and set its position to be below the terms & condition object.
		Bounds myVegasTermsBounds = GameObjectUtils.GetGameObjectBounds(m_fullMyVegasTermsLink.gameObject);	
		Vector3 myVegasFormerPosition = m_fullMyVegasTermsLink.gameObject.transform.position;
		// The full-terms link is placed with no added spacing below the terms.
		Vector3 myVegasPosition = m_rewardTermsText.gameObject.transform.TransformPoint(0.0f, termsBounds.center.y - termsBounds.extents.y, 0.0f);
		m_fullMyVegasTermsLink.gameObject.transform.position = new Vector3(myVegasFormerPosition.x, myVegasPosition.y, myVegasFormerPosition.z);
				
		// Find the limit on how much you can scroll based on the top edge of the description bounding box
		// and the bottom edge of the terms link.
		sliderTopPosition = m_rewardDescText.gameObject.transform.TransformPoint(0.0f, rewardTextBounds.center.y + rewardTextBounds.extents.y - m_rewardDescText.transform.localPosition.y, 0.0f);
		// The bottom uses the full size rather than the extents, so one extra half-height of
		// margin sits below the link.
		sliderBottomPosition = m_fullMyVegasTermsLink.gameObject.transform.TransformPoint(0.0f, myVegasTermsBounds.center.y - myVegasTermsBounds.size.y, 0.0f);
		float scrollingRegion = Mathf.Abs(sliderTopPosition.y - sliderBottomPosition.y);
		
		// If the scroll region size is smaller or equal to the visible region of the slider then the slider is not necessary so just disable it.
		// Otherwise update the slider settings for the new scroll region size, which is the entire body of the text - visible region, set it to slidable.
		if (scrollingRegion <= visibleRegion)
		{
			// If the content fits, scrolling is turned off and the existing UI bounds are left as
			// they are.
			m_slider.SetSlideable(false);
		}
		else
		{
			m_slider.SetUIAnchorPosition (new Vector3(0.0f, 0.0f, 0.0f));
			// Only the bottom bound is given, which is the overflow beyond the visible area.
			// Scrolling always starts from the top anchor.
			m_slider.SetUIBounds(0.0f, 0.0f, 0.0f, scrollingRegion - visibleRegion);
			m_slider.SetSlideable(true);
		}
	}	
	#endregion	

	/// <summary>
	/// Determine whether the reward being displayed is available to the player based on their current level, and display the appropriate UI.
	/// </summary>
	public void SetLevelLockInfo(bool isUnlockedForPlayer, int levelUnlocks)
	{
		// If open to player, then hide the level tile and level up toggle and show the next button.
		if (isUnlockedForPlayer)
		{			
			m_levelLockInfoObj.SetActive(false);
			// Enables the button only if the checkbox is ticked. The next change to the
			// checkbox re-applies ValidateDataInput.
			ValidateDataInput();
			
			m_acceptTermsObj.SetActive(true);
		}
		// Else, show level information and hide the next button.
		else
		{
			m_acceptTermsObj.SetActive(false);
			m_nextButton.SetButtonEnabled(false);
			
			m_levelLockInfoObj.SetActive(true);
			m_levelLockIcon.SetLevel(levelUnlocks);
		}
	}
}
