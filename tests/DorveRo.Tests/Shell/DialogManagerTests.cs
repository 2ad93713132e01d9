/*
 * Checks DialogManager's stack in a Game built with lobby: false, showing the GenericDialog prefab
 * twice. Showing a second dialog makes it active and deactivates the first; each dismiss brings
 * back the dialog underneath. A dialog tagged UserConfirm survives a plain DismissDialog and
 * leaves only through DismissDialogsWithTag.
 */
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Shell
{
    /// <summary>DialogManager's stack: one dialog shows, the ones under it wait hidden and come back in turn.</summary>
    public class DialogManagerTests : System.IDisposable
    {
        // The program's scene, before its first frame, and its generic dialog.
        readonly Game game = new Game(lobby: false);
        /// <summary>
        /// One prefab is shown for every dialog, so the tests tell dialogs apart by instance, with
        /// Assert.Same.
        /// </summary>
        readonly GameObject dialogPrefab = Resources.Load("Prefabs/Dialogs/GenericDialog") as GameObject;

        public void Dispose() { game.Dispose(); }

        [Fact]
        public void A_new_dialog_hides_the_one_showing_which_comes_back_when_it_is_dismissed()
        {
            DialogManager dialogs = DialogManager.GetInstance();
            Dialog first = dialogs.ShowDialog(dialogPrefab);
            Dialog second = dialogs.ShowDialog(dialogPrefab);

            Assert.Same(second, dialogs.activeDialog);
            Assert.False(first.gameObject.activeSelf);
            // Shown dialogs are parented under the view's dialog anchor.
            Assert.Same(ViewManager.GetInstance().GetDialogAnchor().transform, second.transform.parent);

            dialogs.DismissDialog();
            Assert.Same(first, dialogs.activeDialog);
            Assert.True(first.gameObject.activeSelf);

            dialogs.DismissDialog();
            Assert.False(dialogs.IsDialogVisible());
        }

        [Fact]
        public void A_user_confirm_dialog_stays_until_its_tag_is_dismissed_and_the_one_below_comes_back()
        {
            DialogManager dialogs = DialogManager.GetInstance();
            Dialog below = dialogs.ShowDialog(dialogPrefab);
            Dialog confirm = dialogs.ShowDialog(dialogPrefab, DialogManager.DialogTagEnum.UserConfirm);

            // A plain dismiss leaves the UserConfirm dialog showing.
            dialogs.DismissDialog();
            Assert.Same(confirm, dialogs.activeDialog);

            dialogs.DismissDialogsWithTag(DialogManager.DialogTagEnum.UserConfirm);
            Assert.Same(below, dialogs.activeDialog);
            // The dialog below remains in the manager's list after the tagged dismiss, while the
            // confirm dialog is removed.
            Assert.True(dialogs.IsDialogInList(below));
            Assert.False(dialogs.IsDialogInList(confirm));
        }
    }
}
