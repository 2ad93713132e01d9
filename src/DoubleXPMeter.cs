/*
 * Shows the DoubleXP meter, which can represent either a double or a triple experience boost, and
 * mirrors the DoubleXPController singleton. Each refresh does two things. SetMultiplier swaps in
 * the double or triple artwork when the multiplier changes, loading it from the "main" asset
 * bundle in a coroutine. SetActiveState then switches six display objects on or off for the
 * Disabled, WaitingForPurchase and Running states. While waiting, the meter button opens the
 * store. While running, it opens a message dialog that matches the multiplier. Global lock,
 * unlock, hide and show events feed the same refresh path.
 */
using UnityEngine;
using System.Collections;

using System.Diagnostics;
using DorveRo.Network;

public class DoubleXPMeter : MonoBehaviour
{
    public GameObject WaitingBodyObject;
    public GameObject RunningBodyObject;
    public GameObject TimerTextObject;
    public GameObject AmountEffectObject;
    public GameObject DoubleXPMeterIdle;

    private TimerText Timer;
    private GameObject Body;
    /// <summary>
    /// Instance of the inactive-look prefab, parented under WaitingBodyObject.
    /// </summary>
    private GameObject inactiveObject;
    /// <summary>
    /// Instance of the active-look prefab, parented under RunningBodyObject.
    /// </summary>
    private GameObject activeObject;
    private bool forceHidden = false;
    /// <summary>
    /// The multiplier last applied. SetMultiplier compares against it to decide whether to reload
    /// artwork.
    /// </summary>
    private DoubleXPController.ExperienceMultiplier multiplier;

	public void Awake()
	{
        Transform body = gameObject.transform.Find("Body");
        if (body) Body = body.gameObject;
        if (ValidateGameObject(TimerTextObject))
        {
            Timer = TimerTextObject.AddComponent<TimerText>();
            // The timer starts from the controller's remaining time. On expiry it asks the
            // controller to re-check its state.
            Timer.Initialize(Singleton<DoubleXPController>.Instance.GetTimeRemaining(), TimerExpired);
        }
        if (ValidateGameObject(WaitingBodyObject))
        {
            WaitingBodyObject.GetComponent<ScalingButton>().ButtonPressedEvent += WaitingButtonPressed;
        }
        if (ValidateGameObject(RunningBodyObject))
        {
            RunningBodyObject.GetComponent<ScalingButton>().ButtonPressedEvent += RunningButtonPressed;
        }

        // The multiplier is set before the state so that artwork loading is already under way when
        // the bodies are first shown.
        SetMultiplier(Singleton<DoubleXPController>.Instance.Multiplier);
        SetActiveState(Singleton<DoubleXPController>.Instance.State);

        EventManager.LockView += OnLockView;
        EventManager.UnlockView += OnUnlockView;
        EventManager.HideMetaMeters += HideMetaMeters;
        EventManager.ShowMetaMeters += ShowMetaMeters;
        Singleton<DoubleXPController>.Instance.StatusChange += OnUpdateDisplay;
	}

    protected void OnDestroy()
    {
        EventManager.LockView -= OnLockView;
        EventManager.UnlockView -= OnUnlockView;
        EventManager.HideMetaMeters -= HideMetaMeters;
        EventManager.ShowMetaMeters -= ShowMetaMeters;
        Singleton<DoubleXPController>.Instance.StatusChange -= OnUpdateDisplay;
    }


    private void TimerExpired()
    {
        Singleton<DoubleXPController>.Instance.CheckState();
    }

    private void WaitingButtonPressed(BaseButton btn)
	{
        // The store is opened through ChipMeter's static entry point, tagged with this meter as
        // the source.
        ChipMeter.DisplayStoreDialog("DoubleXPMeter");
    }

    private void RunningButtonPressed(BaseButton btn)
    {
        string prefabToDisplay = "prefabs/Dialogs/DoubleXPMessageDialog";
        // X3 picks the triple dialog. Every other multiplier value falls back to the double
        // dialog.
        if (Singleton<DoubleXPController>.Instance.Multiplier == DoubleXPController.ExperienceMultiplier.X3)
        {
                prefabToDisplay = "prefabs/Dialogs/TripleXPMessageDialog";
        }
        DialogManager.GetInstance().ShowDialogInAssetBundle("main", prefabToDisplay, null, DialogManager.DialogTagEnum.None, null);
    }

    private void SetMultiplier(DoubleXPController.ExperienceMultiplier mult)
    {
        // A reload happens when the multiplier changes, or when either instance is still missing,
        // as on the first call from Awake.
        if (multiplier != mult || null == inactiveObject || null == activeObject)
        {
            StartCoroutine(coCreateMultiplierObjects(mult));
        }

        // The field is updated at once, even though the new objects only appear once the coroutine
        // has finished loading.
        multiplier = mult;
    }

    private IEnumerator coCreateMultiplierObjects(DoubleXPController.ExperienceMultiplier mult)
    {
        GameObject inactivePrefab = null;
        GameObject activePrefab = null;

        // Both assets come from the "main" bundle. The X3 multiplier selects the Triple prefabs
        // and anything else selects the Double ones. Each load hands its prefab back through the
        // callback.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                       mult == DoubleXPController.ExperienceMultiplier.X3 ? "prefabs/2XP/TripleXPInactive" : "prefabs/2XP/DoubleXPInactive",
                                                                       (prefab) => { inactivePrefab = prefab; });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main",
                                                                       mult == DoubleXPController.ExperienceMultiplier.X3 ? "prefabs/2XP/TripleXPActive" : "prefabs/2XP/DoubleXPActive",
                                                                       (prefab) => { activePrefab = prefab; });

        // Old instances are destroyed only after both new prefabs have loaded, so the meter never
        // sits empty during the load.
        if (inactiveObject != null)
        {
            Destroy(inactiveObject);
        }

        if (activeObject != null)
        {
            Destroy(activeObject);
        }

        inactiveObject = (GameObject)Instantiate(inactivePrefab);
        // Passing false keeps the prefab's local position, rotation and scale relative to its new
        // parent, instead of preserving its world placement.
        inactiveObject.transform.SetParent(WaitingBodyObject.transform, false);

        activeObject = (GameObject)Instantiate(activePrefab);
        activeObject.transform.SetParent(RunningBodyObject.transform, false);
    }

    private void SetActiveState(DoubleXPController.ActiveStates state)
    {
        // The cached multiplier is overwritten with the controller's value. The next SetMultiplier
        // call then compares against the controller's value, not against the last artwork loaded.
        multiplier = Singleton<DoubleXPController>.Instance.Multiplier;
        // A forced hide turns off all six objects, whatever state the controller is in.
        if (forceHidden)
        {
            Body.SetActive(false);  
            WaitingBodyObject.SetActive(false); 
            RunningBodyObject.SetActive(false);
            AmountEffectObject.SetActive(false);
            DoubleXPMeterIdle.SetActive(false);
            TimerTextObject.SetActive(false);
        }
        else
        {
            switch (state)
            {
                case DoubleXPController.ActiveStates.Disabled:
                    Body.SetActive(false);  
                    WaitingBodyObject.SetActive(false); 
                    RunningBodyObject.SetActive(false);
                    AmountEffectObject.SetActive(false);
                    DoubleXPMeterIdle.SetActive(false);
                    TimerTextObject.SetActive(false);
                    break;
                // Waiting shows the purchase body and the amount effect, and hides the timer and
                // the idle art.
                case DoubleXPController.ActiveStates.WaitingForPurchase:
                    Body.SetActive(true);  
                    WaitingBodyObject.SetActive(true); 
                    RunningBodyObject.SetActive(false);
                    AmountEffectObject.SetActive(true);
                    DoubleXPMeterIdle.SetActive(false);
                    TimerTextObject.SetActive(false);
                    break;
                case DoubleXPController.ActiveStates.Running:
                    Body.SetActive(true);  
                    WaitingBodyObject.SetActive(false); 
                    RunningBodyObject.SetActive(true);
                    AmountEffectObject.SetActive(true);
                    DoubleXPMeterIdle.SetActive(true);
                    TimerTextObject.SetActive(true);
                    // The timer is re-synced to the controller each time Running is drawn.
                    Timer.SetTimer(Singleton<DoubleXPController>.Instance.GetTimeRemaining());
                    break;
            }
        }
    }

    protected void OnUnlockView()
    {
        WaitingBodyObject.GetComponent<ScalingButton>().SetButtonEnabled(true);
        RunningBodyObject.GetComponent<ScalingButton>().SetButtonEnabled(true);
    }

    protected void OnLockView(bool shouldLockBackButton)
    {
        WaitingBodyObject.GetComponent<ScalingButton>().SetButtonEnabled(false);
        RunningBodyObject.GetComponent<ScalingButton>().SetButtonEnabled(false);
    }

    /// <summary>
    /// The flag is set before the refresh so that the full redraw applies the hide immediately.
    /// </summary>
    protected void HideMetaMeters()
    {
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
        // The multiplier is handled first so that SetActiveState reads the controller's multiplier
        // only after any artwork reload has been triggered.
        SetMultiplier(Singleton<DoubleXPController>.Instance.Multiplier);
        SetActiveState(Singleton<DoubleXPController>.Instance.State);
    }

    private bool ValidateGameObject(GameObject go)
    {
        if (go == null)
        {
            Trace.TraceWarning("GameObject Is Not Assigned!  Invalid Script Initialization");
        }
        return null != go;
    }
}
