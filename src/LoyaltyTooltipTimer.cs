/*
 * Each frame, shows the time left until the daily bonus from TimedBonusManager on a text mesh.
 * Start caches the text mesh and the manager, and Update depends on both.
 */
using System;
using UnityEngine;

public class LoyaltyTooltipTimer : MonoBehaviour
{
    public GameObject TimerText;
    private tk2dTextMesh timerTextMesh;
    private TimedBonusManager timedBonusMgr;

    // Use this for initialization
    private void Start()
    {
        timerTextMesh = TimerText.GetComponent<tk2dTextMesh>();
        timedBonusMgr = TimedBonusManager.GetInstance();
    }

    // Update is called once per frame
    private void Update()
    {
        UpdateTimer(timedBonusMgr.TimeSpanToDailyBonus());
    }

    public void UpdateTimer(TimeSpan timeRemaining)
    {
        // At zero or below, the last shown time stays on screen.
        if (timeRemaining.TotalSeconds > 0)
        {
            // Whole days are dropped, so 1 day 2 h 3 min 4 s shows as 02:03:04.
            var newTime = new TimeSpan(0, timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
            var timeString = newTime.ToString();
            timerTextMesh.SetText(timeString);
        }
    }
}
