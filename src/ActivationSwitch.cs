using UnityEngine;
using System.Collections;

#pragma warning disable 

/// <summary>
/// Switches the listed objects on or off one at a time, after a random start delay and a random gap
/// between each.
/// </summary>
public class ActivationSwitch : MonoBehaviour
{

    public GameObject[] 
        switchActivityOnThese; //put gameobject(s) in here that you want to switch back and forth on and off
    public float minStartDelay; //minimum amount of delay in seconds to start activation
    public float maxStartDelay; //maximum amount of delay in seconds to start activation
    public float minDelayBetweenSwitch; //the minimum amount of seconds it will delay to switch between each gameobject
    public float maxDelayBetweenSwitch; //the maximum amount of seconds it will delay to switch between each gameobject
    public bool deactivate; //use if you want to have all gameobject deactivated in order by time and delay
    public bool activate = true; //use if you want to have all gameobject already de-activated but want to activate in order by time and delay
    // ****note: **** Make sure you only check one of the boxes and not both at the same time boolean for this.
    private float startDelayTotal;
    private float switchDelayTotal;
    int objectIndexTotal;

    /// <summary>
    /// Runs again on each enable, since OnEnable starts a new coroutine each time.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(activateEngaged());
    }

    IEnumerator activateEngaged()
    {
        // A null entry in the array throws when reached, stopping the rest of the sequence.
        objectIndexTotal =
            switchActivityOnThese.Length; //only gonna check the index of ones we have put in the editor so...
        // Exactly one of the two flags must be set; both or neither only logs an error.
        if (activate && !deactivate)
        {
            // Random.Range with floats includes both ends; if min is greater than max the two are
            // effectively swapped.
            startDelayTotal = Random.Range(minStartDelay, maxStartDelay);
            yield return new WaitForSeconds(startDelayTotal);
            for (int i = 0; i < objectIndexTotal; i++)
            {
                var Obj = switchActivityOnThese[i];
                Obj.SetActive(true);
                switchDelayTotal = Random.Range(minDelayBetweenSwitch, maxDelayBetweenSwitch);
                yield return new WaitForSeconds(switchDelayTotal);
            }
        }
        else if (!activate && deactivate)
        {
            startDelayTotal = Random.Range(minStartDelay, maxStartDelay);
            yield return new WaitForSeconds(startDelayTotal);
            for (int i = 0; i < objectIndexTotal; i++)
            {
                var Obj = switchActivityOnThese[i];
                Obj.SetActive(false); //make sure to not delete out things, just utilizing the array
                switchDelayTotal = Random.Range(minDelayBetweenSwitch, maxDelayBetweenSwitch);
                yield return new WaitForSeconds(switchDelayTotal);
            }
        }
        else
        {
            Debug.Log("ERROR: You must have either 'Activate' OR 'Deactivate' checked. Only ONE is allowed");
        }
    }
}
