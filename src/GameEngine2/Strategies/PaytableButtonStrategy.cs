/*
 * Turns PaytableButtonObject into a button that opens the paytable dialog and hides the UI
 * controls. Init must run before any press or OnDestroy, since it adds the ScalingButton component
 * and subscribes the handler.
 */
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
public class PaytableButtonStrategy : AViewStrategy
{
	protected GameObject paytableButtonObject;
	protected ScalingButton paytableButtonComponent;
	
	protected APaytableDialogStrategy paytableDialog;
	protected AUIElementHideableStrategy uiControls;
	
	protected BaseButton.ButtonHandlerDelegate buttonPressedHandler;
	
	public PaytableButtonStrategy() : base()
	{
	}
	
	public void Init()
	{
		PaytableButtonComponent = PaytableButtonObject.AddComponent<ScalingButton>();
		// Kept in a field so OnDestroy can unsubscribe the same delegate instance.
		buttonPressedHandler = delegate(BaseButton btn) {
			ButtonPressed();
		};
		PaytableButtonComponent.ButtonPressedEvent += buttonPressedHandler;
	}

	public void OnDestroy()
	{
		// Unsubscribing is skipped while the application is quitting.
		if (!GE2GameManager.isApplicationQuitting)
		{
			PaytableButtonComponent.ButtonPressedEvent -= buttonPressedHandler;
		}
	}
	
 	#region GETSET
	public GameObject PaytableButtonObject
	{
		get
		{
			return paytableButtonObject;	
		}
		set
		{
			paytableButtonObject = value;	
		}
	}
	
	public ScalingButton PaytableButtonComponent
	{
		get
		{
			return paytableButtonComponent;
		}
		set
		{
			paytableButtonComponent = value;
		}
	}
	
	public APaytableDialogStrategy PaytableDialog
	{
		get
		{
			return paytableDialog;
		}
		set
		{
			paytableDialog = value;
		}
	}
	
	public AUIElementHideableStrategy UIControls
	{
		get
		{
			return uiControls;
		}
		set
		{
			uiControls = value;
		}
	}
	
	#endregion
	
	public void ButtonPressed()
	{
		PSLog.Log("PaytableButtonStrategy.ButtonPressed: Paytable button pressed.");
		
		// Both coroutines start together, so hiding the controls runs alongside showing the
		// paytable, not after it.
		StartCoroutine(this.PaytableDialog.ShowPaytable());
		StartCoroutine(this.UIControls.Hide());
	}	
}
}
