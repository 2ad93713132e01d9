/*
 * Drives a ten-slice multiplier wheel for a purchase bonus. PrepareWheel stores the wedge values,
 * marks the largest one on the core, builds the wheel, lays out the view and writes the labels.
 * SpinButtonPressed starts the core spinning, picks a wedge whose value equals the result's
 * SpinMultiplier, and runs two coroutines side by side: one reports the wedge under the pointer
 * each frame, the other waits out the minimum spin time and stops the wheel. When the wheel stops,
 * HandleChipWheelFinalize re-enables spinning and raises OnChipWheelFinalizeEvent. OnCollectBonus
 * plays the chip effects and then transitions back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models;

public class BonusPurchaseWheel : MonoBehaviour
{
    /// <summary>
    /// setWedgeValues copies exactly this many entries, so a values array shorter than ten makes
    /// Array.Copy throw.
    /// </summary>
    private const int NUM_SLICES = 10;
    private const float OFFSET_X = -140f;
    private const float OFFSET_Y = 110f;
    /// <summary>
    /// Seconds of unscaled time, counted from spinStartTime, before StopWheelAtIndex begins
    /// stopping the wheel.
    /// </summary>
    private const float MIN_SPIN_TIME = 2f;
	private const float maxValueWedgeIdleEffectY = 300f;
	
    private long[] wedgeValues;
    /// <summary>
    /// Copy of wedgeValues sorted in descending order, so index 0 always holds the largest
    /// multiplier.
    /// </summary>
    private long[] sortedWedgeValues;
	private GameObject wheelRing;
    private GameObject flipper;
    private GameObject clipOnFlipper;
    private GameObject ambientWheelEffect;
    private GameObject maxValueWedgeIdleEffect;
    [SerializeField] WheelBonusCore wheelCore;
	/// <summary>
	/// Set by SpinButtonPressed and read by GetChipWheelStopIndex to choose where the wheel lands.
	/// </summary>
	private PurchasePackageSpin.Result result;

	protected bool isWheelUpdateRequired = false;
	protected bool isReadyToSpin = true;
    protected GameObject centerButton;
    protected float spinStartTime;
    protected bool isReadyToExit;

    public event System.Action<long> OnWedgeValueChangeEvent;
    public event System.Action OnChipWheelFinalizeEvent;

    /// <summary>
    /// Passed as the completion callback to StopWheelAtIndex; clearing the lock here lets the next
    /// SpinButtonPressed go through.
    /// </summary>
    private void HandleChipWheelFinalize()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_dailybonus_widow_appear, 0.5f);
        
        if (ambientWheelEffect != null)
        {
            ambientWheelEffect.gameObject.SetActive(false);
        }

        isReadyToSpin = true;

        if (OnChipWheelFinalizeEvent != null)
        {
            OnChipWheelFinalizeEvent();
        }
    }

    private void OnCollectBonus(BaseButton button)
    {
        button.ChangeState(BaseButton.ButtonStateEnum.Disabled);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_back_button, 1.0f);
        
        StartCoroutine(AnimateOut());
    }

    /// <summary>
    /// All waits use unscaled time, so they are unaffected by Time.timeScale: 0.4 s before the win
    /// sound and five chip doobers, then 1.7 s and 0.4 s more before the transition.
    /// </summary>
    private IEnumerator AnimateOut()
    {
        float startWaitTime = Time.unscaledTime;
        while(Time.unscaledTime - startWaitTime < 0.4f)
        {
            yield return null;
        }
        
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_chip_win, 0.5f);

        EffectsManager.GetInstance().SpawnChipDoobers(new Vector3[]{wheelCore.transform.position}, 5);
        
        startWaitTime = Time.unscaledTime;
        while(Time.unscaledTime - startWaitTime < 1.7f)
        {
            yield return null;
        }
        
        startWaitTime = Time.unscaledTime;
        while(Time.unscaledTime - startWaitTime < 0.4f)
        {
            yield return null;
        }

        StartCoroutine(coTransitionToPrevious());
    }

    /// <summary>
    /// Waits one frame before asking for the transition back.
    /// </summary>
    private IEnumerator coTransitionToPrevious()
    {
        yield return null;

        EventManager.OnTransitionToPrevious();
    }

    protected int GetChipWheelSlicesLength()
    {
        return NUM_SLICES;
    }

    /// <summary>
    /// IndexOf returns the first match, so when several wedges share the largest value the lowest
    /// index is marked; setWedgeValues must run first.
    /// </summary>
    protected int GetLargestValueIndex()
    {
        return System.Array.IndexOf(wedgeValues, sortedWedgeValues[0]);
    }

    protected long GetChipWheelSliceAtIndex(int i)
    {
        return wedgeValues[i];
    }

    /// <summary>
    /// Keeps a reference to the caller's array, while sorting a separate copy with a reversed
    /// comparer, e.g. {5, 20, 2, …} gives {20, 5, 2, …}.
    /// </summary>
    protected void setWedgeValues(long[] values)
    {
        wedgeValues = values;
        sortedWedgeValues = new long[NUM_SLICES];
        System.Array.Copy(wedgeValues, sortedWedgeValues, NUM_SLICES);
        System.Array.Sort(sortedWedgeValues, (a, b)=> b.CompareTo(a));
    }

    /// <summary>
    /// Collects every index whose value equals the result's multiplier and picks one at random, so
    /// duplicate values land on varied slices. With values {2, 5, 2, …} and multiplier 2 the list
    /// is {0, 2}. If the result is missing or no wedge matches, it logs an error and returns 0.
    /// </summary>
    protected int GetChipWheelStopIndex()
    {
        List<int> list = new List<int>();
        if (wedgeValues != null && result != null)
        {
            for (int i = 0; i < wedgeValues.Length; i++)
            {
                if (result.SpinMultiplier == wedgeValues[i])
                {
                    list.Add(i);
                }
            }
        }

        if (list.Count > 0)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
        else
        {
            PSLog.LogError("Spin Multiplier does not match");
        }

        return 0;
    }

    /// <summary>
    /// Each label is the value shortened with thousand, million and billion thresholds, plus an "x"
    /// suffix.
    /// </summary>
    protected IEnumerator ShowChipWheelDisplay()
    {
        isWheelUpdateRequired = false;
        string[] vals = new string[NUM_SLICES];
        for (int i = 0; i < GetChipWheelSlicesLength(); i++)
        {
            vals[i] = string.Empty + ConcatNumbers.formatNumberShort(GetChipWheelSliceAtIndex(i), 1000L, 1000000L, 1000000000L) + "x";
        }
        yield return StartCoroutine(wheelCore.updateDisplayValues(vals));
    }

    /// <summary>
    /// Maps the core's z rotation to a wedge of 36° (360 / 10), with boundaries shifted by 21.6°.
    /// Angles from 338.4 up to 360 wrap to negative, so the index always stays within 0..9. For
    /// example, 350 becomes -10, and (-10 + 21.6) / 36 gives wedge 0. An angle of 100 gives 121.6 /
    /// 36, which is wedge 3.
    /// </summary>
    protected IEnumerator WheelSpinFlow()
    {
        while (wheelCore.IsSpinning())
        {
            float angle = wheelCore.transform.localRotation.eulerAngles.z;

            if (angle + 21.6f >= 360f)
            {
                angle -= 360f;
            }
            int targetWedge = Mathf.Abs(Mathf.FloorToInt((angle + 21.6f) / 36f));

            if (OnWedgeValueChangeEvent != null)
            {
                OnWedgeValueChangeEvent(wedgeValues[targetWedge]);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Pads the spin so that it lasts at least MIN_SPIN_TIME. Started 0.3 s after spinStartTime, it
    /// waits 1.7 s. It then lets the core stop, pauses 0.5 s, marks the core stopped and invokes
    /// the callback.
    /// </summary>
    protected IEnumerator StopWheelAtIndex(int wheelIndex, System.Action completionCallback)
    {
        float spinTimeToElapsed = Time.unscaledTime - spinStartTime;

        if (spinTimeToElapsed < MIN_SPIN_TIME)
        {
            float startWaitTime = Time.unscaledTime;
            while (Time.unscaledTime - startWaitTime < MIN_SPIN_TIME - spinTimeToElapsed)
            {
                yield return null;
            }
        }

        yield return StartCoroutine(wheelCore.StopSpinAtWedgeIndex(wheelIndex));

        float waitAfterFinishTime = Time.unscaledTime;
        while (Time.unscaledTime - waitAfterFinishTime < 0.5f)
        {
            yield return null;
        }

        wheelCore.SetStatusStopped();
        if (completionCallback != null)
        {
            completionCallback();
        }
    }

    /// <summary>
    /// Puts the wheel, the center button and the ring under one root, with matching position and
    /// scale so that they overlap. It also sets the core's spin tuning that StopSpinAtWedgeIndex
    /// and SpinHelper read.
    /// </summary>
    protected IEnumerator BuildGameView()
    {
        GameObject root = new GameObject("PurchaseBonusRoot");
        root.transform.parent = transform;
        root.transform.localPosition = new Vector3(0, 0, 50f);

        WheelBonusCore wc = wheelCore.GetComponent<WheelBonusCore>();
        wc.rampUpTime = 1.53f;
        wc.rampUpTargetAngle = -87;
        wc.excessVelocityScale = 1.6f;
        wc.wheelStopAnglePad = 720;
        wheelCore.transform.parent = root.transform;
        wheelCore.transform.localPosition = new Vector3(0f, -250f, -50f);
        wheelCore.transform.localScale = new Vector3(0.65f, 0.65f, 1);

        // FindChild searches only direct children, so the flipper created by the core's decor must
        // already sit under this object.
        flipper = transform.FindChild("Flipper(Clone)").gameObject;
        flipper.layer = LayerMask.NameToLayer("Dialog");
        flipper.transform.localPosition = new Vector3(-1.7f, 268f, -15f);
        flipper.gameObject.SetActive(true);

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/BonusSpinCenter"
            , (GameObject prefab) =>
            {
                centerButton = Instantiate(prefab) as GameObject;
                ViewManager.ChangeLayersRecursively(centerButton, "Dialog");
                centerButton.transform.parent = root.transform;
                centerButton.transform.localPosition = new Vector3(0f, -250f, -50f);
                centerButton.transform.localScale = new Vector3(0.65f, 0.65f, 1);
            });

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_DAILY_BONUS, "prefabs/WheelRing"
            , (GameObject prefab) =>
        {
            wheelRing = Instantiate(prefab) as GameObject;
            ViewManager.ChangeLayersRecursively(wheelRing, "Dialog");
            wheelRing.transform.parent = root.transform;
            wheelRing.transform.localPosition = new Vector3(0f, -250f, -50f);
            wheelRing.transform.localScale = new Vector3(0.65f, 0.65f, 0f);
        });

        // Virtual so derived wheels can choose another layer for the whole hierarchy.
        ChangeLayer(root);
    }

    protected virtual void ChangeLayer(GameObject root)
    {
        ViewManager.ChangeLayersRecursively(root, "Dialog");
    }

    /// <summary>
    /// Ignores presses while the core spins or until the previous spin has finalized. The result is
    /// stored before GetChipWheelStopIndex, which runs when the coroutine arguments are evaluated.
    /// spinStartTime is set before StopWheelAtIndex starts, because its first part runs at once and
    /// reads that value.
    /// </summary>
    public void SpinButtonPressed(PurchasePackageSpin.Result spinResult)
    {
        if (wheelCore.IsSpinning() || !isReadyToSpin)
        {
            return;
        }

        isReadyToSpin = false;
        wheelCore.Spin();
        spinStartTime = Time.unscaledTime;
        result = spinResult;
        StartCoroutine(StopWheelAtIndex(GetChipWheelStopIndex(), HandleChipWheelFinalize));
        StartCoroutine(WheelSpinFlow());
        EffectsManager.GetInstance().ClearWheelEffects();

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_bonuswheel_spin_buttonclick, 0.5f);
    }

    /// <summary>
    /// Values and MaxWedgeIndex are set before BuildWheel so the core's wedge coloring can
    /// highlight the largest wedge. The cast requires wheelCore to be a BonusPurchaseWheelCore.
    /// </summary>
    public IEnumerator PrepareWheel(long[] values)
    {
        setWedgeValues(values);
        (wheelCore as BonusPurchaseWheelCore).MaxWedgeIndex = GetLargestValueIndex();
        yield return StartCoroutine(wheelCore.BuildWheel());
        wheelCore.transform.parent = transform;

        yield return StartCoroutine(BuildGameView());
        yield return StartCoroutine(ShowChipWheelDisplay());
    }

    /// <summary>
    /// Valid only after PrepareWheel or setWedgeValues has run.
    /// </summary>
    public long GetLargestMultiplierValue()
    {
        return sortedWedgeValues[0];
    }
}
