using UnityEngine;

/// <summary>
/// Full-description content with an optional more-info block below it. Every setter re-sizes the
/// parent shell's slider.
/// </summary>
public class RewardFullDescContent : MonoBehaviour 
{
	#region Init
	private const int const_SCROLLING_ELEMENT_Y_SPACING = 20;													// The amount of spacing (in pixels) between the terms text and the bottom of the box. Used to enable down scrolling.
	private const int const_SCROLLING_INPUT_TEXT_SECTION_Y_SPACING = 50;
	
	// Data input objects.
	private tk2dTextMesh m_fullRewardDescText = null;
	
	// Additional info objects
	private HyperLinkText m_moreInfoLink = null;
	private tk2dTextMesh m_moreInfoText = null;
	[SerializeField] private Slider m_parentShellSlider;
	
	protected virtual void Awake() 
	{
		// Set up object references.
		m_fullRewardDescText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "FullRewardDescText").GetComponent<tk2dTextMesh>();
		m_moreInfoLink = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "NP-moreInfoLink").GetComponent<HyperLinkText>();
		m_moreInfoText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "MoreInfoText").GetComponent<tk2dTextMesh>();
	}
	#endregion
	
	#region Public API
	public void DisplayMoreInfoSection(string moreInfoText, string linkLabel, string urlLink)
	{		
		// The inner setter re-sizes with isVisible false, which stops autoscroll. The final call
		// below then restarts it.
		SetMoreInfoText(moreInfoText);
		SetMoreInfoHyperLink(linkLabel, urlLink);
		
		m_moreInfoText.gameObject.SetActive(true);
		m_moreInfoLink.gameObject.SetActive(true);
		
		UpdateSlideAreaLayout(true);
	}
	
	public void HideMoreInfoSection()
	{
		m_moreInfoText.gameObject.SetActive(false);
		m_moreInfoLink.gameObject.SetActive(false);
		
		UpdateSlideAreaLayout(false);
	}
	
	private void SetMoreInfoText(string text)
	{
		tk2dTextMeshUtils.SetText(m_moreInfoText, text);
		UpdateSlideAreaLayout(false);
	}
	
	private void SetMoreInfoHyperLink(string linkLabel, string urlLink)
	{
		m_moreInfoLink.SetHyperLink(linkLabel, urlLink);
	}
	
	public void SetFullRewardDescriptionText(string text)
	{
		tk2dTextMeshUtils.SetText(m_fullRewardDescText, text);		
		UpdateSlideAreaLayout(false);
	}
	#endregion
	
	/// <summary>
	/// Update this component's slider contents and autoscroll.
	/// </summary>
	public void UpdateSlideAreaLayout(bool isVisible)
	{
		// Get the full description bounds so we can calculate things from there.
		Bounds fullRewardDescBounds = GameObjectUtils.GetGameObjectBounds(m_fullRewardDescText.gameObject);
		
		// Find out the bottom boundary of the slide control. Starting with the origin point of the list collider we calculate its height base on the scaling factor of the game object and half of the size.
		Vector3 sliderTopPosition = m_parentShellSlider.gameObject.transform.TransformPoint(0.0f, m_parentShellSlider.SliderCollider.center.y + m_parentShellSlider.SliderCollider.size.y / 2.0f, 0.0f);
		Vector3 sliderBottomPosition = m_parentShellSlider.gameObject.transform.TransformPoint(0.0f, m_parentShellSlider.SliderCollider.center.y - m_parentShellSlider.SliderCollider.size.y / 2.0f, 0.0f);
		float visibleRegion = Mathf.Abs(sliderTopPosition.y - sliderBottomPosition.y);
		
		// Determine the scroll range.
		float scrollingRegion;

		// If the info box is active, then account for it in the bottom bounds (where the bottom is), moving the info
		// and link boxes to be underneath the top body and calculating the bottom bounds accordingly.
		if (m_moreInfoText.gameObject.activeInHierarchy)
		{
			Bounds moreInfoLinkBounds = GameObjectUtils.GetGameObjectBounds(m_moreInfoLink.gameObject);	
			Vector3 formerPosition = m_moreInfoLink.gameObject.transform.position;
			Vector3 linkPosition = m_fullRewardDescText.gameObject.transform.TransformPoint(0.0f, fullRewardDescBounds.center.y - fullRewardDescBounds.extents.y - const_SCROLLING_ELEMENT_Y_SPACING, 0.0f);
			m_moreInfoLink.gameObject.transform.position = new Vector3(formerPosition.x, linkPosition.y, formerPosition.z);
		
			Bounds moreInfoBounds = GameObjectUtils.GetGameObjectBounds(m_moreInfoText.gameObject);
			Vector3 formerInfoPosition = m_moreInfoText.gameObject.transform.position;
			Vector3 infoPosition = m_moreInfoLink.gameObject.transform.TransformPoint(0.0f, moreInfoLinkBounds.center.y - moreInfoLinkBounds.extents.y - const_SCROLLING_ELEMENT_Y_SPACING, 0.0f);
			m_moreInfoText.gameObject.transform.position = new Vector3(formerInfoPosition.x, infoPosition.y, formerInfoPosition.z);
			
			// Set points for calculating size.
			sliderTopPosition = m_fullRewardDescText.gameObject.transform.TransformPoint(0.0f, fullRewardDescBounds.center.y + fullRewardDescBounds.extents.y - m_fullRewardDescText.transform.localPosition.y, 0.0f);	
			// The bottom uses the full size of the more-info text, which adds half its height as
			// bottom margin.
			sliderBottomPosition = m_moreInfoText.gameObject.transform.TransformPoint(0.0f, moreInfoBounds.center.y - moreInfoBounds.size.y, 0.0f);
		}
		// Else, just set the top and bottom bounds and open those.
		else 
		{
			sliderTopPosition = m_fullRewardDescText.gameObject.transform.TransformPoint(0.0f, fullRewardDescBounds.center.y + fullRewardDescBounds.extents.y - m_fullRewardDescText.transform.localPosition.y, 0.0f);	
			// Here the bottom is the top plus the size plus 20, so it lies above the top. The Abs
			// below makes the range the description height plus 20.
			sliderBottomPosition = sliderTopPosition + fullRewardDescBounds.size + new Vector3(0.0f, const_SCROLLING_ELEMENT_Y_SPACING, 0.0f);
		}
		
		// finalize the scroll range.
		scrollingRegion = Mathf.Abs(sliderTopPosition.y - sliderBottomPosition.y);
		
		// If the scroll region size is smaller or equal to the visible region of the slider then the slider is not necessary so just disable it.
		// Otherwise update the slider settings for the new scroll region size, which is the entire body of the text - visible region, set it to slidable.
		if (scrollingRegion <= visibleRegion)
		{
			m_parentShellSlider.SetSlideable(false);
		}
		else
		{
			m_parentShellSlider.SetUIAnchorPosition (new Vector3(0.0f, 0.0f, 0.0f));
			m_parentShellSlider.SetUIBounds(0.0f, 0.0f, 0.0f, scrollingRegion - visibleRegion);
			m_parentShellSlider.SetSlideable(true);
			
			if (isVisible)
			{
				// Same as the overview's autoscroll, but with 1 instead of 2.0f as the second
				// argument.
				m_parentShellSlider.autoScroll(new Vector3(0, 40, 0), 1, true);
			}
			else
			{
				m_parentShellSlider.stopAutoScroll();
			}
		}
	}
}
