using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Facebook.Unity;
using DorveRo.Social;
using DorveRo.Network;
using DorveRo.Network.Models.Error;
using DorveRo.Analytics;

using DorveRo.Segmentation;

/// <summary>
/// Dialog that manager the Reward Details purchase pop-up
/// </summary>
public class RewardPurchaseDialogShell : Dialog
{
    public enum RewardPurchaseDialogStateEnum
    {
	    Undefined = 0,
	    DescAndTermsOverview,	
	    FullDesc,
	    RewardTerms,
	    UserDataEntry,
	    PurchaseConfirmed
    }

    /// <summary>
    /// The selected reward being displayed
    /// </summary>
	private IAvailableReward m_selectedReward = null;

	/// <summary>
	/// the details of the selected reward being displayed
	/// </summary>
	private IAvailableRewardDetails m_selectedRewardDetails = null;

	/// <summary>
	/// callback for klearing teh selected reward ( to make dialog work with out going back to rewards wallet)
	/// </summary>
	private System.Action	m_clearSelectedRewardCallback = null;
	
	/// <summary>
	/// text fields
	/// </summary>
	private tk2dTextMesh	m_rewardNameText = null;
	private tk2dTextMesh	m_rewardLocationText = null;
	
	/// <summary>
	/// reward image
	/// </summary>
	private GameObject m_rewardImagePlane = null;
	private Slider	m_slider = null;

	private RewardPurchaseDialogStateEnum m_dialogState = RewardPurchaseDialogStateEnum.Undefined;

	private GameObject				m_acceptTermsObj = null;
	private GameObjectCheckbox		m_acceptTermsCheckbox = null;
	private GameObject				m_levelLockInfoObj = null;
	private VIPIcon					m_levelLockIcon = null;
	private tk2dSprite				m_nextButtonLock = null;
	private tk2dSprite				m_buyButtonLock = null;

	private ScalingButton			m_nextButton = null;
	private ScalingButton			m_soldOutButton = null;
	private RewardDescAndTermsOverviewContent	m_rewardDescAndTermsOverviewContent = null;
	private ScalingButton			m_purchaseButton = null;
	private RewardUserDataEntryContent	m_dataEntryContent = null;
	private ScalingButton			m_gotoWalletButton = null;
	private RewardPurchaseConfirmedContent	    m_purchaseConfirmedContent = null;
	private ScalingButton			m_backButton = null;
	private RewardFullDescContent	m_fullDescContent = null;
	private RewardTermsContent		m_rewardTermsContent = null;

	private Vector3					fullDescContent_OriginalPosition;
	private Vector3					dataEntryContent_OriginalPosition;
	private Vector3					rewardTermsContent_OriginalPosition;
	private Vector3					purchaseConfirmedContent_OriginalPosition;
	private Vector3					rewardDescAndTermsOverviewContent_OriginalPosition;

	/// <summary>
	/// Unity awake message
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// get references to text fields
		m_rewardNameText = GameObjectUtils.GetChildGameObjectByName( BodyObject, "SharedShell/RewardNameText" ).GetComponent<tk2dTextMesh>();
		m_rewardLocationText = GameObjectUtils.GetChildGameObjectByName( BodyObject, "SharedShell/RewardLocationText" ).GetComponent<tk2dTextMesh>();	
		
		// get reference to reward image plane
		m_rewardImagePlane = GameObjectUtils.GetChildGameObjectByName( BodyObject, "SharedShell/RewardImage/RewardImagePlane" );
		m_slider = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextScrollArea/Slider").GetComponent<Slider>();

		//desc overview
		m_acceptTermsObj = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/AcceptTerms");
		m_acceptTermsCheckbox = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/AcceptTerms/NP-acceptTermsCheckbox").GetComponent<GameObjectCheckbox>();
		m_levelLockInfoObj = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/LevelLockInfo");
		m_levelLockIcon = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/LevelLockInfo/VIPIcon").GetComponent<VIPIcon>();
		m_nextButtonLock = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/LevelLockInfo/NextButtonLockIcon").GetComponent<tk2dSprite>();
		m_buyButtonLock = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/LevelLockInfo/BuyButtonLockIcon").GetComponent<tk2dSprite>();
		m_nextButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/NP-nextButton").GetComponent<ScalingButton>();
		m_soldOutButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardDescAndTermsOverviewShell/SoldOutButton").GetComponent<ScalingButton>();
		m_rewardDescAndTermsOverviewContent = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextScrollArea/Slider/anchor/ui/RewardDescAndTermsOverviewContent").GetComponent<RewardDescAndTermsOverviewContent>();

		//purchase button for overview an terms and data entry
		m_purchaseButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardPurchaseShell/BuyButton").GetComponent<ScalingButton>();

		//data entry content
		m_dataEntryContent = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextScrollArea/Slider/anchor/ui/RewardUserDataEntryContent").GetComponent<RewardUserDataEntryContent>();

		//wallet buton for confirm
		m_gotoWalletButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "PurchaseConfirmedShell/NP-walletButton").GetComponent<ScalingButton>();
		m_purchaseConfirmedContent = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextScrollArea/Slider/anchor/ui/RewardPurchaseConfirmedContent").GetComponent<RewardPurchaseConfirmedContent>();

		//back button
		m_backButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardFullDescAndTermsShell/NP-backButton").GetComponent<ScalingButton>();

		//content
		m_fullDescContent = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextScrollArea/Slider/anchor/ui/RewardFullDescContent").GetComponent<RewardFullDescContent>();
		m_rewardTermsContent = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextScrollArea/Slider/anchor/ui/RewardTermsContent").GetComponent<RewardTermsContent>();

		fullDescContent_OriginalPosition = m_fullDescContent.transform.localPosition;
		dataEntryContent_OriginalPosition = m_dataEntryContent.transform.localPosition;
		rewardTermsContent_OriginalPosition = m_rewardTermsContent.transform.localPosition;
		purchaseConfirmedContent_OriginalPosition = m_purchaseConfirmedContent.transform.localPosition;
		rewardDescAndTermsOverviewContent_OriginalPosition = m_rewardDescAndTermsOverviewContent.transform.localPosition;
       
		//any dialog close behavior specific to this page can go here
		SetDismissedCallback(DismissedRewardPurchaseDialog);
		
		//subscribe to handle the event of complete login to facebook and gameserver 
		DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin += OnFacebookGameServerLogin;
	}

	/// <summary>
	/// Runs when the Facebook and game-server login sequence finishes, and resumes the purchase
	/// flow the login dialog interrupted. The button argument is null because the Next handler
	/// never reads it. This rerun checks login and balance again before it moves on.
	/// </summary>
	private void OnFacebookGameServerLogin() {
		//LogInToMobileServer requires logging in to FB *and* completing FB linking checks
		//only do purchase flow after full login sequence is complete
		OnDescAndTermsNextButtonPressed(null);
	}

    /// <summary>
    /// Once everything is set, start the dialog core and request fomr the data source
    /// </summary>
    protected override void Start()
	{
		// Next starts disabled, and it is enabled only through the terms checkbox handler or the
		// overview refresh.
		m_nextButton.SetButtonEnabled(false);
		m_acceptTermsCheckbox.OnCheckboxModifiedEvent += OnTermsAcceptCheckboxModified;
		m_nextButton.ButtonPressedEvent += OnDescAndTermsNextButtonPressed;
		m_soldOutButton.SetButtonEnabled(false);
		m_rewardDescAndTermsOverviewContent.SetFullRewardsDescCallback(ChangeToFullRewardDescDialog);
		m_rewardDescAndTermsOverviewContent.SetRewardTermsAndConditionsCallback(ChangeToRewardTermsAndConditionsDialog);
		m_dataEntryContent.SetInputValidCallback(IsPurchaseEntryDataValidCallback);
		m_purchaseButton.ButtonPressedEvent += OnRewardPurchaseDialogPurchasePressed;
		m_gotoWalletButton.ButtonPressedEvent += OnWalletButtonPressed;
		m_backButton.ButtonPressedEvent += OnBackToDescAndTermsOverviewButtonPressed;
		// this masks off any scrolling text that may potentially spill off the "clipping region"
		GameObject textBackground = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextScrollArea/InnerTextBackground");

		DialogMask mask = textBackground.AddComponent<DialogMask>();
		// The mask is created asynchronously. The mask object sits at z -5 relative to its parent
		// and goes on the main UI layer, so it clips the scrolling text for the UI camera.
		StartCoroutine(mask.coCreate(DialogMask.AnchorType.DIALOG, 0f, 0f, 0f, 0f, new Vector3(), delegate(GameObject maskGO)
		{
			maskGO.name = "UIDialogMask";
			maskGO.transform.parent = mask.transform;
			maskGO.transform.localPosition = new Vector3(maskGO.transform.localPosition.x, maskGO.transform.localPosition.y, -5f);
			maskGO.transform.localScale = Vector3.one;
			CameraUtils.SetLayerRecursively(maskGO, CommonConfig.LAYER_INDEX_MAIN);

		}));

		// Only the overview starts active. The other sections are activated by AnimateSectionIn
		// when their state is entered.
		m_fullDescContent.gameObject.SetActive(false);
		m_dataEntryContent.gameObject.SetActive(false);
		m_rewardTermsContent.gameObject.SetActive(false);
		m_purchaseConfirmedContent.gameObject.SetActive(false);
		m_rewardDescAndTermsOverviewContent.gameObject.SetActive(true);

		base.Start();
	}

	/// <summary>
    /// deregister singleton events
    /// </summary>
	protected override void OnDestroy()
	{
		// The Facebook manager is a singleton that outlives this dialog, so the login handler must
		// be removed here. Otherwise a later login would call into a destroyed dialog.
		DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin -= OnFacebookGameServerLogin;

		base.OnDestroy();
	}

	/// <summary>
	/// Set the reward details, will use to populate all the sections of the panel
	/// </summary>
	/// <param name="rewardDetails"></param>
	public void SetSelectedRewardDetails( IAvailableReward availableReward, IAvailableRewardDetails availableRewardDetails, System.Action clearSelectedRewardCallback )
	{
		//save off teh selected entries
		m_selectedReward = availableReward;
		m_selectedRewardDetails = availableRewardDetails;
		m_clearSelectedRewardCallback = clearSelectedRewardCallback;

		SetRewardNameText( availableRewardDetails.NameShort );
		SetRewardLocationText( availableRewardDetails );

		//load reward image
		LoadRewardImage( m_selectedRewardDetails.ImageThumbUrl );

		// set desc and terms description
		m_rewardDescAndTermsOverviewContent.SetRewardShortDescText ( availableRewardDetails.Description );

		//reward redemption time
		string durationDaysStr = string.Empty;
		Dictionary<string, string> substitutions = new Dictionary<string, string>();
		// The redemption window is the shorter of two limits: DurationDays from now, or the fixed
		// RedemptionEndDate. For example, with DurationDays 30 and an end date 10 days away, the
		// end date comes first, so the deadline text is shown. With an end date 60 days away, "30
		// days" is shown instead.
		DateTime durationDaysAddExpDay = DateTime.Now.AddDays( m_selectedRewardDetails.DurationDays );
		if( m_selectedRewardDetails.RedemptionEndDate < durationDaysAddExpDay )
		{
			substitutions.Clear();
			substitutions.Add( "{0}", m_selectedRewardDetails.RedemptionEndDate.ToString("MMMMM dd, yyyy") );
			durationDaysStr = Language.Get( "DIALOG_REWARD_DETAILS_REDEEM_DEADLINE", substitutions );
		}
		else
		{
			substitutions.Clear();
			substitutions.Add( "{0}", m_selectedRewardDetails.DurationDays.ToString() );
			durationDaysStr = Language.Get( "DIALOG_REWARD_DETAILS_REDEEM_DAYS", substitutions );
		}
		m_rewardDescAndTermsOverviewContent.SetRedemptionTimeText( durationDaysStr );
		m_rewardDescAndTermsOverviewContent.LayoutEntries();

		//build full rewad desc section
		m_fullDescContent.SetFullRewardDescriptionText ( CreateFullRewardDescription() );

		//show or hide left more info section
		if( m_selectedRewardDetails.IsShowingMoreInfoSectionOfPurchaseDialog() )
		{
			m_fullDescContent.DisplayMoreInfoSection( m_selectedRewardDetails.LinkDescription, m_selectedRewardDetails.LinkLabel, m_selectedRewardDetails.LinkUrl );
		}
		else
		{
			m_fullDescContent.HideMoreInfoSection();
		}

		//set reward terms
		m_rewardTermsContent.SetRewardTermsText( CreateFullRewardPurchaseTermsSection() );
        
		//set purchase button cost text
		substitutions.Clear();
		substitutions.Add("{0}", Language.FormatNumberWithSperators( m_selectedRewardDetails.Value ) );
		string buyCostText = Language.Get( "DIALOG_REWARD_PURCHASE_CONFIRM_COST", substitutions );
		SetPurchaseButtonCostText(buyCostText);

		// Positions are captured again after content is filled in and before the first state
		// change. Every slide-in and slide-out is measured from these values, so they must be read
		// while each section sits at rest.
		fullDescContent_OriginalPosition = m_fullDescContent.transform.localPosition;
		dataEntryContent_OriginalPosition = m_dataEntryContent.transform.localPosition;
		rewardTermsContent_OriginalPosition = m_rewardTermsContent.transform.localPosition;
		purchaseConfirmedContent_OriginalPosition = m_purchaseConfirmedContent.transform.localPosition;
		rewardDescAndTermsOverviewContent_OriginalPosition = m_rewardDescAndTermsOverviewContent.transform.localPosition;
		ChangeDialogState(RewardPurchaseDialogStateEnum.DescAndTermsOverview);
	}

	/// <summary>
	/// load the reward image
	/// </summary>
	/// <param name="imgUrl"></param>
	private void LoadRewardImage( string imgUrl )
	{
		// A null or empty URL skips the download and leaves the plane's current texture in place.
		if( imgUrl != null && imgUrl != string.Empty )
		{
            WWWImageGet.GetDataForImageURL(imgUrl, m_rewardImagePlane, OnImageLoadSuccess, OnImageLoadFailed);
		}
		else
		{
			PSLog.LogWarning(this, "Missing image!");
		}
	}

	/// <summary>
	/// Image load supre: apply to player image texture
	/// </summary>
	/// <param name="connection"></param>
	/// <param name="imageUrl"></param>
	/// <param name="texture"></param>
	private void OnImageLoadSuccess(WWW connection, string imageUrl, Texture2D texture)
	{
		try
		{
			// The image arrives asynchronously, so the plane is checked again in case the dialog
			// was torn down in the meantime.
			if( null != m_rewardImagePlane )
			{
				m_rewardImagePlane.GetComponent<Renderer>().material.mainTexture = texture;
				connection.LoadImageIntoTexture(texture);
			}
		}
		catch( Exception ex )
		{
			// Any exception while applying the texture is logged instead of being thrown out of
			// the download callback.
			PSLog.LogError( this, "Error loading reward image[" + imageUrl + "]: " + ex);
		}
	}

	/// <summary>
	/// Image load fail: log error
	/// </summary>
	/// <param name="imageUrl"></param>
	/// <param name="error"></param>
	private void OnImageLoadFailed(string imageUrl, string error)
	{
		PSLog.LogError( this, "Error loading reward image[" + imageUrl + "]: " + error);
	}

	//--reward name
	private void SetRewardNameText( string text ) 
	{
		tk2dTextMeshUtils.SetText( m_rewardNameText, text );
	}

	//--reward location
	private void SetRewardLocationText( IAvailableRewardDetails details ) 
	{
		string text = RewardsUtils.GetDisplayLocation ( details.OutletName, details.PropertyName, details.LocationName, RewardCategoryData.CategoryIntToEnum(details.TypeId) );
		SetRewardLocationText( text );
	}
	private void SetRewardLocationText( string text ) 
	{
		tk2dTextMeshUtils.SetText( m_rewardLocationText, text );
	}

	/// <summary>
	/// show the player level lock, or accept terms and buttons for selecting a reward.
	/// </summary>
	/// <param name="isUnlockedForPlayer"></param>
	/// <param name="levelUnlocks"></param>
	public void SetLevelLockInfo ( bool isUnlockedForPlayer, int levelUnlocks ) 
	{
		if ( isUnlockedForPlayer )
		{
			m_levelLockInfoObj.SetActive( false );
			m_acceptTermsObj.SetActive( true );
		}
		else
		{
			m_acceptTermsObj.SetActive( false );

			m_nextButton.SetButtonEnabled ( false );

			m_levelLockInfoObj.SetActive( true );
			m_levelLockIcon.SetLevel( levelUnlocks );

			//this case is hit when user returns to the wallet then selects a reward to purchase
			//it is a re-purchase fro order to redeem again
			if( RewardsManager.GetInstance().IsUserRewardPurchaseInfoStored() ) 
			{
				m_nextButtonLock.gameObject.SetActive( false );
				m_buyButtonLock.gameObject.SetActive( true );
			}
			else
			{
				m_buyButtonLock.gameObject.SetActive( false );
				m_nextButtonLock.gameObject.SetActive( true );
			}
		}
	}

	// set the state for the dialog - this changes the visibility of the underlying dialog components
	private void ChangeDialogState( RewardPurchaseDialogStateEnum newState )
	{
		// Asking for the current state again does nothing, so repeated presses do not restart the
		// tweens. The first call from SetSelectedRewardDetails always runs, because the state
		// starts as Undefined.
		if ( m_dialogState != newState ) {
			m_dialogState = newState;
			UpdateInnerConent();
		}
	}

	/// <summary>
	/// Helper function to set sections visible
	/// </summary>
	private void UpdateInnerConent()
	{
		// Each case hides the other sections before it shows its own. Order matters for shared
		// buttons: the data-entry hide always deactivates and disables the purchase button, so the
		// overview, shown after it, can turn that button back on.
		switch( m_dialogState )
		{
			case RewardPurchaseDialogStateEnum.DescAndTermsOverview:
			{
				SetUserDataEntryContentVisible( false );
				SetPurchaseConfirmedContentVisible( false );
				SetFullDescContentVisible( false );
				SetRewardTermsContentVisible( false );
				SetDescAndTermsOverviewContentVisible( true );				
				break;
			}
			case RewardPurchaseDialogStateEnum.FullDesc:
			{
				SetUserDataEntryContentVisible( false );
				SetPurchaseConfirmedContentVisible( false );
				SetDescAndTermsOverviewContentVisible( false );
				SetRewardTermsContentVisible( false );
				SetFullDescContentVisible( true );			
				break;
			}
			case RewardPurchaseDialogStateEnum.PurchaseConfirmed:
			{
				SetUserDataEntryContentVisible( false );
				SetDescAndTermsOverviewContentVisible( false );
				SetFullDescContentVisible( false );
				SetRewardTermsContentVisible( false );
				SetPurchaseConfirmedContentVisible( true );			
				break;
			}
			case RewardPurchaseDialogStateEnum.RewardTerms:
			{
				SetUserDataEntryContentVisible( false );
				SetPurchaseConfirmedContentVisible( false );
				SetFullDescContentVisible( false );
				SetDescAndTermsOverviewContentVisible( false );
				SetRewardTermsContentVisible( true );
				break;
			}
			case RewardPurchaseDialogStateEnum.UserDataEntry:
			{
				SetDescAndTermsOverviewContentVisible( false );
				SetPurchaseConfirmedContentVisible( false );
				SetFullDescContentVisible( false );
				SetRewardTermsContentVisible( false );
				SetUserDataEntryContentVisible( true );							
				break;
			}
		}		
	}
	
	private void AnimateSectionIn( GameObject sectionToAnimate, Vector3 location )
	{
		sectionToAnimate.SetActive( true );
		// All slides last 0.5 seconds with linear easing. Slide-in and slide-out must keep the
		// same duration for sections that swap at the same moment.
		GoTween slideIn = sectionToAnimate.transform.localPositionTo (0.5f, location);
		slideIn.easeType = GoEaseType.Linear;
		EffectsManager.GetInstance ().ForceTweenPlay(slideIn);
	}

	/// <summary>
	/// The section is deactivated only after the tween coroutine finishes. Deactivating it earlier
	/// would stop the slide mid-way.
	/// </summary>
	private IEnumerator AnimateSectionOut( GameObject sectionToAnimate, Vector3 location )
	{
		GoTween slideOut = sectionToAnimate.transform.localPositionTo (0.5f, location);
		slideOut.easeType = GoEaseType.Linear;
		yield return StartCoroutine(EffectsManager.GetInstance().coForceTweenPlay(slideOut));
		sectionToAnimate.SetActive( false );
	}

	/// <summary>
	/// Helpers to set conent sectios visibility
	/// </summary>
	/// <param name="isVisible"></param>
	private void SetDescAndTermsOverviewContentVisible( bool isVisible )
	{
		if( isVisible )
		{
			AnimateSectionIn( m_rewardDescAndTermsOverviewContent.gameObject, rewardDescAndTermsOverviewContent_OriginalPosition );
			
			//if reward is sold out
			if( m_selectedReward.IsSoldOut() ) 
			{
				//set the sold out button
				m_soldOutButton.gameObject.SetActive( true );
				
				//hide the others
				m_nextButton.gameObject.SetActive( false );
				m_purchaseButton.gameObject.SetActive( false );
				m_levelLockInfoObj.SetActive( false );
				m_acceptTermsObj.gameObject.SetActive( false );
			}
			else //if reward is available
			{
				// display the terms acceptance section and have the buttons reflect the checkbox state				
				m_acceptTermsObj.gameObject.SetActive( true );

				//set visibility for either next or purchase buttons - buy button is used in the "re-buy and redeem" case
				if( RewardsManager.GetInstance().IsUserRewardPurchaseInfoStored() )
				{
					m_purchaseButton.gameObject.SetActive( isVisible );
					m_nextButton.gameObject.SetActive( ! isVisible );
				}
				else
				{
					m_nextButton.gameObject.SetActive( isVisible );
					m_purchaseButton.gameObject.SetActive( ! isVisible );
				}

				//the "button lock" are UI elements to block the next button - used when the player does not meet the unlock level
				if( m_acceptTermsCheckbox.IsChecked )
				{
					m_purchaseButton.SetButtonEnabled( true );
					m_nextButton.SetButtonEnabled( true );
				}
				else
				{
					m_purchaseButton.SetButtonEnabled( false );
					m_nextButton.SetButtonEnabled( false );
				}

				m_soldOutButton.gameObject.SetActive( false );

				// A missing unlock level counts as 0, so such a reward is never level-locked for a
				// player at level 0 or above.
				int levelUnlocks = m_selectedRewardDetails.UnlockLevel.HasValue ? m_selectedRewardDetails.UnlockLevel.Value : 0;
				// This runs after the checkbox-driven enabling above. A level lock therefore still
				// forces the Next button off, even if the terms are checked.
				SetLevelLockInfo( levelUnlocks <= PlayerProgressManagerBase.GetInstance().currentLevel, levelUnlocks );
			}

			// reset the slider position and re-calculate content length for scroll area
			m_slider.ResetUIPosToStart();
			m_rewardDescAndTermsOverviewContent.UpdateSlideAreaLayout( true );
		}
		else
		{
			// A section is only animated out if it is active. This avoids tweening hidden sections
			// every time the state changes.
			if ( m_rewardDescAndTermsOverviewContent.gameObject.activeInHierarchy ) {
				// The overview always leaves to the left by 1200 units, while detail sections
				// enter and leave on the right at +1500. Data entry leaves left at -1500, so
				// moving forward reads as a left slide.
				StartCoroutine(AnimateSectionOut( m_rewardDescAndTermsOverviewContent.gameObject, rewardDescAndTermsOverviewContent_OriginalPosition + new Vector3( -1200, 0, 0 ) ) );
			}

			m_nextButton.gameObject.SetActive( false );
			m_purchaseButton.gameObject.SetActive( false );
			m_soldOutButton.gameObject.SetActive( false );
			m_levelLockInfoObj.SetActive( false );
			m_acceptTermsObj.gameObject.SetActive( false );
		}
	}

	private void SetFullDescContentVisible ( bool isVisible )
	{
		m_backButton.gameObject.SetActive( isVisible );

		if( isVisible )
		{
			// The section is placed off-screen right first, so AnimateSectionIn slides it back to
			// its resting position.
			m_fullDescContent.transform.localPosition = fullDescContent_OriginalPosition + new Vector3( 1500, 0, 0 );
			AnimateSectionIn( m_fullDescContent.gameObject, fullDescContent_OriginalPosition );

			m_slider.ResetUIPosToStart();
			m_fullDescContent.UpdateSlideAreaLayout( true );
		}
		else if ( m_fullDescContent.gameObject.activeInHierarchy ) {
			StartCoroutine(AnimateSectionOut( m_fullDescContent.gameObject, fullDescContent_OriginalPosition + new Vector3( 1500, 0, 0 ) ) );
		}
	}

	private void SetPurchaseConfirmedContentVisible ( bool isVisible )
	{
		m_gotoWalletButton.gameObject.SetActive( isVisible );	

		if ( isVisible ) {
			m_purchaseConfirmedContent.transform.localPosition = purchaseConfirmedContent_OriginalPosition + new Vector3( 1500, 0, 0 );
			AnimateSectionIn ( m_purchaseConfirmedContent.gameObject, purchaseConfirmedContent_OriginalPosition );

			m_slider.ResetUIPosToStart();	
			// Scrolling is turned off on the confirmation and data entry panes. The content's own
			// layout is never recalculated for them.
			m_slider.SetSlideable( false );
		}
		else if ( m_purchaseConfirmedContent.gameObject.activeInHierarchy ) {
			StartCoroutine(AnimateSectionOut( m_purchaseConfirmedContent.gameObject, purchaseConfirmedContent_OriginalPosition + new Vector3( 1500, 0, 0 ) ) );
		}
	}

	private void SetRewardTermsContentVisible ( bool isVisible )
	{
		m_backButton.gameObject.SetActive( isVisible );	

		if( isVisible ) {
			m_rewardTermsContent.transform.localPosition = rewardTermsContent_OriginalPosition + new Vector3( 1500, 0, 0 );
			AnimateSectionIn( m_rewardTermsContent.gameObject, rewardTermsContent_OriginalPosition );

			m_slider.ResetUIPosToStart();	
			m_rewardTermsContent.UpdateSlideAreaLayout( true );
		}
		else if ( m_rewardTermsContent.gameObject.activeInHierarchy ) {
			StartCoroutine(AnimateSectionOut( m_rewardTermsContent.gameObject, rewardTermsContent_OriginalPosition + new Vector3( 1500, 0, 0 ) ) );
		}
	}

	private void SetUserDataEntryContentVisible ( bool isVisible )
	{
		// Entering or leaving data entry always resets the purchase button to disabled. It is
		// turned on only by the input-validity callback once all fields pass.
		m_purchaseButton.gameObject.SetActive( isVisible );	
		m_purchaseButton.SetButtonEnabled( false );

		if( isVisible ) {						
			m_dataEntryContent.transform.localPosition = dataEntryContent_OriginalPosition + new Vector3( 1500, 0, 0 );
			AnimateSectionIn( m_dataEntryContent.gameObject, dataEntryContent_OriginalPosition );

			m_slider.ResetUIPosToStart();
			m_slider.SetSlideable( false );
		}
		else if ( m_dataEntryContent.gameObject.activeInHierarchy ) {
			StartCoroutine(AnimateSectionOut( m_dataEntryContent.gameObject, dataEntryContent_OriginalPosition + new Vector3( -1500, 0, 0 ) ) );
		}
			
	}

	/// <summary>
	/// fucntion to halde the button press for the "more info" link and transition to the full rewads desc dialog
	/// </summary>
	private void ChangeToFullRewardDescDialog()
	{
		ChangeDialogState(RewardPurchaseDialogStateEnum.FullDesc);
	}
	/// <summary>
	/// fucntion to halde the button press for the "purchase policy" link and transition to the full rewads terms and conditions dlalog
	/// </summary>
	private void ChangeToRewardTermsAndConditionsDialog()
	{
		ChangeDialogState(RewardPurchaseDialogStateEnum.RewardTerms);
	}

	/// <summary>
	/// Short description text
	/// </summary>
	/// <param name="desc"></param>
	private void SetRewardDescAndTermsOverviewShortDesc( string desc)
	{
		m_rewardDescAndTermsOverviewContent.SetRewardShortDescText ( desc );
	}

	/// <summary>
	/// Redemption period 
	/// </summary>
	/// <param name="redemptionPeriodStr"></param>
	private void SetRewardDescAndTermsOverviewRedemptionPeriod( string redemptionPeriodStr)
	{
		m_rewardDescAndTermsOverviewContent.SetRedemptionTimeText( redemptionPeriodStr );
	}

	/// <summary>
	/// purchase button enabling by validating purchase info
	/// </summary>
	/// <param name="isValid"></param>
	private void IsPurchaseEntryDataValidCallback( bool isValid )
	{
		// This mirrors the validity of name and email onto the purchase button.
		if( isValid )
		{
			m_purchaseButton.SetButtonEnabled( true );
		}
		else
		{
			m_purchaseButton.SetButtonEnabled( false );
		}
	}

	/// <summary>
	/// Set the text for the purchase button - used for all varieties of the purchase button
	/// </summary>
	/// <param name="text"></param>
	public void SetPurchaseButtonCostText( string text )
	{
		m_purchaseButton.SetButtonText( text );
	}

	/// <summary>
	/// Handle Go To wallet button press
	/// </summary>
	/// <param name="button"></param>
	private void OnWalletButtonPressed( BaseButton button )
	{
		// The button is disabled first to stop a second press from starting another wallet
		// request.
		button.SetButtonEnabled( false );

		DialogManager.GetInstance().DismissAllDialogs();
		
		// The handler is subscribed before the request is sent, so a fast response cannot be
		// missed.
		EventManager.OnShowWaitingAlert(true, "Getting Purchased Rewards", delegate (Dialog waitingAlert) {
			//when the rewards earned data is finished loading...
			RewardsManager.GetInstance().PurchasedRewardsDataReady += ShowWalletView;
			//...request the data
			RewardsManager.GetInstance().RequestRewardsWalletFromServer();
		});
	}

	/// <summary>
	/// Show rewads wallet
	/// </summary>
	private void ShowWalletView()
	{
		// This is a one-shot handler. Removing it keeps later wallet loads from navigating again.
		RewardsManager.GetInstance().PurchasedRewardsDataReady -= ShowWalletView;
		EventManager.OnTransitionToMenu("RewardsWallet", false);
	}

    /// <summary>
    /// Next button is press - using the terms acceptance checkbox to make the determination to go forward
    /// </summary>
    /// <param name="button"></param>
    private void OnDescAndTermsNextButtonPressed(BaseButton button)
    {		
		if( DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.IsLoggedIn) 
		{
			//check loyalty ( same as for purchase button )
			if( m_selectedRewardDetails.Value > PlayerProgressManagerBase.GetInstance().loyaltyBalance )
			{
				CallClearSelectedRewardCallback();
				DialogManager dManager = DialogManager.GetInstance();
				dManager.ShowDialogInAssetBundle("main", "prefabs/Dialogs/InsufficientLoyaltyDialog");
			}
			else
			{
				//set data entry visibility - handles the transition
				ChangeDialogState(RewardPurchaseDialogStateEnum.UserDataEntry);
			}
		}
		else
		{
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.LastFacebookConnectLocation = "Rewards";
			DialogManager.GetInstance().ShowDialogInAssetBundle( "main", "prefabs/Dialogs/FacebookLoginDialog", null,  DialogManager.DialogTagEnum.FacebookLogin );
		}
    }

    /// <summary>
    /// Terms check boiox event - turns next button on and fo accept check box is checked and off of checkbox is unchecked
    /// </summary>
    /// <param name="checkbox"></param>
    private void OnTermsAcceptCheckboxModified(CheckboxBase checkbox)
	{
		// Next and Buy follow the checkbox together, because only one of them is visible at a
		// time.
		if( m_acceptTermsCheckbox.IsChecked )
		{
			m_nextButton.SetButtonEnabled( true );
			m_purchaseButton.SetButtonEnabled( true );
		}
		else
		{
			m_nextButton.SetButtonEnabled( false );
			m_purchaseButton.SetButtonEnabled( false );
		}
	}

    /// <summary>
    /// Handle purchase button
    /// </summary>
    private void OnRewardPurchaseDialogPurchasePressed( BaseButton button )
	{
		//disable the button
		button.SetButtonEnabled ( false );

		//checking loyalty
		if( m_selectedRewardDetails.Value > PlayerProgressManagerBase.GetInstance().loyaltyBalance )
		{
			//clear selected
			CallClearSelectedRewardCallback();

			//insufficient loyalty
			DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/InsufficientLoyaltyDialog");
		}
		else if (! DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.IsLoggedIn)
		{
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.LastFacebookConnectLocation = "Rewards";
			DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/FacebookLoginDialog", null, DialogManager.DialogTagEnum.FacebookLogin);
		}
		else
		{
			PurchaseReward();
		}
	}

	/// <summary>
	/// Build one full string for the full desc and terms section
	/// </summary>
	/// <returns></returns>
	private string CreateFullRewardDescription()
	{
		string fullDescText = CreateScrollingTextBlock( m_selectedRewardDetails.NameShort, m_selectedRewardDetails.Details, 1 );

		Dictionary< string, string > substitutions = new Dictionary<string, string>();

		string durationDaysStr = string.Empty;
		// Same shorter-window rule as the overview text. Both places must stay in step, or the
		// overview and the full description would disagree.
		DateTime durationDaysAddExpDay = DateTime.Now.AddDays( m_selectedRewardDetails.DurationDays );
		if( m_selectedRewardDetails.RedemptionEndDate < durationDaysAddExpDay )
		{
			substitutions.Clear();
			substitutions.Add("{0}", m_selectedRewardDetails.RedemptionEndDate.ToString("MMMMM dd, yyyy") );
			durationDaysStr = Language.Get("DIALOG_REWARD_DETAILS_REDEEM_DEADLINE", substitutions );
		}
		else
		{
			substitutions.Clear();
			substitutions.Add("{0}", m_selectedRewardDetails.DurationDays.ToString() );
			durationDaysStr = Language.Get("DIALOG_REWARD_DETAILS_REDEEM_DAYS", substitutions );
		}
		fullDescText += CreateScrollingTextBlock( Language.Get("DIALOG_REWARD_DETAILS_REDEEM_PERIOD" ), durationDaysStr, 2 );

		if( m_selectedRewardDetails.IsShowingMoreInfoSectionOfPurchaseDialog() )
		{
			fullDescText += CreateScrollingTextBlock( Language.Get("DIALOG_REWARD_DETAILS_REDEEM_INSTRUCT_TITLE" ), m_selectedRewardDetails.RedemptionInstructionsSummary, 2 );
			fullDescText += Language.Get("DIALOG_REWARD_DETAILS_MORE_INFO" );
		}
		else
		{
			fullDescText += CreateScrollingTextBlock( Language.Get("DIALOG_REWARD_DETAILS_REDEEM_INSTRUCT_TITLE" ), m_selectedRewardDetails.RedemptionInstructionsSummary, 0 );
		}

		return fullDescText;
	}

	/// <summary>
	/// Build the full string for teh purchase terms page
	/// </summary>
	/// <returns></returns>
	private string CreateFullRewardPurchaseTermsSection()
	{
		string purchaseTermsSection = string.Empty;

		//Build Limitations section
		string limitationsSection = string.Empty;

		RewardRestrictionBase partnerRestrictions = RewardsManager.GetInstance().GetPurchaseRestrictionsForPartner( m_selectedRewardDetails.PartnerName );
		// With no restriction for the partner, the partner line is omitted. The player limits and
		// the single-account warning still follow.
		if( partnerRestrictions == null )
		{
			limitationsSection = string.Empty;
		}
		else
		{
			limitationsSection = partnerRestrictions.GetPartnerPurchaseLimitationText() + "\n";
		}
		if( m_selectedRewardDetails.HasPlayerPurchaseLimitations() )
		{
			limitationsSection += m_selectedRewardDetails.GetPlayerPurchaseLimitationsText() + "\n";
		}

		limitationsSection += Language.Get("DIALOG_REWARD_DETAILS_WARN_SINGLE_ACCOUNT" );
		
		// if thee other limitations text is not enpty
		if( limitationsSection != string.Empty )
		{
			purchaseTermsSection += CreateScrollingTextBlock( Language.Get( "DIALOG_REWARD_DETAILS_LIMITATIONS" ), limitationsSection );
		}

		//reward terms section
		purchaseTermsSection += CreateScrollingTextBlock( Language.Get("DIALOG_REWARD_DETAILS_REWARD_TERMS_TITLE" ), m_selectedRewardDetails.TermsAndConditionsExtended );

		//refund text
		purchaseTermsSection += CreateScrollingTextBlock( Language.Get("DIALOG_REWARD_DETAILS_REFUND_POLICY" ), m_selectedRewardDetails.GetRefundText() );

		//my vegas terms section
		purchaseTermsSection += Language.Get("DIALOG_REWARD_DETAILS_MYVEGAS_TERMS_TITLE" ) + "\n";

		return purchaseTermsSection;
	}

	/// <summary>
	/// callback for event good handler loaded - handles an common case for all to hopefully simplify the process of the purchase code
	/// </summary>
	private void OnRewardPartnerRestrictionsLoadSuccess()
	{
		RewardRestrictionBase restrictions = RewardsManager.GetInstance().GetPurchaseRestrictionsForPartner( m_selectedRewardDetails.PartnerName );
		
		//handle no restrictions or load completion and restrict...
		if( restrictions == null || restrictions.IsRewardSlotAvaliable() )
		{
			PurchaseReward();
		}
		else //show a dialog warrning alert the user in teh case they want to elave
		{
			EventManager.OnHideWaitingAlert(delegate {
				DialogManager.GetInstance().ShowDialog( 
					false, 
					Language.Get( "DIALOG_REWARD_RESTRICTION_TITLE" ), 
					restrictions.GetPartnerRestrictionWarningText(), // reward restriction string comes from server
					null, 
					1100f, 
					true, 
					0.8f, 
					Language.Get( "DIALOG_REWARD_RESTRICTION_CONFIRM" ), 
					Language.Get( "DIALOG_REWARD_RESTRICTION_CANCEL"),
					OnConfirmPartnerRestrictionDialog,  
					OnCancelPartnerRestrictionDialog,
					false, 
					false,
					DialogManager.DialogTagEnum.None);
			});
		}
	}

	/// <summary>
	/// callback for the teward handler fail - present alert abouve pther alerts - and have every one go bak to teh home page as a failsafe - this one was the most common issue that emerged, so we  fail harder in this case
	/// </summary>
	private void OnRewardPartnerRestrictionsLoadFail()
	{
		// On failure the selection is cleared and every dialog is closed, which leaves the player
		// at a known state.
		EventManager.OnHideWaitingAlert(delegate {
			CallClearSelectedRewardCallback();
			DialogManager.GetInstance().DismissAllDialogs();
			AlertManager.GetInstance().ShowAlert(false, "SORRY", "An error occured!", null, -1f, true, 1f, null, "OK", null, null);
		});
	}

	/// <summary>
	/// hanlde the confirm reward restriction - proceed to teh whole rigamarole - move the "purchase flow" up
	/// </summary>
	/// <param name="dialog"></param>
	private void OnConfirmPartnerRestrictionDialog( Dialog dialog )
	{
		// The restriction warning is dismissed before the purchase starts, so the waiting alert
		// appears on top.
		DialogManager.GetInstance().DismissDialog();
		PurchaseReward();
	}

	/// <summary>
	/// hanlding to handle closing the reward restrictions terms dialog -keep the wallet - do not change the state of the reward selected dialog - stay inthat state as if nothing happened
	/// </summary>
	/// <param name="dialog"></param>
	private void OnCancelPartnerRestrictionDialog( Dialog dialog )
	{
		// Cancel clears only the selection and keeps the dialog's current state.
		EventManager.OnHideWaitingAlert( delegate { CallClearSelectedRewardCallback();  } );
	}

	/// <summary>
	/// Actually make the server call to complete the purchase
	/// </summary>
	private void PurchaseReward()
	{
		EventManager.OnShowWaitingAlert(true, "Purchasing Reward", delegate (Dialog waitingAlert) {

			//different callback for purchase re-purchase happens if user info is saved in player prefs ( this happens in the "show wallet cases" 
			if( RewardsManager.GetInstance().IsUserRewardPurchaseInfoStored() )
			{
				DotNetMobileServer.GetInstance().Rewards_PurchaseReward( m_selectedRewardDetails.Id, 
				                                                         RewardsManager.GetInstance().FirstNamePlayerPref, 
				                                                         RewardsManager.GetInstance().LastNamePlayerPref, 
				                                                         RewardsManager.GetInstance().EmailPlayerPref, 
				                                                         OnRewardPurchaseRequestSuccess, 
				                                                         OnRewardPurchaseRequestFailure );
			}
			else
			{
				DotNetMobileServer.GetInstance().Rewards_PurchaseReward( m_selectedRewardDetails.Id, 
				                                                         m_dataEntryContent.FirstNameText, 
				                                                         m_dataEntryContent.LastNameText, 
				                                                         m_dataEntryContent.EmailText, 
				                                                         OnRewardPurchaseRequestSuccess, 
				                                                         OnRewardPurchaseRequestFailure );
			}
	
		});
	}

	/// <summary>
	/// handle the success for the purchase flow
	/// </summary>
	/// <param name="purchasedReward"></param>
	private void OnRewardPurchaseRequestSuccess ( IPurchasedReward purchasedReward )
	{
		// All UI changes wait until the waiting alert has been hidden. This keeps the confirmation
		// pane from animating in underneath it.
		EventManager.OnHideWaitingAlert(delegate {
			// The info is stored only on the first successful purchase. Later purchases reuse the
			// saved values, so they are never overwritten here.
			if( ! RewardsManager.GetInstance().IsUserRewardPurchaseInfoStored() ) //this is the case for the initial purchase
			{
				RewardsManager.GetInstance().StoreUserRewardPurchaseInfoInPlayerPrefs( m_dataEntryContent.FirstNameText, m_dataEntryContent.LastNameText, m_dataEntryContent.EmailText);
			}

			// The server's charged cost is taken off the local loyalty balance right away, so the
			// meters match the server without a refetch. For example, a balance of 5,000 and a
			// cost of 1,200 leaves 3,800.
			PlayerProgressManagerBase.GetInstance().UpdateBalances( 0, -purchasedReward.Cost, 0, 0);
			TopNavController.instance.ResetMeters();

			//set teh purchase confirmed page values
			UpdatePurchaseConfirmationDisplay ( purchasedReward );

			//next state
			ChangeDialogState(RewardPurchaseDialogStateEnum.PurchaseConfirmed);
		});

		// track purchase event //
		Dictionary<string, string> purchaseTags = new Dictionary<string, string>
		{
			{"st2", purchasedReward.PropertyName},
			{"st3", purchasedReward.LocationName}
		};

		Dictionary<string, string> purchaseParams = new Dictionary<string, string>
		{
			{"reward_name", purchasedReward.NameShort}
		};

		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_Purchase), purchaseTags, purchaseParams);
		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.OtherLevels_RewardsPurchase), purchaseTags);

		if (SlotsConfig.LEANPLUM_ENABLED) {
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track (LeanplumEventId.Rewards_Purchase, new Dictionary<string, object>
			{
				{"name", purchasedReward.NameShort},
				{"property", purchasedReward.PropertyName},
				{"location", purchasedReward.LocationName}
			});
		}
	}

	/// <summary>
	/// handle the failure for the purchase flow
	/// </summary>
	/// <param name="response"></param>
	/// <returns></returns>
	private bool OnRewardPurchaseRequestFailure(RewardPurchaseErrorResponse response)
	{
		// determine error type and grab message
		bool isHandleableError = response.DailyLimitReached || response.DuplicatePlayerEmail || response.InsufficientLoyalty || response.PlayerLimitReached || response.PurchaseRestricted || response.RewardQuantityReached;

		EventManager.OnHideWaitingAlert(delegate {

			// On a first purchase, the entered name and email are saved only when the server gave
			// a known reward error. A repeat attempt can then skip data entry and go through the
			// Buy path.
			if( isHandleableError && ! RewardsManager.GetInstance().IsUserRewardPurchaseInfoStored() )
			{
				// A duplicate email is never saved, so the player has to enter a different one on
				// the next try.
				if( ! response.DuplicatePlayerEmail ) //do not save collected info in the case of a duplicated player email, so that the user has to enter another one
				{
					RewardsManager.GetInstance().StoreUserRewardPurchaseInfoInPlayerPrefs( m_dataEntryContent.FirstNameText, m_dataEntryContent.LastNameText, m_dataEntryContent.EmailText);
				}
			}

			//dismiss all dialogs
			DialogManager.GetInstance().DismissAllDialogs();

			// show specific error message dialog 
			if (response.DailyLimitReached)
			{
				AlertManager.GetInstance().ShowAlert(false, "REWARDS ERROR", "The daily limit for this reward has already been reached.", null, -1f, true, 1f, null, "OK", null, null);
			}
			else if (response.DuplicatePlayerEmail)
			{
				DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Rewards/RewardEmailAlreadyInUseDialog");
			}
			else if (response.InsufficientLoyalty)
			{
				AlertManager.GetInstance().ShowAlert(false, "REWARDS ERROR", "You don't have enough loyalty to purchase this reward.", null, -1f, true, 1f, null, "OK", null, null);
			}
			else if (response.PlayerRoomLimitReached) 
			{
				// The room-limit branch is reached only when none of the earlier flags are set,
				// because the branches are checked in order.
				if( response.NextRoomReservationDate != null )
				{
					// This follows the null check, so the default value is never used.
					DateTime nextRoomReservationDate = response.NextRoomReservationDate.GetValueOrDefault();
					AlertManager.GetInstance().ShowAlert( false, "REWARDS ERROR", string.Format ( "Players are limited to one complimentary room Reward at Harborview Hotels per visit.  You will not be able to purchase another room Reward until {0}.", nextRoomReservationDate.ToString("MMMM dd, yyyy") ), null, -1f, true, 1f, null, "OK", null, null );
				}
				else if ( response.NextRoomReservationDate == null )
				{
					AlertManager.GetInstance().ShowAlert(false, "REWARDS ERROR", "You already have a complimentary room reward in your wallet from Harborview Hotels.  Please contact Harborview Hotels to make your room reservation.", null, -1f, true, 1f, null, "OK", null, null );
				}
			}
			else if (response.PlayerLimitReached)
			{
				AlertManager.GetInstance().ShowAlert(false, "REWARDS ERROR", "Your purchase limit for this reward has been reached.", null, -1f, true, 1f, null, "OK", null, null);
			}
			else if (response.PurchaseRestricted)
			{
				AlertManager.GetInstance().ShowAlert(false, "REWARDS ERROR", "You are restricted from purchasing this reward.", null, -1f, true, 1f, null, "OK", null, null);
			}
			else if (response.RewardQuantityReached)
			{
				AlertManager.GetInstance().ShowAlert(false, "REWARDS ERROR", "Sorry, this reward is sold out.", null, -1f, true, 1f, null, "OK", null, null);
			}
			else
			{
				// With the first argument true, the title and body are passed as localization keys
				// rather than literal text.
				AlertManager.GetInstance().ShowAlert(true, "ALERT_REWARD_PURCHASE_FAILED_TITLE", "ALERT_REWARD_PURCHASE_FAILED_BODY", null, -1f, true, 1f, null, "OK", null, null);
			}

			//track failed reward event
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters( ConfigManager.Analytics.GetCommonTrackingEvent( TrackingCommon.Error_View),
			                                                          new Dictionary<string, string> {
				{ "st3", "Failed to purchase reward" }
			});
		});

		// The return value tells the server layer whether the error was one of the known reward
		// errors. Only those six flags count; a room-limit-only response counts as unhandled even
		// though it gets its own message below.
		return isHandleableError;
	}

	/// <summary>
	/// Update purchase confirmation pane
	/// </summary>
	/// <param name="purchasedReward"></param>
	private void UpdatePurchaseConfirmationDisplay( IPurchasedReward purchasedReward ) 
	{
		m_purchaseConfirmedContent.SetRedemptionCode ( purchasedReward.RedemptionCode );
		m_purchaseConfirmedContent.SetExpiration ( purchasedReward.Expires );
	}

	/// <summary>
	/// Helper for scrolling text blocks
	/// </summary>
	/// <param name="title"></param>
	/// <param name="body"></param>
	/// <param name="numEndingNewlines"></param>
	/// <returns></returns>
	private string CreateScrollingTextBlock( string title, string body, int numEndingNewlines=2 ) 
	{
		// For example, title "A", body "B" and 2 newlines give "A\nB\n\n". The full description
		// passes 1, 2 or 0 to control spacing between blocks.
		string result = title + "\n" + body;
		for ( int i = 0 ; i < numEndingNewlines ; i++ ) 
		{
			result += "\n";
		}
		return result;
	}

	/// <summary>
	/// Clear out teh layout of teh purchased rewards section when the dialog is dimissed
	/// </summary>
	private void DismissedRewardPurchaseDialog () 
	{
		// Every way of dismissing the dialog clears the wallet's selected reward.
		CallClearSelectedRewardCallback();
	}

	private void CallClearSelectedRewardCallback()
	{
		// The callback is optional and may be null when no wallet selection needs clearing.
		if (m_clearSelectedRewardCallback != null) {
			m_clearSelectedRewardCallback();
		}
	}

	private void OnBackToDescAndTermsOverviewButtonPressed( BaseButton button )
	{
		// Back from the full description or terms returns to the overview. That refreshes the
		// buttons and resets the slider.
		ChangeDialogState(RewardPurchaseDialogStateEnum.DescAndTermsOverview); 
	}
}
