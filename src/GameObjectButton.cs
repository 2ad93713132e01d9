/*
 * Shows the button's state by switching child GameObjects on and off. Each state handler runs the
 * base behaviour first, then turns on the visual for its state and turns off the other two. Setup
 * looks up any visual not set in the inspector by the child names down, up and disabled. It then
 * shows the up look with no sound and no events.
 */
using UnityEngine;

// NOTE: This class's parent is more of a "Widget"
public class GameObjectButton : BaseButton
{
	#region Button Visuals
	// GameObjects containing the graphics and effects for each button state
	[SerializeField] protected GameObject m_buttonDownVisual;
	[SerializeField] protected GameObject m_buttonUpVisual;
	[SerializeField] protected GameObject m_buttonDisabledVisual;
	#endregion

	#region State Change Handlers

	/// <summary>
	/// BaseButton.Awake calls this after its text and audio lookup and before it sets the awake
	/// flag.
	/// </summary>
	protected override void SetupDerivedButton()
	{
		base.SetupDerivedButton();

		// Localize the visual objects and set initial state
		if (null == m_buttonDownVisual)
			m_buttonDownVisual = this.gameObject.GetChildGameObjectByName("down");

		if (null == m_buttonUpVisual)
			m_buttonUpVisual = this.gameObject.GetChildGameObjectByName("up");

		if (null == m_buttonDisabledVisual)
			m_buttonDisabledVisual = this.gameObject.GetChildGameObjectByName("disabled");

		// If there is neither a down nor an up visual, setup stops here and the initial ButtonUp
		// below is skipped. A disabled visual alone does not prevent this.
		if (null == m_buttonDownVisual && null == m_buttonUpVisual)
		{
			PSLog.LogError(this, "Button named \"" + name + "\" is lacking both a down and up state and isn't going to function correctly!");
			return;
		}

		// Set to Up for init, no sounds, and no events fired
		ButtonUp(false, false);
	}

	/// <summary>
	/// There is no Pressed override, so entering Pressed keeps whichever visual was shown last.
	/// </summary>
	protected override void ButtonUp(bool isPlayingSound = true, bool isFiringEvent = true)
	{
		base.ButtonUp(isPlayingSound, isFiringEvent);

		if (null != m_buttonUpVisual) m_buttonUpVisual.SetActive(true);
		if (null != m_buttonDownVisual) m_buttonDownVisual.SetActive(false);
		if (null != m_buttonDisabledVisual) m_buttonDisabledVisual.SetActive(false);
	}

	protected override void ButtonDown(bool isPlayingSound = true, bool isFiringEvent = true)
	{
		base.ButtonDown(isPlayingSound, isFiringEvent);

		if (null != m_buttonDownVisual) m_buttonDownVisual.SetActive(true);
		if (null != m_buttonUpVisual) m_buttonUpVisual.SetActive(false);
		if (null != m_buttonDisabledVisual) m_buttonDisabledVisual.SetActive(false);
	}

	protected override void ButtonDisabled()
	{
		base.ButtonDisabled();

		if (null != m_buttonDisabledVisual) m_buttonDisabledVisual.SetActive(true);
		if (null != m_buttonUpVisual) m_buttonUpVisual.SetActive(false);
		if (null != m_buttonDownVisual) m_buttonDownVisual.SetActive(false);
	}
	#endregion
}
