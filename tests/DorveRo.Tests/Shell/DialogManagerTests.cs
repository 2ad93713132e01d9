using System.IO;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Shell
{
    /// <summary>DialogManager's stack: one dialog shows, the ones under it wait hidden and come back in turn.</summary>
    public class DialogManagerTests
    {
        private readonly GameObject dialogPrefab;

        public DialogManagerTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;
            // Left set by a GuiWidgetManager destroyed with an earlier scene (the player has one scene a run).
            typeof(GuiWidgetManager).GetField("s_isDestroyed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);

            // The scene objects the dialogs need, as the scene holds them: cameras, the view manager and its anchors.
            PlayerLoop.AddResource("Prefabs/Transitions/Menu/BackgroundV2", PlayerLoop.NewPrefab("BackgroundV2"));
            GameObject viewControllerPrefab = PlayerLoop.NewPrefab("ViewController");
            viewControllerPrefab.AddComponent<ViewController>();
            PlayerLoop.AddResource("Prefabs/Views/ViewController", viewControllerPrefab);
            var viewport = new GameObject("Viewport");
            viewport.SetActive(false);
            foreach (string name in new[] { "Views", "MainCamera", "DialogCamera", "UI-DialogCamera" })
            {
                var child = new GameObject(name);
                child.transform.parent = viewport.transform;
                if (name != "Views") child.AddComponent<Camera>();
            }
            var managers = new GameObject("Managers");
            managers.SetActive(false);
            var viewManagerObject = new GameObject("ViewManager");
            viewManagerObject.transform.parent = managers.transform;
            ViewManager viewManager = viewManagerObject.AddComponent<ViewManager>();
            viewManager.backgroundAnchor = new GameObject("BackgroundAnchor");
            viewManager.dialogAnchor = new GameObject("DialogAnchor");
            viewport.SetActive(true);
            managers.SetActive(true);

            dialogPrefab = PlayerLoop.NewPrefab("Dialog");
            dialogPrefab.AddComponent<Dialog>();
        }

        [Fact]
        public void A_new_dialog_hides_the_one_showing_which_comes_back_when_it_is_dismissed()
        {
            DialogManager dialogs = DialogManager.GetInstance();
            Dialog first = dialogs.ShowDialog(dialogPrefab);
            Dialog second = dialogs.ShowDialog(dialogPrefab);

            Assert.Same(second, dialogs.activeDialog);
            Assert.False(first.gameObject.activeSelf);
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

            dialogs.DismissDialog();
            Assert.Same(confirm, dialogs.activeDialog);

            dialogs.DismissDialogsWithTag(DialogManager.DialogTagEnum.UserConfirm);
            Assert.Same(below, dialogs.activeDialog);
            Assert.True(dialogs.IsDialogInList(below));
            Assert.False(dialogs.IsDialogInList(confirm));
        }
    }
}
