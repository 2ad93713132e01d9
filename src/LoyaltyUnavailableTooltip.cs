/*
 * Pops up a tooltip that counts down to the next daily bonus, and swaps to a larger daily-bonus
 * message with a button once the countdown ends. Show starts coShow, which waits for any tooltip
 * already showing, scales in over SCALE_TIME and holds for the duration before coHide scales out.
 * waitingToShow both stops the timer updates and ends the hold, so Hide simply sets it.
 * bonusMessageEnabled makes the two layouts switch only when the countdown crosses zero.
 */
using System;
using UnityEngine;
using System.Collections;

public class LoyaltyUnavailableTooltip : MonoBehaviour
{
    const float SCALE_TIME = 0.1f;

    //images for the tip
    public GameObject pointer;
    public tk2dSlicedSprite background;
    public GameObject textContainer;
    public GameObject dailyBonusMessageContainer;
    public GameObject dailyBonusButton;
    public bool showing = false;
    public tk2dTextMesh text;
    bool waitingToShow = false;
    bool killWaiting = false;
    public Transform body;
    
    public GameObject TimerText;
    private tk2dTextMesh timerTextMesh;
    private TimedBonusManager timedBonusMgr;
    
    private bool bonusMessageEnabled = false;

    private void Awake()
    {
        Util.SetLayerRecursively(gameObject, LayerMask.NameToLayer("UI"));
        // Starts inactive; Show activates it.
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {        
        timerTextMesh = TimerText.GetComponent<tk2dTextMesh>();
        timedBonusMgr = TimedBonusManager.GetInstance();

        // The daily bonus button asks the manager to show the daily bonus and closes the tooltip.
        dailyBonusButton.GetComponent<BaseButton>().ButtonPressedEvent += delegate { 
            timedBonusMgr.TryShowDaily();
            Hide();
        };
    }

    void SetText(string message)
    {
        text.SetText(message);
    }

    void SetPointerOffset(float x)
    {
        // Body and pointer move in opposite directions by the same amount.
        body.localPosition = new Vector3(-x, body.transform.localPosition.y, body.transform.localPosition.z);
        pointer.transform.localPosition = new Vector3(x, pointer.transform.localPosition.y, pointer.transform.localPosition.z);
    }

    public void Show(float pointerOffset, float duration)
    {
        // Cancels any earlier coShow still waiting for the tooltip to hide; coShow clears the flag
        // one frame later.
        killWaiting = true;
        gameObject.SetActive(true);
        string text = "REACTIVATES IN:";
        StartCoroutine(coShow(text, pointerOffset, duration));
    }

    IEnumerator coShow(string message, float pointerOffset, float duration = 0)
    {
        waitingToShow = true;

        // Collapsed to zero scale before the grow animation.
        transform.localScale = Vector3.zero;
        yield return null;
        
        killWaiting = false;

        // If a tooltip is already up, waits for it to finish hiding unless a newer Show cancels
        // this wait.
        while (showing){
            yield return new WaitForEndOfFrame();
            if (killWaiting)
                yield break;
        }

        // Only a positive duration re-enables timer updates and the hold loop; with 0 the tooltip
        // grows and shrinks at once.
        if (duration > 0)
        {
            waitingToShow = false;
        }

        showing = true;
        gameObject.SetActive(true);

        float time = 0;
        while (time < SCALE_TIME)
        {
            time = Mathf.Min(time + TimeManager.GetInstance().DeltaTime, SCALE_TIME);
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time / SCALE_TIME);
            yield return new WaitForEndOfFrame();
        }

        time = 0;
        // Hide sets waitingToShow, which ends the hold early.
        while (time < duration && !waitingToShow)
        {
            time += TimeManager.GetInstance().DeltaTime;
            yield return new WaitForEndOfFrame();
        }
            
        StartCoroutine(coHide());
    }

    public void Hide()
    {
        waitingToShow = true;
    }

    IEnumerator coHide()
    {
        float time = 0;
        while (time < SCALE_TIME)
        {
            time = Mathf.Min(time + TimeManager.GetInstance().DeltaTime, SCALE_TIME);
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, time / SCALE_TIME);
            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(false);
        showing = false;
    }
    
    private void Update() 
    {
        // Timer updates are suspended while a show is pending or after Hide.
        if(waitingToShow == false)
        {
            UpdateTimer(timedBonusMgr.TimeSpanToDailyBonus());
        }
    }

    public void UpdateTimer(TimeSpan timeRemaining)
    {
        if (timeRemaining.TotalSeconds > 0)
        {
            // Changes back to the compact countdown layout once, when time becomes positive again.
            if (bonusMessageEnabled)
            {
                bonusMessageEnabled = false;

                background.dimensions = new Vector2(414.04f, 69.74f);
                background.transform.localPosition = new Vector2(128f, 0f);
                textContainer.SetActive(true);
                dailyBonusMessageContainer.SetActive(false);
            }

            var newTime = new TimeSpan(0, timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
            var timeString = newTime.ToString();
            timerTextMesh.SetText(timeString);
        }
        else
        {
            // At zero or below, switches once to the larger layout with the daily bonus message.
            if (!bonusMessageEnabled)
            {
                bonusMessageEnabled = true;

                background.dimensions = new Vector2(732f, 202f);
                background.transform.localPosition = new Vector2(287f, -66f);
                textContainer.SetActive(false);
                dailyBonusMessageContainer.SetActive(true);

            }
        }
    }
}
