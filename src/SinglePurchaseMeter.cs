/*
 * Shows a countdown button for a single-purchase pack offer driven by the
 * SinglePurchasePackController singleton. Start wires the button and timer, subscribes to view and
 * meta-meter events, draws once, and then listens for controller status changes. Timer expiry,
 * status changes and hide/show events all funnel into OnUpdateDisplay. That method hides the body
 * when forced, and otherwise shows it only while time remains.
 */
using UnityEngine;
using System.Diagnostics;
using System;

using DorveRo.Network;

public class SinglePurchaseMeter : MonoBehaviour
{
    public GameObject TimerTextObject;
    public GameObject BodyObject;

    private ScalingButton LaunchButton;
    private TimerText Timer;
    private bool forceHidden = false;

	public void Start()
	{
		// The remaining time is read once here and used only to seed the timer. Later refreshes
		// query the controller again.
		TimeSpan TimeRemaining = Singleton<SinglePurchasePackController>.Instance.GetTimeRemaining();

        if (ValidateGameObject(BodyObject))
        {
            LaunchButton = BodyObject.GetComponent<ScalingButton>();
            LaunchButton.ButtonPressedEvent += LaunchSinglePurchasePackDialog;
        }
        if (ValidateGameObject(TimerTextObject))
        {
            Timer = TimerTextObject.AddComponent<TimerText>();
            Timer.Initialize(TimeRemaining, expired);
        }

        EventManager.LockView += OnLockView;
        EventManager.UnlockView += OnUnlockView;
        EventManager.HideMetaMeters += HideMetaMeters;
        EventManager.ShowMetaMeters += ShowMetaMeters;
        OnUpdateDisplay();

        // This subscription is made after the first OnUpdateDisplay, so the initial draw comes
        // from Start itself.
        Singleton<SinglePurchasePackController>.Instance.StatusChange += PromoStatusChange;
    }

    public void OnDestroy()
    {
        EventManager.LockView -= OnLockView;
        EventManager.UnlockView -= OnUnlockView;
        EventManager.HideMetaMeters -= HideMetaMeters;
        EventManager.ShowMetaMeters -= ShowMetaMeters;
        Singleton<SinglePurchasePackController>.Instance.StatusChange -= PromoStatusChange;
    }

    protected void OnUnlockView()
    {
        if (LaunchButton != null)
        {
            LaunchButton.SetButtonEnabled(true);
        }
    }

    protected void OnLockView(bool shouldLockBackButton)
    {
        if (LaunchButton != null)
        {
            LaunchButton.SetButtonEnabled(false);
        }
    }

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

    private void LaunchSinglePurchasePackDialog(BaseButton btn)
    {
        SPPOption firstPayerProduct = Singleton<SinglePurchasePackController>.Instance.GetSinglePurchasePackProduct();

        // Product.Price is read only when the product is active. An inactive option just logs "No
        // Product Found!".
        PSLog.Log("firstPayerProduct: " + firstPayerProduct.Active + " " + (firstPayerProduct.Active ? firstPayerProduct.Product.Price.ToString() : "No Product Found!"));
        if (firstPayerProduct.Active)
        {
			// The dialog loads from the "store" bundle. Its callback casts the result to
			// SinglePurchasePackDialog and passes in the product with "DealButton" as the source.
			DialogManager.GetInstance().ShowDialogInAssetBundle("store", "prefabs/dialogs/SinglePurchasePackDialog", 
			(Dialog d) => { ((SinglePurchasePackDialog)d).Initialize(firstPayerProduct.Product, "DealButton");  });
        }
    }

    private void expired()
    {
        OnUpdateDisplay();
    }
    private void PromoStatusChange()
    {
        OnUpdateDisplay();
    }

    public void OnUpdateDisplay()
    {
        if (forceHidden)
        {
            BodyObject.SetActive(false);
            return;
        }

        // Without a Timer, the body's visibility is left unchanged, whatever time remains.
        if (null != Timer)
        {
            TimeSpan TimeRemaining = Singleton<SinglePurchasePackController>.Instance.GetTimeRemaining();
            // The offer stays visible only while more than one second remains. For example, 0.8
            // seconds hides the body and 1.5 seconds shows it.
            if (TimeRemaining.TotalSeconds > 1)
            {

                BodyObject.SetActive(true);
                Timer.SetTimer(TimeRemaining);
            }
            else
            {
                BodyObject.SetActive(false);
            }

        }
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
