/*
 * Shows the redemption code and expiration date after a reward purchase and offers a shortcut to
 * the rewards wallet. Awake looks up the two text meshes and the wallet button under BodyObject
 * and hooks the button. Pressing it dismisses every dialog, then asks RewardsManager for the
 * wallet. The menu switch happens only once the data-ready event fires.
 */
using System;
using UnityEngine;

public class RewardPurchaseConfirmedDialog : Dialog
{
    private tk2dTextMesh redemptionCodeText;
    private tk2dTextMesh expirationDateText;
    private ScalingButton m_gotoWalletButton;

    protected override void Awake()
    {
        base.Awake();

        m_gotoWalletButton = GameObjectUtils.GetChildGameObjectByName(BodyObject, "NP-walletButton").GetComponent<ScalingButton>();
        m_gotoWalletButton.ButtonPressedEvent += OnWalletButtonPressed;
        redemptionCodeText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextArea/TextCollection/CodeText").GetComponent<tk2dTextMesh>();
        expirationDateText = GameObjectUtils.GetChildGameObjectByName(BodyObject, "InnerTextArea/TextCollection/ExpirationText").GetComponent<tk2dTextMesh>();
    }

    public void SetRedemptionCode(string text)
    {
        tk2dTextMeshUtils.SetText(redemptionCodeText, text);
    }

    public void SetExpiration(DateTime date)
    {
        // Casting TotalDays truncates toward zero, so a date 2.5 days ahead shows 2 days. A past
        // date gives a negative count.
        int daysFromToday = (int)(date - DateTime.Today).TotalDays;
        // Month and day are not zero-padded, giving month/day/year text followed by the day count
        // in parentheses.
        string formattedExpirationDate = date.Month + "/" + date.Day + "/" + date.Year + " (" + daysFromToday + " days from now)";
        tk2dTextMeshUtils.SetText(expirationDateText, formattedExpirationDate);
    }


    private void OnWalletButtonPressed(BaseButton button)
    {
        // Disabling the pressed button blocks repeat presses from stacking more wallet requests
        // and handlers.
        button.SetButtonEnabled(false);
        DialogManager.GetInstance().DismissAllDialogs();
        // Subscribing before the request means the handler is attached even if the ready event
        // fires during the request call.
        RewardsManager.GetInstance().PurchasedRewardsDataReady += ShowWalletView;
        RewardsManager.GetInstance().RequestRewardsWalletFromServer();
    }

    private void ShowWalletView()
    {
        // Unsubscribing first keeps later wallet refreshes from triggering the menu transition
        // again.
        RewardsManager.GetInstance().PurchasedRewardsDataReady -= ShowWalletView;
        EventManager.OnTransitionToMenu("RewardsWallet", false);
    }
}
