/*
 * Asks the player to confirm cancelling a purchased reward and, on OK, asks the server to cancel
 * it by transaction id. The reward must be handed in through SetReward before OK is pressed;
 * without one, OK only closes the dialog. The server answers through one of two callbacks: one
 * takes a refund amount, which is credited to the loyalty balance when positive, and the other
 * takes a flag that picks between two error dialogs. Cancel dismisses the dialog, but only while
 * GUI input is enabled.
 */
using UnityEngine;
using DorveRo.Network;

public class CancelRewardDialog : Dialog
{

    /// <summary>
    /// cancel_cap and cancel_period only fill the confirmation text built in Start and limit
    /// nothing here; the defaults of 5 and 30 read "5 cancellations every 30 days".
    /// </summary>
    [SerializeField]
    private int cancel_cap = 5;
    [SerializeField]
    private int cancel_period = 30;

    /// <summary>
    /// Stays null until SetReward is called, and OnOk branches on it.
    /// </summary>
    private IPurchasedReward reward;

    protected override void Start()
    {
        base.Start();
        string message =
            string.Format("Are you sure you want to cancel this reward? A full refund will be provided. You are only allowed {0} cancellations every {1} days.", cancel_cap, cancel_period);

        this.SetOkText(false, "Cancel Reward");
        this.SetCancelText(false, "Keep Reward");
        this.SetMessage(false, message, null);
    }

    public override void OnCancel()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish, 0.5f);

        PSLog.Log("User decided not to cancel the reward.");
        // With input disabled the press still plays the sound and logs, but neither the cancel
        // callback nor the dismissal happens.
        if (GuiWidgetManager.GetInstance().IsInputEnabled() == true)
        {
            // Any cancel callback runs before the dialog is dismissed, so it still sees the dialog
            // open.
            if (cancelCallback != null) cancelCallback(this);
            DialogManager.GetInstance().DismissDialog();
        }
    }

    public override void OnOk()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish, 0.5f);

        // All buttons are disabled before the server call so the cancel cannot be sent twice. On a
        // refund they stay disabled, because no path in this method turns them back on.
        okButton.GetComponent<BaseButton>().SetButtonEnabled(false);
        cancelButton.GetComponent<BaseButton>().SetButtonEnabled(false);
        closeButton.GetComponent<BaseButton>().SetButtonEnabled(false);

        if (reward != null)
        {
            PSLog.Log("User attempted to cancel the reward:" + reward.Name);
            // The first lambda receives the server's refund amount; the second receives a flag
            // that is true when the player's cancellation limit was reached.
            DotNetMobileServer.GetInstance().Rewards_CancelReward(reward.TransactionId,
                (refund) =>
                {
                    PSLog.Log(string.Format("Reward:{0} transaction:{1} is cancelled with refund:{2}, cost was {3} ",
                        reward.Name, reward.TransactionId, refund, reward.Cost));
                    // A refund of zero or less counts as a failure and shows the support-contact
                    // error, even though the server call succeeded.
                    if (refund > 0)
                    {
                        // The refund is added to the local balance right away, and the claim is
                        // animated from the OK button.
                        PlayerProgressManager.GetInstance().SetLoyaltyBalance(PlayerProgressManager.GetInstance().loyaltyBalance + refund);
                        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_chipwin_med, 0.75f);
                        // AddClaim gets the refund cast to int.
                        // EventManager.OnTransitionToPrevious is handed to the claim effect, and
                        // this branch never calls base.OnOk as the others do.
                        EffectsManager.GetInstance().CreateLoyaltyChipsWithClaim(okButton.transform.position, LoyaltyMeter.instance.AddClaim((int)refund), EventManager.OnTransitionToPrevious);
                    }
                    else
                    {
                        // The dialog closes before the error dialog is requested, so the error
                        // appears in its place.
                        base.OnOk();
                        DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/dialogs/GenericError",
                            (x) =>
                            {
                                x.SetOkText(false, "OK");
                                x.SetTitle(false, "OOPS");
                                x.SetMessage(false, string.Format("Something went wrong with your request.\nPlease contact {0} for assistance.", Language.Get("MYVEGAS_SUPPORT_URL")), null);
                                // With the close button hidden, this dialog's OK, which calls
                                // OnClose(false), is its only way out; the same setup is repeated
                                // in the two failure dialogs below.
                                x.closeButton.SetActive(false);
                                x.SetOkCallback((z) =>
                                {
                                    x.OnClose(false);
                                });
                            });
                    }
                },
                (PlayerLimitReached) =>
                {
                    PSLog.LogWarning("Cancel reward failed!");
                    // On failure the dialog closes through the base OK before the error dialog is
                    // shown.
                    base.OnOk();
                    // True gives the limit message; false gives the support-contact message.
                    if (PlayerLimitReached)
                    {
                        DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/dialogs/GenericError",
                       (x) =>
                       {
                           x.SetOkText(false, "OK");
                           x.SetTitle(false, "OOPS");
                           x.SetMessage(false, string.Format("Were sorry. You've already refunded 5 rewards for this month"), null);
                           x.closeButton.SetActive(false);
                           x.SetOkCallback((z) =>
                           {
                               x.OnClose(false);
                           });
                       });
                    }
                    else
                    {
                        DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/dialogs/GenericError",
                      (x) =>
                      {
                          x.SetOkText(false, "OK");
                          x.SetTitle(false, "OOPS");
                          x.SetMessage(false, string.Format("Your request cannot be processed.\nPlease contact {0} for assistance.", Language.Get("MYVEGAS_SUPPORT_URL")), null);
                          x.closeButton.SetActive(false);
                          x.SetOkCallback((z) =>
                          {
                              x.OnClose(false);
                          });
                      });
                    }

                }
            );
        }
        else
        {
            // With no reward set, the dialog just closes and no server call is made.
            base.OnOk();
        }
    }

    /// <summary>
    /// rd is stored without any check, so passing null brings back OnOk's close-only path.
    /// </summary>
    public void SetReward(IPurchasedReward rd)
    {
        this.reward = rd;
    }
}
