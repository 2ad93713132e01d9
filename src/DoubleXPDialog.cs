/*
 * Shows the remaining double-XP time, switches from the active to the inactive panel when the
 * timer runs out, and its buy-more button closes the dialog and opens the store.
 */
using UnityEngine;
using System.Diagnostics;
using DorveRo.Network;

public class DoubleXPDialog : Dialog
{
	public GameObject timerTextObject;
	public GameObject buyMoreButton;
	public GameObject activeObject;
	public GameObject inActiveObject;
    private TimerText timer = null;

	/// <summary>
	/// The timer is set up before base.Awake; each inspector reference is checked and skipped with
	/// a warning when unassigned.
	/// </summary>
	protected override void Awake()
	{
		if (ValidateGameObject(timerTextObject))
		{
			timer = timerTextObject.AddComponent<TimerText>();
            timer.Initialize(DorveRo.Network.Singleton<DoubleXPController>.Instance.GetTimeRemaining(), TimerExpired);
            timer.SetTimer(DorveRo.Network.Singleton<DoubleXPController>.Instance.GetTimeRemaining());
		}

		base.Awake();

		if (ValidateGameObject(buyMoreButton))
		{
			buyMoreButton.GetComponent<ScalingButton>().ButtonPressedEvent += GoToStoreButtonPressed;
		}

		if (ValidateGameObject(activeObject))
		{
			activeObject.SetActive (true);
		}

		if (ValidateGameObject( inActiveObject))
		{
			inActiveObject.SetActive (false);
		}
	}

	/// <summary>
	/// Swaps the panels only when both are assigned.
	/// </summary>
	private void TimerExpired()
	{
		if (ValidateGameObject(inActiveObject) && ValidateGameObject(activeObject))
		{
			activeObject.SetActive (false);
			inActiveObject.SetActive (true);
        }
	}

	private void GoToStoreButtonPressed(BaseButton btn)
	{
		OnClose (false);
		ChipMeter.DisplayStoreDialog ("DoubleXPMeter");
	}

	/// <summary>
	/// Returns true only for an assigned object, tracing a warning otherwise.
	/// </summary>
	private bool ValidateGameObject(GameObject go)
	{
		if (null == go)
		{
			Trace.TraceWarning ("GameObject Is Not Assigned!  Invalid Script Initialization");
		}

		return null != go;
	}
}
