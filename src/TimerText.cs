using System;
using UnityEngine;

/// <summary>
/// A text field that counts down to 0.
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public class TimerText : MonoBehaviour
{
    private tk2dTextMesh TimerTextField = null;
    private SimpleTimer Timer = null;

    private void Awake()
    {
        TimerTextField = GetComponent<tk2dTextMesh>();
    }

    private void OnDestroy()
    {
        if (null != Timer)
        {
            Timer.StopTimer();
            Timer.Destroy();
        }
    }

    /// <summary>
    /// Our own personal Initializer function.
    /// </summary>
    /// <param name="startTime"> The amount of time left to count down from. </param>
    /// <param name="expiredAction"> An action to perform when the timer is finished counting down. </param>
    public void Initialize(TimeSpan startTime, Action expiredAction)
    {
        Timer = SimpleTimer.CreateSimpleTimer("TextTimer", startTime, expiredAction, 1.0f);
        Timer.RegisterForTick(Tick);
        Timer.StartTimer();

        // This draws the starting value at once instead of waiting for the first one-second tick.
        Tick(startTime);
    }

    public void SetTimer(TimeSpan newTime)
    {
        // SetTimer needs Initialize to have run first; before that Timer is null.
        Timer.StopTimer();
        Timer.SetTimer(newTime);
        Timer.StartTimer();
    }

    /// <summary>
    /// Updates the Text Field.
    /// </summary>
    private void Tick(TimeSpan timeRemaining)
    {
        // A negative time left is clamped so the display stops at 00:00:00.
        if (timeRemaining.TotalSeconds < 0)
        {
            timeRemaining = TimeSpan.Zero;
        }

        // Hours come from TotalHours and are not wrapped, so 26 h 5 m 3 s shows as "26:05:03".
        tk2dTextMeshUtils.SetText(TimerTextField, ((int)timeRemaining.TotalHours).ToString("00") + ':' + timeRemaining.Minutes.ToString("00") + ':' + timeRemaining.Seconds.ToString("00"));
    }
}
