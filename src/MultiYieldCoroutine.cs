/*
 * Starts one watcher coroutine per given coroutine on the managing MonoBehaviour; each watcher
 * yields on its coroutine and then decrements a shared remaining count. When that count reaches
 * zero the optional callback runs, and WaitForAllCoroutinesToFinish returns a coroutine that polls
 * the same count each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiYieldCoroutine
{
    #region Properties
    protected int RemainingCoroutinesRunning;
    protected System.Action FinishCallback;
    protected MonoBehaviour ManagingObj;
    protected List<Coroutine> ManagedCoroutines = new List<Coroutine>();
    #endregion

    #region Constructor Methods

    public MultiYieldCoroutine(MonoBehaviour managingObj, List<Coroutine> coroutines, System.Action callback)
    {
        ManagedCoroutines = coroutines;
        FinishCallback = callback;
        // Starts at the list's length so the count reaches zero after every watched coroutine
        // ends; an empty list never fires the callback.
        RemainingCoroutinesRunning = coroutines.Count;
        ManagingObj = managingObj;
        foreach (Coroutine co in ManagedCoroutines)
        {
            ManagingObj.StartCoroutine(coMonitorCoroutine(co));
        }
    }
    #endregion

    #region Methods
    public Coroutine WaitForAllCoroutinesToFinish()
    {
        return ManagingObj.StartCoroutine(coWaitForAllCoroutinesToFinish());
    }
    #endregion

    #region Event Handlers
    protected void CoroutineOverHandler()
    {

        RemainingCoroutinesRunning--;

        // Testing for exactly zero makes the callback fire once, from the last watcher.
        if (RemainingCoroutinesRunning == 0 && FinishCallback != null)
        {
            FinishCallback();                                                                                                   
        }
    }
    #endregion

    #region Coroutines
    protected IEnumerator coWaitForAllCoroutinesToFinish()
    {
        while (RemainingCoroutinesRunning > 0)
        {
            yield return null;
        }
    }

    protected IEnumerator coMonitorCoroutine(Coroutine co)
    {
        yield return co;
        CoroutineOverHandler();
    }
    #endregion
}
