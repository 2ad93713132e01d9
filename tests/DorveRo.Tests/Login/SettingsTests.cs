using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    public class SettingsTests : IDisposable
    {
        readonly LoginGame game = new LoginGame();

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void Settings_keep_the_sound_and_music_toggles_and_show_the_version_and_support_code()
        {
            game.StartToLobby();
            LoginGame.AddPrefab("Bundles/main/Prefabs/Dialogs/SettingsDialog", typeof(SettingsDialog),
                "Body/Groups/Music/ToggleButton:ScalingToggleButton", "Body/Groups/Sound/ToggleButton:ScalingToggleButton",
                "Body/Groups/Help/Button:ScalingButton", "Body/Groups/Recover/Button:ScalingButton",
                "Body/Groups/Info/infoText:tk2dTextMesh", "Body/Groups/Facebook/ToggleButton:ScalingToggleButton");

            new GameObject("MainMenu").AddComponent<MainMenu>().OnViewSettings(null);
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog is SettingsDialog));
            PlayerLoop.RunFrames(5);
            Dialog settings = DialogManager.GetInstance().activeDialog;

            string info = settings.transform.Find("Body/Groups/Info/infoText").GetComponent<tk2dTextMesh>().text;
            Console.WriteLine(info);
            Assert.Contains("Support Code : SI-" + game.Player.AccountId, info);
            Assert.Contains("Client Version ", info);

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
    }
}
