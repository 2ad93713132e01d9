/*
 * A base meter that tracks whether it is shown and turns its optional button off while the view is
 * locked. Awake subscribes to the global lock and unlock events, and OnDestroy removes the same
 * handlers.
 */
using System;
using UnityEngine;

public class Meter : MonoBehaviour
{
	[SerializeField] public  RollUpTextField meterRollUp;
	[SerializeField] public GameObject meterBezierTarget;
	[SerializeField] protected BaseButton meterButton;
	
	public bool shown{ get; protected set; }

	protected virtual void Awake()
	{
		// A meter starts out counted as shown. Show and Hide keep this flag in step with the
		// active state of the GameObject.
		shown = true;
		EventManager.LockView += OnLockView;
		EventManager.UnlockView += OnUnlockView;
	}

	protected virtual void OnUnlockView()
	{
		if (meterButton != null)
		{
			meterButton.SetButtonEnabled(true);
		}
	}

	protected virtual void OnLockView(bool shouldLockBackButton)
	{
		if (meterButton != null)
		{
			meterButton.SetButtonEnabled(false);
		}
	}
	
	public virtual void Show()
	{
		gameObject.SetActive(true);
		shown = true;
	}

	public virtual void Hide(Action callback = null)
	{
		shown = false;
		gameObject.SetActive(false);
	}
	
	public void OnDestroy()
	{
		EventManager.LockView -= OnLockView;
		EventManager.UnlockView -= OnUnlockView;
	}
}
