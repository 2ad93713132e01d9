// The alerts and dialogs of the account jobs (see Prefab.cs): the generic dialog and alert, the waiting alert.
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class ShellPrefabs
    {
        static void RegisterDialogs()
        {
            Generic<Dialog>(Prefab.New("Prefabs/Dialogs/GenericDialog"));
            Generic<Alert>(Prefab.New("Prefabs/Alerts/GenericAlert"));
            GameObject waiting = Prefab.New("Prefabs/Alerts/WaitingAlert");
            Sprite(waiting, "NP-alphaMask");
            Text(waiting, "Body/NP-messageText");
            waiting.AddComponent<WaitingAlert>();
        }

        /// <summary>
        /// A dialog as Dialog.Awake finds its parts by name: the mask, and in its Body the title and message
        /// texts, the OK, cancel and close buttons.
        /// </summary>
        internal static T Generic<T>(GameObject dialog) where T : Dialog
        {
            Sprite(dialog, "NP-alphaMask");
            Text(dialog, "Body/NP-titleText");
            Text(dialog, "Body/NP-messageText");
            Button<ScalingButton>(dialog, "Body/NP-okButton");
            Button<ScalingButton>(dialog, "Body/NP-cancelButton");
            Button<ScalingButton>(dialog, "Body/NP-closeButton");
            return dialog.AddComponent<T>();
        }
    }
}
