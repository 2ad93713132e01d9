using DorveRo.Analytics;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardEducationDialog : Dialog
{
	private ScalingButton m_viewRewardsButton;															// Close dialog button.

	protected override void Awake()
	{
		base.Awake();
		
		// Set up object references.
		m_viewRewardsButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-viewRewardsButton").GetComponent<ScalingButton>();
		m_viewRewardsButton.ButtonPressedEvent += OnViewRewardsButtonPressed;
		
		// If rewards are open already then hide this button. This case is hit when we hit the 
		// first reward and are walking through the active reward flow.
		if (ViewManager.GetInstance().GetViewController().IsSubViewCurrentlyLoaded("Rewards"))
		{
			m_viewRewardsButton.gameObject.SetActive(false);
		}
		else
		{
			m_viewRewardsButton.gameObject.SetActive(true);
		}
		
		// Log Metric
		CommonTrackingEvent commonEvent = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Rewards_InfoView);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("st3", ViewManager.GetInstance().GetTopViewName());
		UniversalAnalyticsManager.Instance.LogEventWithParameters(commonEvent, parameters);	
	}
	
	protected override void Start()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_HUD_XP_meter_click_open, 0.5f);

		base.Start();
	}
    #region Event Handling
	private void OnViewRewardsButtonPressed(BaseButton button)
	{
		button.SetButtonEnabled(false);
		
		// Head over to the rewards view.
		ShowRewardView();
	}
	
	private void ShowRewardView()
	{
		EventManager.OnTransitionToMenu("Rewards", false);	
	}
	#endregion
	
	#region Helper Functions

	/// <summary>
	/// Animates dialog closing and then destroys gameObject.
	/// </summary>
	protected override IEnumerator coAnimateOut ()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish, 0.5f);
		yield return StartCoroutine(base.Base_Dialog_coAnimateOut());
	}
	#endregion
}
