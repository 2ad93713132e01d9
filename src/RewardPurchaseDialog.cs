/*
 * Collects a first name, last name and email for a reward purchase and enables the buy button only
 * when the input passes validation. Callers may set the reward name, location, button text and
 * press handler before Awake has resolved the child objects. In that case each setter keeps the
 * value in a stored field, and Start replays it. Start also disables the buy button and subscribes
 * all three text fields. After that, every edit reruns the email check and the non-empty check.
 */
using UnityEngine;

public class RewardPurchaseDialog : Dialog
{
    private InputTextfield m_firstNameInputText;
    private InputTextfield m_lastNameInputText;
    private InputTextfield m_emailInputText;

    public string FirstNameText { get { return m_firstNameInputText.Text; } }
    public string LastNameText { get { return m_lastNameInputText.Text; } }
    public string EmailText { get { return m_emailInputText.Text; } }

    private tk2dTextMesh m_rewardNameText;
    /// <summary>
    /// The stored fields hold values given before the matching object existed. Each stays null once
    /// applied, so Start replays only pending values.
    /// </summary>
    private string m_storedRewardNameText = null;

    private tk2dTextMesh m_rewardLocationText;
    private string m_storedRewardLocationText = null;

    private ScalingButton m_purchaseButton;
    private string m_storedPurchaseButtonText = null;
    private BaseButton.ButtonHandlerDelegate m_storedPurchaseDelegate = null;

    protected override void Awake()
    {
        base.Awake();

        m_rewardNameText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardNameText").GetComponent<tk2dTextMesh>();
        m_rewardLocationText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "RewardLocationText").GetComponent<tk2dTextMesh>();
        m_purchaseButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "BuyButton").GetComponent<ScalingButton>();

        GameObject innerTextAreaSubtree = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextArea");

        m_firstNameInputText = GameObjectUtils.GetChildGameObjectByName(innerTextAreaSubtree, "NP-firstNameInputText").GetComponent<InputTextfield>();
        m_lastNameInputText = GameObjectUtils.GetChildGameObjectByName(innerTextAreaSubtree, "NP-lastNameInputText").GetComponent<InputTextfield>();
        m_emailInputText = GameObjectUtils.GetChildGameObjectByName(innerTextAreaSubtree, "NP-emailInputText").GetComponent<InputTextfield>();
    }

    protected override void Start()
    {
        base.Start();
        // The button starts disabled because the fields begin unvalidated. Only ValidateDataInput
        // turns it back on.
        m_purchaseButton.SetButtonEnabled(false);
        m_firstNameInputText.TextfieldTextModifiedEvent += OnTextfieldModified;
        m_lastNameInputText.TextfieldTextModifiedEvent += OnTextfieldModified;
        m_emailInputText.TextfieldTextModifiedEvent += OnTextfieldModified;
        
        // These replays cover setters called before Awake. By now the references exist, so each
        // call applies its value and clears the stored copy.
        if (m_storedPurchaseDelegate != null)
        {
            SetOnPurchaseRewardButtonPressedEvent(m_storedPurchaseDelegate);   
        }

        if (m_storedPurchaseButtonText != null)
        {
            SetPurchaseButtonCostText(m_storedPurchaseButtonText);
        }
        if (m_storedRewardNameText != null)
        {
            SetRewardNameText(m_storedRewardNameText);
        }
        if (m_storedRewardLocationText != null)
        {
            SetRewardLocationText(m_storedRewardLocationText);
        }

    }

    private void OnTermsAcceptCheckboxModified(CheckboxBase checkbox)
    {
        ValidateDataInput();
    }

    /// <summary>
    /// Clearing the button's existing handlers first means repeated calls leave exactly one
    /// purchase handler attached, not an accumulating chain.
    /// </summary>
    public void SetOnPurchaseRewardButtonPressedEvent(BaseButton.ButtonHandlerDelegate pressDelegate)
    {
        if (null == m_purchaseButton)
        {
            // The button is assigned in Awake, so before that the delegate is kept for Start to
            // attach.
            m_storedPurchaseDelegate = pressDelegate;
        }
        else
        {
            m_purchaseButton.ClearButtonPressedEvent();
            m_purchaseButton.ButtonPressedEvent += pressDelegate;
            m_storedPurchaseDelegate = null;
        }
    }


    /// <summary>
    /// Like the other setters, it either applies the text now or defers it to Start when the text
    /// mesh is not yet resolved.
    /// </summary>
    public void SetRewardNameText(string text)
    {
        if (null == m_rewardNameText)
        {
            m_storedRewardNameText = text;
        }
        else
        {
            tk2dTextMeshUtils.SetText(m_rewardNameText, text);
            m_storedRewardNameText = null;
        }
    }

    public void SetRewardLocationText(string text)
    {
        if (null == m_rewardLocationText)
        {
            m_storedRewardLocationText = text;
        }
        else
        {
            tk2dTextMeshUtils.SetText(m_rewardLocationText, text);
            m_storedRewardLocationText = null;
        }
    }

    /// <summary>
    /// The text is applied through the button's SetButtonText, or deferred to Start if Awake has
    /// not run.
    /// </summary>
    public void SetPurchaseButtonCostText(string text)
    { 
        if (null == m_purchaseButton)
        {
            m_storedPurchaseButtonText = text;
        }
        else
        {
            m_purchaseButton.SetButtonText(text);
            m_storedPurchaseButtonText = null;
        }
    }

    private void OnTextfieldModified(InputTextfield textfield)
    {
        ValidateDataInput();
    }

    /// <summary>
    /// The email is checked first. A failing email turns its field red (RGB 234, 27, 0), disables
    /// the button and returns before the fill check. A passing email resets the field to white, and
    /// the button then depends only on all fields being non-empty.
    /// </summary>
    private void ValidateDataInput()
    {
	    if (RegexUtilities.IsValidEmail(m_emailInputText.Text))
	    {
            m_emailInputText.SetBackgroundFillColor(Color.white);
	    }
        else
        {
            m_emailInputText.SetBackgroundFillColor(ColorUtils.ColorFromIntRgb(234,27,0));
            m_purchaseButton.SetButtonEnabled(false);
            return;
        }

        if (AreAllTextfieldsFilled())
        {
    	    m_purchaseButton.SetButtonEnabled(true);
        }
        else
        {
	        m_purchaseButton.SetButtonEnabled(false);
        }
    }

    private bool AreAllTextfieldsFilled()
    {
        // Only length is tested, so a name of just spaces counts as filled.
        return m_firstNameInputText.Text.Length > 0 && m_lastNameInputText.Text.Length > 0 && m_emailInputText.Text.Length > 0;
    }
}
