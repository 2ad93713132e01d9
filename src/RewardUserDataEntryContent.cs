/*
 * Collects email, first name and last name for reward redemption and, after every edit, tells a
 * listener whether the form can be submitted. Awake finds the three fields by child name and Start
 * subscribes to their edit events, so validation runs on edits only once Start has run. The
 * listener set through SetInputValidCallback receives true only when the email passes the regex
 * check and all three fields are non-empty. With no listener, validation still runs but reports
 * nothing.
 */
using UnityEngine;
using DorveRo.Segmentation;

/// <summary>
/// Description: user data input popup, email, firstname and lastname input for reward redemption
/// </summary>
public class RewardUserDataEntryContent : MonoBehaviour
{
	InputTextfield			m_emailInputText;
	InputTextfield			m_firstNameInputText;
	InputTextfield			m_lastNameInputText;
	
	System.Action<bool> 	m_isInputValidCallback;
	
	public string FirstNameText
	{
		get { return m_firstNameInputText.Text; }
	}
	
	public string LastNameText
	{
		get { return m_lastNameInputText.Text; }
	}
	
	public string EmailText
	{
		get { return m_emailInputText.Text; }
	}
	
	protected virtual void Awake()
	{
		m_emailInputText = GameObjectUtils.GetChildGameObjectByName(gameObject, "NP-emailInputText").GetComponent<InputTextfield>();
		m_firstNameInputText = GameObjectUtils.GetChildGameObjectByName(gameObject, "NP-firstNameInputText").GetComponent<InputTextfield>();
		m_lastNameInputText = GameObjectUtils.GetChildGameObjectByName(gameObject, "NP-lastNameInputText").GetComponent<InputTextfield>();
	}

	// Use this for initialization
	protected virtual void Start()
	{
		m_firstNameInputText.TextfieldTextModifiedEvent += OnNameTextfieldModified;
		m_lastNameInputText.TextfieldTextModifiedEvent += OnNameTextfieldModified;
		m_emailInputText.TextfieldTextModifiedEvent += OnEmailTextfieldModified;
	}
	
	public void SetInputValidCallback(System.Action<bool> inputValidCheckCallback)
	{
		m_isInputValidCallback = inputValidCheckCallback;
	}
	
	private void OnEmailTextfieldModified(InputTextfield textfield)
	{
		// Colors only the email text: black when it parses as an email, red otherwise; the name
		// fields are never tinted.
		if (RegexUtilities.IsValidEmail(m_emailInputText.Text)) 
		{
			m_emailInputText.SetTextColor(Color.black);
		}
		else
		{
			m_emailInputText.SetTextColor(ColorUtils.ColorFromIntRgb(234, 27, 0));
		}
		
		ValidateDataInput();
	}
	
	private void OnNameTextfieldModified(InputTextfield textfield)
	{
		ValidateDataInput();
	}
	
	/// <summary>
	/// Public, so it can be called directly to report the current state without waiting for an
	/// edit.
	/// </summary>
	public void ValidateDataInput()
	{
		if (!RegexUtilities.IsValidEmail(m_emailInputText.Text))
		{
			if (m_isInputValidCallback != null)
				m_isInputValidCallback(false);
			
			return;
		}
		if (AreAllTextfieldsFilled())
		{
			if (m_isInputValidCallback != null)
				m_isInputValidCallback(true);
		}
		else
		{
			if (m_isInputValidCallback != null)
				m_isInputValidCallback(false);
		}
	}
	
	bool AreAllTextfieldsFilled()
	{
		// Only length is checked, so a name made only of spaces counts as filled.
		return ((m_firstNameInputText.Text.Length > 0) &&
	   	 	    (m_lastNameInputText.Text.Length > 0) &&
	   		    (m_emailInputText.Text.Length > 0));
	}
}
