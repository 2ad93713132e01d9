using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DorveRo.Social;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    public class SettingsTests : IDisposable
    {
        Game game;

        public void Dispose()
        {
            game.Dispose();
        }

        static Dialog OpenSettings(Game game)
        {
            Game.AddPrefab("Bundles/main/Prefabs/Dialogs/SettingsDialog", typeof(SettingsDialog),
                "Body/Groups/Music/ToggleButton:ScalingToggleButton", "Body/Groups/Sound/ToggleButton:ScalingToggleButton",
                "Body/Groups/Help/Button:ScalingButton", "Body/Groups/Recover/Button:ScalingButton",
                "Body/Groups/Info/infoText:tk2dTextMesh", "Body/Groups/Facebook/ToggleButton:ScalingToggleButton");
            GameObject menu = new GameObject("MainMenu");   // the lobby's menu, without its art (not woken)
            menu.SetActive(false);
            menu.AddComponent<MainMenu>().OnViewSettings(null);
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog is SettingsDialog));
            PlayerLoop.RunFrames(5);
            return DialogManager.GetInstance().activeDialog;
        }

        [Fact]
        public void Settings_keep_the_sound_and_music_toggles_and_show_the_version_and_support_code()
        {
            game = new Game(scene: Game.LoginPrefabs);
            string token = game.Player.AccessToken;
            Dialog settings = OpenSettings(game);
            PlayerLoop.RunFrames(60);
            Assert.Equal(token, game.Player.AccessToken);   // opening it logs nothing in or out

            string info = settings.transform.Find("Body/Groups/Info/infoText").GetComponent<tk2dTextMesh>().text;
            Assert.Contains("Support Code : SI-" + game.Player.AccountId, info);
            Assert.Contains("Client Version ", info);
            Assert.Contains("Data Version: 1", info);
            Assert.Contains("Content Key : stand-in", info);

            ScalingToggleButton sound = settings.transform.Find("Body/Groups/Sound/ToggleButton").GetComponent<ScalingToggleButton>();
            ScalingToggleButton music = settings.transform.Find("Body/Groups/Music/ToggleButton").GetComponent<ScalingToggleButton>();
            Assert.True(sound.IsButtonActive);
            Assert.True(music.IsButtonActive);
            sound.SetButtonActive(false);   // what a tap on the toggle does
            music.SetButtonActive(false);
            Assert.False(SoundManager.GetInstance().IsSoundEnabled());
            Assert.False(SoundManager.GetInstance().IsMusicEnabled());
            PlayerPrefs.Save();
            PlayerLoop.PersistentDataPath = PlayerLoop.PersistentDataPath;   // read back from the file
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerPrefs_SoundEffectsOn", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerPrefs_MusicOn", 1));
        }

        [Fact]
        public void A_Facebook_tap_in_settings_logs_in_once_and_a_second_tap_logs_out_once()
        {
            game = new Game(scene: Game.LoginPrefabs);
            GameServer.Player player = game.Player;
            string token = player.AccessToken;
            IFacebookManager facebook = DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance;
            int logins = 0, logouts = 0;
            facebook.OnLogin += () => logins++;
            facebook.OnLogout += () => logouts++;
            Dialog settings = OpenSettings(game);
            ScalingToggleButton toggle = settings.transform.Find("Body/Groups/Facebook/ToggleButton").GetComponent<ScalingToggleButton>();
            Assert.True(toggle.IsButtonActive);   // "Login" offered

            toggle.SetButtonActive(false);   // what a tap on the toggle does
            Assert.True(game.RunUntil(() => player.FacebookToken != null && player.AccessToken != token), "the player was not linked");
            Assert.Equal(1, logins);
            Assert.False(toggle.IsButtonActive);
            Assert.True(toggle.IsEnabled);

            toggle.SetButtonActive(true);
            Assert.Equal(1, logouts);
            Assert.True(toggle.IsButtonActive);
            Assert.True(toggle.IsEnabled);
        }

        [Fact]
        public void Recover_purchases_validates_a_paid_purchase_the_store_kept_and_credits_it()
        {
            // The store's receipts are validated on the phone platforms (here Google Play; the scene's native
            // bridge is the desktop one: no Java here).
            game = new Game(platform: RuntimePlatform.Android, scene: Game.LoginPrefabs);
            UniversalIAPManager store = UniversalIAPManager.GetInstance();
            bool listed = false;
            store.GetAppStoreInfo(() => listed = true);
            Assert.True(game.RunUntil(() => listed && DorveRo.Purchasing.UnityIAPManager.Instance.IsInitialized()));
            string productId = store.GetStorePurchasableProducts().First(p => p.ProductId.EndsWith(".3")).ProductId;
            // A purchase paid while the game was not waiting for it: the store hands it over as a recovered one.
            UnityEngine.Purchasing.FakeStore.CompletePurchaseForTest(productId,
                MiniJSON.Json.Serialize(new Dictionary<string, object> { { "json", GameServer.StandInServer.PaidReceiptForTest(3) }, { "signature", "stand-in" } }));
            Assert.True(game.RunUntil(() => store.outstandingRecoveredPurchases.ContainsKey(productId)));
            long credits = game.Player.Credits;

            Dialog settings = OpenSettings(game);
            ScalingButton recover = settings.transform.Find("Body/Groups/Recover/Button").GetComponent<ScalingButton>();
            Assert.True(recover.IsEnabled);
            typeof(BaseButton).GetMethod("ButtonPressed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(recover, new object[] { true, true });
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog != null && DialogManager.GetInstance().activeDialog.titleText.GetComponent<tk2dTextMesh>().text == "Purchase Recovery"));
            DialogManager.GetInstance().activeDialog.OnOk();   // "Yes"
            Assert.True(game.RunUntil(() => store.outstandingRecoveredPurchases.Count == 0 && game.Player.Credits > credits), "the purchase was not recovered");
            // then a new startup brings the server's balance to the client
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == game.Player.Credits));
        }
    }
}