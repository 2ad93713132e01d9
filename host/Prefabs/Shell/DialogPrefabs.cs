// The alerts and dialogs of the account jobs (see Prefab.cs): the generic dialog and alert, the waiting alert,
// the connection error and account reset dialogs, the settings dialog and its help, the Facebook benefits and device-synced
// dialogs; and the touch and chip doober effects their buttons and claims show.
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

            GameObject connection = Generic<ConnectionErrorDialog>(Prefab.Main("prefabs/Dialogs/ConnectionErrorDialog")).gameObject;
            connection.transform.Find("Body/NP-titleText").GetComponent<tk2dTextMesh>().text = "CONNECTION ERROR";
            connection.transform.Find("Body/NP-messageText").GetComponent<tk2dTextMesh>().text = "We could not reach the game server.\nPlease check your connection and try again.";
            GameObject reset = Prefab.Main("prefabs/Dialogs/AccountResetDialog");
            Text(reset, "Body/NP-titleText").text = "ACCOUNT ERROR";
            Text(reset, "Body/NP-messageText").text = "We could not load your account.\nTry again, or reset your account to start over.\n\nYour account support code:";
            foreach (string handler in new[] { "RetryButtonPressed", "ResetAccountButtonPressed" })
            {
                ScalingButton button = Button<ScalingButton>(reset, "Body/" + handler.Replace("Pressed", ""));
                button.targetObject = reset;
                button.messageName = handler;
            }
            reset.AddComponent<AccountResetDialog>();
            Generic<Dialog>(Prefab.Main("prefabs/Dialogs/FacebookDeviceSyncedDialog"));
            // Its OK logs in to Facebook (and closes it, as Dialog's Awake hooks OK before the login button's Start
            // sends its own message).
            GameObject benefits = Prefab.Main("prefabs/Dialogs/FacebookBenefitsDialog");
            Generic<Dialog>(benefits);
            Prefab.Add<FacebookLoginButton>(benefits, "Body/NP-okButton");

            // Found by GameObject.Find("Body/Groups/...") as the dialog wakes.
            GameObject settings = Prefab.Main("Prefabs/Dialogs/SettingsDialog");
            foreach (string toggle in new[] { "Music", "Sound", "Facebook" })
                Button<ScalingToggleButton>(settings, "Body/Groups/" + toggle + "/ToggleButton");
            Button<ScalingButton>(settings, "Body/Groups/Help/Button");
            Button<ScalingButton>(settings, "Body/Groups/Recover/Button");
            Text(settings, "Body/Groups/Info/infoText");
            string[] rows = { "Music", "Sound", "Facebook", "Help", "Recover", "Info" };   // one below the other
            for (int i = 0; i < rows.Length; i++)
                Prefab.Child(settings, "Body/Groups/" + rows[i]).transform.localPosition = new Vector3(0f, 200f - 100f * i, 0f);
            MetaPrefabs.ProfilePicture(settings, "Body/Groups/Facebook/ProfilePicture");
            Generic<SettingsDialog>(settings);
            // Settings' Help: its fan page, FAQ, privacy and terms buttons, and its close button.
            GameObject help = Prefab.Main("prefabs/Dialogs/HelpDialog");
            HelpDialog helpDialog = Generic<HelpDialog>(help);
            foreach (string link in new[] { "fanPageBtn", "faqBtn", "privacyBtn", "termsBtn" })
                Prefab.Set(helpDialog, link, Button<ScalingButton>(help, "Body/" + link));

            Prefab.Main("prefabs/widgets/Under_Finger_Sparkle_01");
            Prefab.Main("prefabs/widgets/HourlyBonusEffect");
            foreach (string effect in new[] { "Doober_Starting_Burst", "Doober_Hit", "ChipsMeterEffect" })
                Prefab.Main("prefabs/widgets/" + effect);
            GameObject doobers = Prefab.Main("prefabs/widgets/Doobers_Return");
            doobers.AddComponent<ParticleEmitter>();
            doobers.AddComponent<DooberChipsFly>();

            // The tokens a wheel or the hourly bonus pays fly to the top bar's token meter.
            GameObject tokens = Prefab.Main("prefabs/widgets/Token_ReturnV2");
            GameObject ticket = PlayerLoop.NewPrefab("TokenTicket");
            ticket.AddComponent<tk2dSprite>().SetSprite("blank");
            ticket.AddComponent<TokenFlyObject>();
            tokens.AddComponent<TokenChipsFlyV2>().TicketPrefab = ticket;
            foreach (string effect in new[] { "HourlyBonusTokenExplosion", "TokenDooberHit", "TokenMeterEffect" })
                Prefab.Main("prefabs/widgets/" + effect);
            Prefab.Main("prefabs/widgets/HourlyBonusTokenWin").AddComponent<tk2dTextMesh>();
            Prefab.Main("prefabs/widgets/HourlyBonusChipWin").AddComponent<tk2dTextMesh>();
            GameObject tokenParticles = Prefab.Main("prefabs/widgets/Token_Return");
            tokenParticles.AddComponent<ParticleEmitter>();
            tokenParticles.AddComponent<TokenChipsFly>();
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
            // OK and cancel side by side below (one alone is centred by the dialog), close at the top right corner.
            Button<ScalingButton>(dialog, "Body/NP-okButton").transform.localPosition = new Vector3(-150f, -150f, 0f);
            Button<ScalingButton>(dialog, "Body/NP-cancelButton").transform.localPosition = new Vector3(150f, -150f, 0f);
            Button<ScalingButton>(dialog, "Body/NP-closeButton").transform.localPosition = new Vector3(300f, 200f, 0f);
            return dialog.AddComponent<T>();
        }
    }
}
