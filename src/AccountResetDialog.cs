/*
 * Shows the account-problem dialog and its two ways out. Awake appends the player's account
 * support code to the prefab's message. Retry closes the dialog and reconnects only after it has
 * been dismissed. Reset swaps this dialog for a confirmation dialog: confirming wipes the account
 * and local preferences and then reconnects, while cancelling asks the network event handler to
 * show this dialog again.
 */
using UnityEngine;

public class AccountResetDialog : Dialog
{

    /// <summary>
    /// This is called immediately as the dialog is instantiated, before other dialogs could potentially get instantiated and responsible for the visibility of the AlertAnchor.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Reuses the message mesh's current x scale so the longer text keeps the prefab's size.
        SetMessage(false, GetMessage() + "\n" + PlayerProgressManagerBase.GetInstance().GetAccountSupportCode(), null, -1, false, messageText.GetComponent<tk2dTextMesh>().scale.x);
    }

    public void RetryButtonPressed()
    {
        // The reconnect is deferred to the dismissed callback so it runs after the close finishes,
        // not before.
        this.SetDismissedCallback(() =>
        {
            Bootstrap.Instance.Reconnect();
        });
        OnClose(false);
    }
    public void ResetAccountButtonPressed()
    {
        // Both this dialog and the confirmation skip the animate-out, so one swaps straight to the
        // other.
        shouldAnimateOut = false;
        OnClose(false);
        Dialog d = DialogManager.GetInstance().ShowDialog(false,
            "RESET ACCOUNT?",
            "Are you sure you want to reset your account?\n\nAll game progress will be lost.",
            null,
            -1,
            false,
            1f,
            "Reset",
            "Cancel",
            (Dialog dialog) =>
            {
                PlayerProgressManagerBase.GetInstance().ResetAccount();
                // Deletes every PlayerPrefs key, not only the account's.
                PlayerPrefs.DeleteAll();
                Bootstrap.Instance.Reconnect();
            },
                (Dialog dialog) =>
            {
                NetworkEventHandler.GetInstance().ShowAccountResetDialog();
            },
            true,
            true,
            DialogManager.DialogTagEnum.None);
        d.shouldAnimateOut = false;

    }



}
