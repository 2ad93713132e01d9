using System;
using UnityEngine;

/// <summary>
/// Overview content: a short description with a link to the full text, claim details and a terms
/// link, stacked vertically, with the parent shell's slider sized to fit.
/// </summary>
public class RewardDescAndTermsOverviewContent : MonoBehaviour 
{
	private const	int		const_FULL_REWARD_DESC_LINK_SPACING = 2;													// y spacing between reward description and view-full-reward-description link.
	private const	int		const_REDEMPTION_SPACING = 50;																// y spacing between reward description and claim-details object.
	/// <summary>
	/// Terms sit 80 units below the top of the redemption block, which is 130 in total from the
	/// redemption spacing base.
	/// </summary>
	private const	int		const_REWARD_TERMS_SPACING = const_REDEMPTION_SPACING + 80;									// y spacing between reward description and terms-and-conditions-link object.
	private const	int		const_SCROLL_BOTTOM_Y_OFFSET = 100;															// Bottom offset.

	private GameObject	m_centeredContent;
	private GameObject	m_description;
	private GameObject	m_redemption;
	private GameObject	m_rewardTerms;
	
	private tk2dTextMesh	m_rewardShortDescText;																		// Text field for short reward description. There is not a full reward description text field because this view has a link to full description text.
	private HyperLinkText	m_fullRewardDescLink;																		// Link for view-full-reward-description link.
	private tk2dTextMesh	m_redemptionTimeText;																		// Text field for claim-details.
	private HyperLinkText	m_rewardTermsAndConditionsLink;																// Link for terms-and-conditions-link.
	[SerializeField]private Slider   m_parentShellSlider;                                                               // Reference to the slider that makes this scrolling.

	private void Awake()
	{
		m_centeredContent 				= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content");
		
		m_description					= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content/Description");
		m_redemption					= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content/Redemption");
		m_rewardTerms					= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content/RewardTerms");
		
		m_rewardShortDescText			= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content/Description/RewardShortDescText").GetComponent<tk2dTextMesh>();
		m_fullRewardDescLink			= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content/Description/NP-fullRewardDescLink").GetComponent<HyperLinkText>();
		m_redemptionTimeText			= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content/Redemption/RedemptionPeriodText").GetComponent<tk2dTextMesh>();
		m_rewardTermsAndConditionsLink	= GameObjectUtils.GetChildGameObjectByName(this.gameObject, "CenteredAnchor/Content/RewardTerms/NP-rewardTermsAndCondLink").GetComponent<HyperLinkText>();
	}
	
	public void SetRewardShortDescText(string text)
	{
		tk2dTextMeshUtils.SetText(m_rewardShortDescText, text); 
	}
	
	public void SetFullRewardsDescCallback(System.Action callback)
	{
		m_fullRewardDescLink.SetLinkCallback(callback);
	}
	
	public void SetRedemptionTimeText(string text)
	{
		tk2dTextMeshUtils.SetText(m_redemptionTimeText, text);
	}
	
	public void SetRewardTermsAndConditionsCallback (System.Action callback)
	{
		m_rewardTermsAndConditionsLink.SetLinkCallback(callback);
	}
	
	/// <summary>
	/// Must run after the texts are set, since each position is read from the current bounds. The
	/// steps run top-down, so the redemption block is placed from the description group after the
	/// link has moved.
	/// </summary>
	public void LayoutEntries()
	{
		/////////////////////
		// Layout & Sizing //
		/////////////////////
		// Get bounds for description.
		Bounds rewardShortDescBounds	= GameObjectUtils.GetGameObjectBounds(m_rewardShortDescText.gameObject);
		
		// Determine bottom bounds of description.
		Vector3 descBound				= m_rewardShortDescText.transform.localPosition - new Vector3(0, rewardShortDescBounds.size.y, 0);
		
		// Position full-reward-description link below reward description.
		Vector3 fullDescLinkPosition	= m_fullRewardDescLink.transform.localPosition;
		fullDescLinkPosition.y			= (descBound.y - const_FULL_REWARD_DESC_LINK_SPACING);
		m_fullRewardDescLink.transform.localPosition = fullDescLinkPosition;

		// Get bounds for owner content.
		Bounds ownerContentBounds = GameObjectUtils.GetGameObjectBounds(m_description);
		
		// Determine bottom bounds of owner content.
		Vector3 ownerContentBound = m_description.transform.localPosition - new Vector3(0, ownerContentBounds.size.y, 0);
		
		// Position claim-details text below owner content section.
		Vector3 redemptionPosition = m_redemption.transform.localPosition;
		redemptionPosition.y = (ownerContentBound.y - const_REDEMPTION_SPACING);
		m_redemption.transform.localPosition = redemptionPosition;
		
		// Position terms-and-conditions-link below claim-details text.
		Vector3 rewardTermsPosition = m_rewardTerms.transform.localPosition;
		// Measured from the new redemption y, not from its bounds, so a taller redemption text
		// does not push the terms down.
		rewardTermsPosition.y = (redemptionPosition.y - const_REWARD_TERMS_SPACING);
		m_rewardTerms.transform.localPosition = rewardTermsPosition;
	}

	/// <summary>
	/// Updates this slider to the proper size based on our inner content.  This is called from the parent shell so as to
	/// always calc before this object is made visible (as this object's methods may
	/// be called many times in it's life from our shell's docking and content logic).
	/// This function is named the same as super-class in part for code analysis, but
	/// also because it matches intent.
	/// </summary>
	/// <param name='isVisible'> If true, this slider will be set to autoscroll when scrolling is needed;
	/// otherwise any current autoscroll is stopped. </param>
	public void UpdateSlideAreaLayout(bool isVisible)
	{
		// Find the entire scrollable area which is the content's entire size.  By using the entire size on all three
		// axes, we remove any child collisions from the calculation of the height
		Bounds contentBounds = GameObjectUtils.GetGameObjectBounds(m_centeredContent.gameObject);
		
		// Find out the bottom and top boundary of the slide control. Starting with the origin point of the list collider we calculate its height base on the scaling factor of the game object and half of the size.
		Vector3 sliderTopPosition = m_parentShellSlider.gameObject.transform.TransformPoint(0.0f, m_parentShellSlider.SliderCollider.center.y + m_parentShellSlider.SliderCollider.size.y / 2.0f, 0.0f);
		// The visible height is reduced by 100 at the bottom. The comparison below and the scroll
		// range both use the reduced height, so content taller than it scrolls, and the
		// range is content minus the reduced height. For example, a collider of 400 and content of
		// 450 give a visible region of 300 and a range of 150.
		Vector3 sliderBottomPosition = m_parentShellSlider.gameObject.transform.TransformPoint(0.0f, m_parentShellSlider.SliderCollider.center.y - m_parentShellSlider.SliderCollider.size.y / 2.0f + const_SCROLL_BOTTOM_Y_OFFSET, 0.0f);		
		float visibleRegion = Mathf.Abs(sliderTopPosition.y - sliderBottomPosition.y);
		float scrollingContentScrollRange = contentBounds.size.y;
		
		// If the scroll region size is smaller or equal to the visible region of the slider then the slider is not necessary so just disable it.
		// Otherwise update the slider settings for the new scroll region size, which is the entire body of the text - visible region, set it to slidable.
		if (scrollingContentScrollRange <= visibleRegion)
		{
			m_parentShellSlider.SetSlideable(false);
		}
		else
		{
			m_parentShellSlider.SetUIAnchorPosition (new Vector3(0.0f, 0.0f, 0.0f));
			m_parentShellSlider.SetUIBounds(0.0f, 0.0f, 0.0f, scrollingContentScrollRange - visibleRegion);
			m_parentShellSlider.SetSlideable(true);
			
			// In the case that we need scrolling and we've been made visible, start autoscrolling down.
			if (isVisible)
			{
				// Scrolls at 40 units on y with a 2 argument. The call is made only when scrolling
				// is needed.
				m_parentShellSlider.autoScroll(new Vector3(0, 40, 0), 2.0f, true);
			}
			// Otherwise turn off the current autoscroll (if on) so as to revert to the top of the slider on hide.
			else
			{
				m_parentShellSlider.stopAutoScroll();
			}
			
		}
	}	
}
