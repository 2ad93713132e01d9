/*
 * Shows a countdown banner while a timed promotion runs. Awake subscribes to the promotion refresh
 * event, hides the banner and waits for the promo manager to load before the first check.
 * SetPromoTimer shows the banner and registers it with the timed promo controller when time
 * remains; otherwise it hides and detaches it. UpdateTimer writes the remaining time, and
 * OnDestroy detaches and unsubscribes.
 */
using UnityEngine;
using System.Collections;

public class TimerAlertBanner : MonoBehaviour {
    private tk2dTextMesh alertCountText;
    private PromoManager promoManager;
    
    private void Awake()
    {
        promoManager = PromoManager.GetInstance();
        alertCountText = GameObjectUtils.GetChildGameObjectByName(gameObject, "AlertCountText").GetComponent<tk2dTextMesh>();
        EventManager.TimedPromotionRefresh += SetPromoTimer;
        SetVisible(false);
        StartCoroutine(coCreate());
    }
    
    private void OnDestroy()
    {
        promoManager.timedPromoController.DetachTimerBanner(this);
        EventManager.TimedPromotionRefresh -= SetPromoTimer;
    }
    
    private IEnumerator coCreate()
    {
        while (!promoManager.isLoaded)
        {
            yield return null;
        }
        SetPromoTimer();
    }
    
    private void SetPromoTimer()
    {
        System.TimeSpan timeInPromo = promoManager.timedPromoController.GetTimeRemainingInPromotion();
        if (timeInPromo.TotalSeconds > 0)
        {
            SetVisible(true);
            promoManager.timedPromoController.RegisterTimerBanner(this);
        }
        else
        {
            SetVisible(false);
            promoManager.timedPromoController.DetachTimerBanner(this);
        }
    }
    
    public void SetVisible(bool isVisible)
    {
        // Only children are toggled, so the banner object stays active and its coroutine and event
        // handler keep running.
        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(isVisible);
        }
    }
    
    public void UpdateTimer(System.TimeSpan timeRemaining)
    {
        if (timeRemaining.TotalSeconds > 0)
        {
            // Days are dropped; 1 day, 2 hours, 3 minutes and 4 seconds displays as "02:03:04".
            System.TimeSpan timespan = new System.TimeSpan(0, timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
            string timeSpanString = timespan.ToString();
            tk2dTextMeshUtils.SetText(alertCountText, timeSpanString);
        }
        else
        {
            SetVisible(false);
        }
    }
}
