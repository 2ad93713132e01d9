/*
 * Fits the reward terms text and the terms-and-conditions link into a parent slider. The link is
 * moved just under the text, and the span from the top of the text to below the link is measured.
 * The slider is locked when that span fits its collider height; otherwise it gets a scroll range
 * equal to the overflow. Awake's child lookups must run before either public method.
 */
using UnityEngine;
using DorveRo.Segmentation;

/// <summary>
/// Description: Reward terms popup, terms and legal agreements
/// </summary>
public class RewardTermsContent : MonoBehaviour
{
	/// <summary>
	/// Gap, in the text's local units, between the bottom of the text and the link; doubled (40) it
	/// is also the auto-scroll offset.
	/// </summary>
	const int const_SCROLLING_ELEMENT_Y_SPACING = 20;
	
	tk2dTextMesh		m_rewardTermsText;
	HyperLinkText		m_myVEGASTermsAndConditionsLink;
	
	[SerializeField]
	Slider				m_parentShellSlider;
	
	float				m_scrollSize;

	protected virtual void Awake()
	{
		m_rewardTermsText = GameObjectUtils.GetChildGameObjectByName(gameObject, "RewardTermsText").GetComponent<tk2dTextMesh>();
		m_myVEGASTermsAndConditionsLink = GameObjectUtils.GetChildGameObjectByName(gameObject, "NP-myVEGASTermsAndCondLink").GetComponent<HyperLinkText>();
	}
	
	public void SetRewardTermsText(string text)
	{
		tk2dTextMeshUtils.SetText(m_rewardTermsText, text);
		
		UpdateSlideAreaLayout(false);
	}
	
	/// <summary>
	/// SetRewardTermsText passes false, so new text stops any auto-scroll on overflowing content;
	/// true starts auto-scroll when the content overflows.
	/// </summary>
	public void UpdateSlideAreaLayout(bool isVisible)
	{
		float				parentRatio;
		
		Bounds 				textBounds = GameObjectUtils.GetGameObjectBounds(m_rewardTermsText.gameObject);
		Vector3				localPos;
		Vector3				worldTop;
		Vector3				worldBottom;
		
		// Despite the names, localPos and worldTop are the top and bottom of the slider collider
		// in world space, so parentRatio is its visible height.
		localPos = m_parentShellSlider.gameObject.transform.TransformPoint(0, m_parentShellSlider.SliderCollider.center.y + (m_parentShellSlider.SliderCollider.size.y/2), 0);
		worldTop = m_parentShellSlider.gameObject.transform.TransformPoint(0, m_parentShellSlider.SliderCollider.center.y - (m_parentShellSlider.SliderCollider.size.y/2), 0);
		parentRatio = Mathf.Abs(localPos.y - worldTop.y);
		
		Bounds 				hyperLinkBounds = GameObjectUtils.GetGameObjectBounds(m_myVEGASTermsAndConditionsLink.gameObject);
		Vector3				displacePos;
		
		displacePos = m_myVEGASTermsAndConditionsLink.gameObject.transform.position;
		worldTop = m_rewardTermsText.gameObject.transform.TransformPoint(0f, textBounds.center.y - textBounds.extents.y - const_SCROLLING_ELEMENT_Y_SPACING, 0);
		m_myVEGASTermsAndConditionsLink.gameObject.transform.position = new Vector3(displacePos.x, worldTop.y, displacePos.z);
		
		localPos = m_rewardTermsText.gameObject.transform.TransformPoint(0f, textBounds.center.y + textBounds.extents.y - m_rewardTermsText.transform.localPosition.y, 0);
		worldBottom = m_myVEGASTermsAndConditionsLink.gameObject.transform.TransformPoint(0f, hyperLinkBounds.center.y - hyperLinkBounds.size.y, 0);
		
		m_scrollSize = Mathf.Abs(localPos.y - worldBottom.y);
		
		// Example: a visible height of 300 and a content span of 500 give a scroll range of 200; a
		// span of 300 or less locks the slider.
		if (m_scrollSize <= parentRatio)
		{
			m_parentShellSlider.SetSlideable(false);
		}
		else
		{
			m_parentShellSlider.SetUIAnchorPosition(new Vector3(0, 0, 0));
			m_parentShellSlider.SetUIBounds(0, 0, 0, m_scrollSize - parentRatio);
			m_parentShellSlider.SetSlideable(true);
			if (isVisible)
				m_parentShellSlider.autoScroll(new Vector3(0, const_SCROLLING_ELEMENT_Y_SPACING * 2, 0), 1, true);
			else
				m_parentShellSlider.stopAutoScroll();
		}
	}
}
