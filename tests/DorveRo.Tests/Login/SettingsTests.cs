using System;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Social;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Assigned in each test rather than at construction, so the store test can pass the
        /// Android platform.
        /// </summary>
        Game game;

        public void Dispose()
        {
            game.Dispose();
        }

        /// <summary>The settings dialog, opened by the settings button of the Home view's side menu.</summary>
        static Dialog OpenSettings(Game game)
        {
            game.ToHome();
            game.TapSideMenu("SettingsButton");
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog is SettingsDialog));
            // A few more frames after the dialog becomes active, before its parts are read.
            PlayerLoop.RunFrames(5);
            return DialogManager.GetInstance().activeDialog;
        }

        static T Part<T>(Dialog settings, string path) where T : Component
        {
            // A missing path makes Find return null, so the GetComponent call throws and the test
            // fails.
            return settings.transform.Find("Body/Groups/" + path).GetComponent<T>();
        }

        [Fact]
        public void Settings_keep_the_sound_and_music_toggles_show_the_version_and_support_code_and_open_the_help()
        {
            game = new Game();
            string token = game.Player.AccessToken;
            Dialog settings = OpenSettings(game);
            PlayerLoop.RunFrames(60);
            // Opening settings and running 60 frames must not issue a new access token.
            Assert.Equal(token, game.Player.AccessToken);   // opening it logs nothing in or out

            string info = Part<tk2dTextMesh>(settings, "Info/infoText").text;
            Assert.Contains("Support Code : SI-" + game.Player.AccountId, info);
            Assert.Contains("Client Version ", info);
            Assert.Contains("Data Version: 1", info);
            Assert.Contains("Content Key : stand-in", info);

            ScalingToggleButton sound = Part<ScalingToggleButton>(settings, "Sound/ToggleButton");
            ScalingToggleButton music = Part<ScalingToggleButton>(settings, "Music/ToggleButton");
            // A new player starts with both sound and music on.
            Assert.True(sound.IsButtonActive);
            Assert.True(music.IsButtonActive);
            Home.Press(sound);
            Home.Press(music);
            Assert.False(SoundManager.GetInstance().IsSoundEnabled());
            Assert.False(SoundManager.GetInstance().IsMusicEnabled());
            PlayerPrefs.Save();
            PlayerLoop.PersistentDataPath = PlayerLoop.PersistentDataPath;   // read back from the file
            // Defaults of 1 make a missing key fail the assert; 0 means the off state reached the
            // file.
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerPrefs_SoundEffectsOn", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerPrefs_MusicOn", 1));

            // Help opens the help dialog; its own close button closes it (and the settings below it: a close closes all).
            MetaJobs.StoreJobTests.Tap(game, Part<ScalingButton>(settings, "Help/Button"));
            HelpDialog help = null;
            // Captures the HelpDialog in the condition for the tap below.
            Assert.True(game.RunUntil(() => (help = DialogManager.GetInstance().activeDialog as HelpDialog) != null), "no help dialog");
            MetaJobs.StoreJobTests.Tap(game, help.closeButton.GetComponent<BaseButton>());
            // help and settings compare to null through Unity's equality, which holds once an
            // object is destroyed.
            Assert.True(game.RunUntil(() => help == null && settings == null && DialogManager.GetInstance().activeDialog == null), "the help dialog did not close");
        }

        [Fact]
        public void A_Facebook_tap_in_settings_logs_in_once_and_a_second_tap_logs_out_once()
        {
            game = new Game();
            GameServer.Player player = game.Player;
            string token = player.AccessToken;
            IFacebookManager facebook = DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance;
            int logins = 0, logouts = 0;
            // Counters prove each press raises exactly one login or logout.
            facebook.OnLogin += () => logins++;
            facebook.OnLogout += () => logouts++;
            Dialog settings = OpenSettings(game);
            ScalingToggleButton toggle = Part<ScalingToggleButton>(settings, "Facebook/ToggleButton");
            Assert.True(toggle.IsButtonActive);   // "Login" offered

            // The login's handlers throw nothing (the dialog's profile picture takes the user info only once it is fetched).
            var thrown = new List<string>();
            // Collects any log message mentioning an exception during the login; it is unhooked
            // before the assert so later logs don't count.
            Application.LogCallback log = (message, stack, type) => { if (message.Contains("Exception")) thrown.Add(message); };
            Application.logMessageReceived += log;
            Home.Press(toggle);
            // The link shows on the server as a Facebook token and a new access token for the same
            // player.
            Assert.True(game.RunUntil(() => player.FacebookToken != null && player.AccessToken != token), "the player was not linked");
            Application.logMessageReceived -= log;
            Assert.Empty(thrown);
            Assert.Equal(1, logins);
            Assert.False(toggle.IsButtonActive);
            Assert.True(toggle.IsEnabled);

            Home.Press(toggle);
            // The logout is counted right after the press, with no frames run.
            Assert.Equal(1, logouts);
            Assert.True(toggle.IsButtonActive);
            Assert.True(toggle.IsEnabled);
        }

        [Fact]
        public void Recover_purchases_validates_a_paid_purchase_the_store_kept_and_credits_it()
        {
            // The store's receipts are validated on the phone platforms (here Google Play, from the lobby on; the
            // scene's native bridge is the desktop one: no Java here).
            game = new Game(platform: RuntimePlatform.Android);
            // Waits for a session before the store is queried.
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().sessionId != null));
            UniversalIAPManager store = UniversalIAPManager.GetInstance();
            bool listed = false;
            store.GetAppStoreInfo(() => listed = true);
            Assert.True(game.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            // The product ending in ".3" matches the receipt made by PaidReceiptForTest(3) below.
            string productId = store.GetStorePurchasableProducts().First(p => p.ProductId.EndsWith(".3")).ProductId;
            // A purchase paid while the game was not waiting for it: the store hands it over as a recovered one.
            UnityEngine.Purchasing.FakeStore.CompletePurchaseForTest(productId,
                MiniJSON.Json.Serialize(new Dictionary<string, object> { { "json", GameServer.StandInServer.PaidReceiptForTest(3) }, { "signature", "stand-in" } }));
            // The fake store's completed purchase shows up as an outstanding recovered purchase
            // under its product id.
            Assert.True(game.RunUntil(() => store.outstandingRecoveredPurchases.ContainsKey(productId)));
            long credits = game.Player.Credits;

            Dialog settings = OpenSettings(game);
            ScalingButton recover = Part<ScalingButton>(settings, "Recover/Button");
            Assert.True(recover.IsEnabled);
            Home.Press(recover);
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog != null && DialogManager.GetInstance().activeDialog.titleText.GetComponent<tk2dTextMesh>().text == "Purchase Recovery"));
            Home.Press(DialogManager.GetInstance().activeDialog.okButton.GetComponent<BaseButton>());   // "Yes"
            // Recovery empties the outstanding list and raises the server balance above its value
            // from before.
            Assert.True(game.RunUntil(() => store.outstandingRecoveredPurchases.Count == 0 && game.Player.Credits > credits), "the purchase was not recovered");
            // then a new startup brings the server's balance to the client
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == game.Player.Credits));
        }
    }
}
