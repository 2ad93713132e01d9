using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Accumulator class used by the Hit it Rich! games to control their accumulators
/// </summary>
public class TextIconAccumulator : BaseAccumulator
{
    //number of CounIcons that can be displayed.
    private const int iconCount = 5;

    public GameObject CountIconPrefab;   //Prefab for the Slot Icons.
    private GameObject[] countIcons;     //Array of Slot Icons.

    private GameObject countIconContainer;     //Game object that contains the slot icons.

    /// Initialize: Creates the basic parts of the accumulator.
    public override void Initialize(GameObject accumIconPrefab = null, GameObject meterEffectPrefab = null)
    {
        base.Initialize(accumIconPrefab, meterEffectPrefab);

        // Setup Accumulation value
        AccumulationTotal = iconCount;
    }

    /// SetAccumulation: Sets the accumulation and fills the matching icons.
    public override void SetAccumulation(int accumulation)
    {
        // Set Accumulation                                                     
        base.SetAccumulation(accumulation);

        // Set icon state
        for (int slotCntr = 0; slotCntr < CurrentAccumulation; slotCntr++)
        {
            // Icons only ever get turned on here. Lowering the accumulation does not clear icons
            // that are already filled.
            countIcons[slotCntr].GetComponent<CountIcon>().SetIcon(true);
        }
    }

    ///SetCountIcon: Sets the icons that are used for being on and off.
    public void SetCountIcon(GameObject ctIconPrefab, GameObject ctIconEmptyPrefab, GameObject ctIconSparkleBurstPrefab) 
    {
        // Create Array for holding Slot Objects
        countIcons = new GameObject[iconCount];

        // Create container object
        countIconContainer = GameObjectUtils.AddNewObjectAndPosition(bar);

        // The container starts 370 units left of its shown position. showBar slides it right by
        // that much and hideBar slides it back.
        countIconContainer.transform.localPosition = new Vector3(-310.0f, 20.0f, 0.0f);

        // Seral out Icon Positions to fit on bar
        for (int slotCntr = 0; slotCntr < iconCount; ++slotCntr)
        {
            countIcons[slotCntr] = GameObjectUtils.AddAndPosition(CountIconPrefab, countIconContainer);
            countIcons[slotCntr].GetComponent<CountIcon>().Initialize(ctIconPrefab, ctIconEmptyPrefab, ctIconSparkleBurstPrefab);
            // Icons are spaced 90 units apart, so five icons span x 0 to 360 inside the container.
            countIcons[slotCntr].transform.Translate(new Vector3(slotCntr * 90, 0.0f, 0.0f));

            // Set the visibility of the countIcons to false so they are not visible at rest
            countIcons[slotCntr].GetComponent<CountIcon>().SetVisible(false);
        }
    }

    /// fadeIcons: Used to fade icons in or out.
    private IEnumerator fadeIcons(bool fadeIn, float delay = 0)
    {
        // Wait for the given delay, e.g. to coincide with the accumulator sliding animation
        yield return new WaitForSeconds(delay);

        foreach (GameObject countObject in countIcons)
        {
            countObject.GetComponent<CountIcon>().Fade(fadeIn, 0.15f);            
        }
    }

    /// Accumulate: Accumulates a single icon.
    public override IEnumerator Accumulate()
    {
        // Calls are queued behind any running animation, so quick repeated calls do not overlap.
        while (accumulateAnimRunning)
        {
            yield return null;
        }

        // Accumulation stops at AccumulationTotal, so extra calls once full do nothing.
        if (CurrentAccumulation < AccumulationTotal)
        {
            CurrentAccumulation++;
            yield return StartCoroutine(accumulateAnimations(1));   //One Icon Accumulated
        }
    }

    /// coResetAccumlation()
    protected override IEnumerator coResetAccumulation()
    {
        while (accumulateAnimRunning)
        {
            yield return null;
        }

        CurrentAccumulation = 0;

        //Reset Icons
        foreach (GameObject countObj in countIcons)
        {
            countObj.GetComponent<CountIcon>().SetIcon(false);
        }

        // This is not awaited; the reset returns before the meter has emptied.
        StartCoroutine(meterFillTo(0f));
    }

    /// Accumulate all: Function used to widen the functionality of the accumulator, allows it to be used to away all accumulated sides. This can disabled in favor of single accumulation animations if wanted.
    public IEnumerator AccumulateAll()
    {
        int iconsAccumulated = AccumulationTotal - CurrentAccumulation;
        // This sets the count to full before the animation fills the remaining empty icons.
        CurrentAccumulation = AccumulationTotal;

        // Only animate if an icon needs to be accumulated
        if (iconsAccumulated > 0)
        {
            yield return StartCoroutine(accumulateAnimations(iconsAccumulated));
        }
    }

    /// accumulateAnimations: Fills the given number of icons and the meter.
    protected override IEnumerator accumulateAnimations(int IconsAccumulated)
    {
        // This flag blocks Accumulate and the reset until all the animations below have finished.
        accumulateAnimRunning = true;

        // Show the bar
        StartCoroutine(showBar());

        // Wait to allow bar to appear center screen
        yield return new WaitForSeconds(transitionTime);

        // Look for Icons that have not been accumulated yet
        foreach (GameObject icon in countIcons)
        {
            if (IconsAccumulated > 0)
            {
                // Icons fill in array order, left to right, skipping any that are already filled.
                if (icon.GetComponent<CountIcon>().IsFilled == false)
                {
                    icon.GetComponent<CountIcon>().FillIcon();
                    IconsAccumulated--;
                }
            }
            else
            {
                // All Icons accumulated
                break;
            }
        }

        // Wait for reveal animations to finish
        yield return new WaitForSeconds(0.3f);

        // Start Meter Effect
        if (null != meterEffectPrefab)
        {
            GameObject meterEffect = GameObjectUtils.AddAndPosition(meterEffectPrefab, meter);

            // Position meter effect to left of fill
            meterEffect.transform.Translate(new Vector3(-103f, 0.0f, -100f));
        }

        yield return new WaitForSeconds(0.4f);

        // Fill meter based on accumulation
        yield return StartCoroutine(meterFillTo((float)CurrentAccumulation / (float)AccumulationTotal));

        // Wait for Accumulation Indicator Delay
        if(!barInTransition)
            yield return StartCoroutine(waitThenCloseBar(.2f));                
        
        // End of animations
        accumulateAnimRunning = false;
    }

    /// showBar
    protected override IEnumerator showBar()
    {
        // if we are in it's right state, we don't need to continue here
        if(barIsOpen || barInTransition)
            yield break;
        
        // fade in the starting icons
        StartCoroutine(fadeIcons(true, 0.2f));

        // slide them out the current amount
        countIconContainer.transform.localPositionTo(transitionTime, new Vector3(countIconContainer.transform.localPosition.x + 370.0f,
            countIconContainer.transform.localPosition.y, countIconContainer.transform.localPosition.z), false);

        yield return StartCoroutine(Base_BaseAccumulator_showBar());
    }

    /// hideBar
    protected override void hideBar()
    {
        // Move the container to the start position
        countIconContainer.transform.localPositionTo(transitionTime, new Vector3(countIconContainer.transform.localPosition.x - 370.0f,
            countIconContainer.transform.localPosition.y, countIconContainer.transform.localPosition.z), false);

        // start icon fade out
        StartCoroutine(fadeIcons(false));

        // call base
        base.hideBar();
    }
}
