/*
 * Shows the on-screen meter for the DoubleMLM promotion and keeps it in step with the shared
 * DoubleMLMController singleton. Awake wires a countdown timer, the meter button and global view
 * events, then draws the first state. Every later redraw goes through OnUpdateDisplay, whether the
 * controller signals a status change or meta meters are hidden or shown, and it reads the
 * controller's current state and priority each time. OnDestroy removes the same handlers that
 * Awake adds.
 */
using UnityEngine;

using System.Diagnostics;
using DorveRo.Network;

public class DoubleMLMMeter : MonoBehaviour
{
    public GameObject RunningBodyObject;
    public GameObject TimerTextObject;
    public GameObject AmountEffectObject;

    /// <summary>
    /// Created at runtime in Awake on TimerTextObject, not assigned in the scene.
    /// </summary>
    private TimerText Timer;
    private GameObject Body;
    private bool forceHidden = false;

	public void Awake()
	{
        // Body is optional here: if no child named "Body" exists, the field stays null.
        Transform body = gameObject.transform.Find("Body");
        if (body) Body = body.gameObject;
        if (ValidateGameObject(TimerTextObject))
        {
            // The timer starts from the controller's remaining time and calls TimerExpired when it
            // runs out.
            Timer = TimerTextObject.AddComponent<TimerText>();
            Timer.Initialize(Singleton<DoubleMLMController>.Instance.GetTimeRemaining(), TimerExpired);
        }
        if (ValidateGameObject(RunningBodyObject))
        {
            RunningBodyObject.GetComponent<ScalingButton>().ButtonPressedEvent += RunningButtonPressed;
        }


		SetActiveState(Singleton<DoubleMLMController>.Instance.State, Singleton<DoubleMLMController>.Instance.MeterHasPriority);

        EventManager.LockView += OnLockView;
        EventManager.UnlockView += OnUnlockView;
        EventManager.HideMetaMeters += HideMetaMeters;
        EventManager.ShowMetaMeters += ShowMetaMeters;
        Singleton<DoubleMLMController>.Instance.StatusChange += OnUpdateDisplay;
	}

    protected void OnDestroy()
    {
        EventManager.LockView -= OnLockView;
        EventManager.UnlockView -= OnUnlockView;
        EventManager.HideMetaMeters -= HideMetaMeters;
        EventManager.ShowMetaMeters -= ShowMetaMeters;
        Singleton<DoubleMLMController>.Instance.StatusChange -= OnUpdateDisplay;
    }


    private void TimerExpired()
    {
        // The meter only asks the controller to re-check. Visibility changes arrive later through
        // StatusChange.
        Singleton<DoubleMLMController>.Instance.CheckState();
    }

    private void RunningButtonPressed(BaseButton btn)
    {
        DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/DoubleMLMMessageDialog", null, DialogManager.DialogTagEnum.None, null);
    }
	
    private void SetActiveState(DoubleMLMController.ActiveStates state, bool meterHasPriority)
    {
		// A forced hide or a lack of priority overrides any state. The method returns before the
		// switch, so the timer is not reset.
		if (forceHidden || !meterHasPriority) 
		{
			Body.SetActive(false); 
			RunningBodyObject.SetActive(false);
			AmountEffectObject.SetActive(false);
			return;
		}

		// As far as I'm concerned the only time DoubleMLMState is Disabled is when 
		// the current running instance can no longer run (maxed out).
		switch (state)
		{
		case DoubleMLMController.ActiveStates.Disabled:
			Body.SetActive(false); 
			RunningBodyObject.SetActive(false);
			AmountEffectObject.SetActive(false);
			break;
		case DoubleMLMController.ActiveStates.Running:
			Body.SetActive(true); 
			RunningBodyObject.SetActive(true);
			AmountEffectObject.SetActive(true);
            // The timer is re-synced to the controller on each entry into Running, so a countdown
            // that drifted is corrected.
            Timer.SetTimer(Singleton<DoubleMLMController>.Instance.GetTimeRemaining());
			break;
		}
    }

    protected void OnUnlockView()
    {
        RunningBodyObject.GetComponent<ScalingButton>().SetButtonEnabled(true);
    }

    protected void OnLockView(bool shouldLockBackButton)
    {
		RunningBodyObject.GetComponent<ScalingButton>().SetButtonEnabled(false);
    }

    protected void HideMetaMeters()
    {
        // The flag is set before the refresh so that SetActiveState sees the new value straight
        // away.
        forceHidden = true;
        OnUpdateDisplay();
    }

    protected void ShowMetaMeters()
    {
        forceHidden = false;
        OnUpdateDisplay();
    }

    public void OnUpdateDisplay()
    {
		SetActiveState(Singleton<DoubleMLMController>.Instance.State, Singleton<DoubleMLMController>.Instance.MeterHasPriority);
    }

    /// <summary>
    /// Logs a warning for an unassigned reference and returns whether it was set, so Awake can skip
    /// wiring it.
    /// </summary>
    private bool ValidateGameObject(GameObject go)
    {
        if (go == null)
        {
            Trace.TraceWarning("GameObject Is Not Assigned!  Invalid Script Initialization");
        }
        return null != go;
    }

}
