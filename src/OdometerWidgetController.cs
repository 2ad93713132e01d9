/*
 * Shows a decimal number on a row of digit wheels, the last wheel being the ones place and able to
 * show a fraction. SetupOdometer places the wheels directly. ChangeOdometerValue queues values,
 * and one coroutine at a time, tracked in ChangeValue, rolls the wheels to each value in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OdometerWidgetController : MonoBehaviour
{
    #region PUBLIC VARIABLES
    public List<OdometerWheel> WheelList;
    public decimal CurrentValue;
    public float DigitHeight = 65f;
    public Coroutine ChangeValue;
    #endregion

    #region PRIVATE VARIABLES
    private Queue<decimal> AwaitingOdometerChanges = new Queue<decimal>();
    #endregion

    public void SetupOdometer(decimal value)
    {
        // Computes 10 to the number of wheels, e.g. 1000 for 3 wheels, so the value is capped at
        // 999.
        decimal TopDigitPlace = 10;
        for (int i = 1; i < WheelList.Count; i++)
        {
            TopDigitPlace *= 10;
        }

        if (value >= TopDigitPlace)
        {
            value = TopDigitPlace - 1;
        }
        this.CurrentValue = value;
        int truncatedValue = (int)System.Math.Truncate(CurrentValue);
        string decimalString = truncatedValue.ToString();
        // Count of leading wheels that show 0 for a short number, e.g. 42 on 4 wheels leaves 2.
        int zeroValues = WheelList.Count - decimalString.Length;

        for (int i = 0; i < WheelList.Count - 1; i++)
        {
            if (i < zeroValues)
            {
                // The third argument doubles per wheel from the left: 0.5, 1, 2, 4 and so on.
                WheelList[i].SetupWheel(0, DigitHeight, Mathf.Pow(2, i) / 2f);
            }
            else
            {
                decimal digit = decimal.Parse(decimalString.Substring(i - zeroValues, 1));
                WheelList[i].SetupWheel(digit, DigitHeight, Mathf.Pow(2, i) / 2f);
            }
        }

        decimal onesDigit = decimal.Parse(decimalString.Substring(decimalString.Length - 1, 1));
        // The ones wheel also gets the fraction, e.g. 12.5 gives it 2.5.
        onesDigit += value - truncatedValue;
        WheelList[WheelList.Count - 1].SetupWheel(onesDigit, DigitHeight, Mathf.Pow(2, WheelList.Count - 1) / 2f);
    }

    public void ChangeOdometerValue(decimal newValue)
    {
        AwaitingOdometerChanges.Enqueue(newValue);
        CheckForAnotherOdometerChange();
    }

    void CheckForAnotherOdometerChange()
    {
        // A new change starts only when none is running; the finished coroutine dequeues the next.
        if (AwaitingOdometerChanges.Count > 0 && ChangeValue == null)
            ChangeValue = StartCoroutine(coChangeOdometerValue(AwaitingOdometerChanges.Dequeue()));
    }

    private IEnumerator coChangeOdometerValue(decimal newValue)
    {
        decimal MaxValue = 10;
        for (int i = 1; i < WheelList.Count; i++)
        {
            MaxValue *= 10;
        }
        // Same cap as SetupOdometer: 10^n - 1.
        MaxValue = MaxValue - 1;
        if (newValue > MaxValue)
            newValue = MaxValue;

        bool up = false;
        // Wheels roll up when the value rises or stays the same.
        if (CurrentValue <= newValue)
            up = true;

        int truncatedValue = (int)System.Math.Truncate(newValue);
        string decimalString = truncatedValue.ToString();

        int zeroValues = WheelList.Count - decimalString.Length;
        int coroutineCount = WheelList.Count;

        decimal onesDigit = decimal.Parse(decimalString.Substring(decimalString.Length - 1, 1));

        onesDigit += newValue - truncatedValue;

        // The ones wheel finishes first. Higher wheels then roll from right to left, each real
        // digit awaited in turn and leading-zero wheels left to run in parallel.
        yield return StartCoroutine(WheelList[WheelList.Count - 1].ChangeWheelValue(onesDigit, up, () =>
        {
            coroutineCount--;
        }));

        for (int i = WheelList.Count - 2; i >= 0; i--)
        {
            if (i < zeroValues)
            {
                StartCoroutine(WheelList[i].ChangeWheelValue(0, up, () =>
                {
                    coroutineCount--;
                }));
            }
            else
            {
                decimal digit = decimal.Parse(decimalString.Substring(i - zeroValues, 1));
                yield return StartCoroutine(WheelList[i].ChangeWheelValue(digit, up, () =>
                {
                    coroutineCount--;
                }));
            }
        }

        CurrentValue = newValue;
        // Every wheel's callback decrements the counter, so this waits for the unawaited
        // leading-zero wheels too.
        while (coroutineCount > 0)
        {
            yield return null;
        }

        // Clearing ChangeValue before the check lets the next queued value start.
        ChangeValue = null;
        CheckForAnotherOdometerChange();
    }

}
