/*
 * Groups the TabButtons found under this object so that one being toggled on turns the rest off.
 * Start collects the buttons, subscribes to their toggle events and activates the button chosen in
 * the inspector. SelectButton activates buttons by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabButtonGroup : MonoBehaviour
{
	protected bool m_isGroupSetup = false;
	
	[SerializeField] private TabButton m_selectedButton;
	
	private List<TabButton> m_buttons = new List<TabButton>();
	
	public int Count
	{
		get { return m_buttons.Count; }
	}
	
	/// <summary>
	/// Matches on GameObject name and returns the first match, or null if none matches.
	/// </summary>
	public TabButton this[string name]
	{
		get 
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				if (m_buttons[i].name == name)
				{
					return m_buttons[i];
				}
			}
			return null;
		}
	}
	
	public virtual void SetupTabButtonGroup()
	{
		TabButton[] buttons = gameObject.GetComponentsInChildren< TabButton >();
		
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].ButtonToggledEvent += TabButtonToggledPressed;
			m_buttons.Add(buttons[i]);
		}
		
		if (m_selectedButton != null)
		{
			SelectButton(m_selectedButton.name, true);
		}
		
		m_isGroupSetup = true;
	}
	
	protected virtual void Start()
	{
		SetupTabButtonGroup();
	}
	
	/// <summary>
	/// Every button whose name matches is activated, and only those can fire an event. All the
	/// others are deactivated. With no match, all are deactivated and a message is logged.
	/// </summary>
	public void SelectButton(string buttonName, bool isFiringEvent)
	{
		bool buttonFound = false;
		
		for (int i = 0; i < m_buttons.Count; i++)
		{
			if (m_buttons[i].name == buttonName)
			{
				m_buttons[i].SetButtonActive(true, isFiringEvent);
				buttonFound = true;
			}
			else
			{
				m_buttons[i].SetButtonActive(false);
			}
		}
		
		if (!buttonFound)
		{
			PSLog.Log (this, "TabButtonGroup named " + name + "; passed a name which isn't the same as any buttons!");
		}
	}
	
	private void TabButtonToggledPressed(ToggleButton button) 
	{
		// Only a toggle to active deactivates the others; toggling a button off leaves the rest as
		// they are.
		if (button.IsButtonActive)
		{
			for (int i = 0; i < m_buttons.Count; i++)
			{
				if (button != m_buttons[i])
				{
					m_buttons[i].SetButtonActive(false);
				}
			}
		}
	}
}
