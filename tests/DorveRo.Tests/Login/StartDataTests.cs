/*
 * Checks two parts of a game start, each against its own copy of the asset folder. The first test
 * reads the lite config and asset manifest, then publishes a second config version and runs the
 * loop until the game reports it. The second test starts as on Android and reads the per-vendor
 * log files that the analytics libraries write under the persistent data path. It checks that each
 * record carries the player's ids, session and balances as the test server holds them.
 */
using System;
using System.IO;
using System.Linq;
using DorveRo.Host;
using DorveRo.LiteConfig;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    /// <summary>The start's data: the lite config polled from the asset root, the asset manifest, the analytics records.</summary>
    public class StartDataTests : IDisposable
    {
        /// <summary>
        /// A random folder name per instance; xUnit builds a new instance for each test, so no two
        /// tests share or dirty the same copy.
        /// </summary>
        readonly string assets = Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName());
        Game game;

        public StartDataTests()
        {
            // Copies every file, keeping its path relative to the asset root, so the tests can add
            // config versions without touching Program.AssetFolder.
            foreach (string file in Directory.GetFiles(Program.AssetFolder, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(assets, Path.GetRelativePath(Program.AssetFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        public void Dispose()
        {
            // The game is null when a test fails before constructing it.
            if (game != null) game.Dispose();
        }

        /// <summary>
        /// Joins every matching file in the vendor records folder with newlines; with no match the
        /// result is an empty string, and the Contains checks then fail.
        /// </summary>
        static string Records(string name)
        {
            string dir = Path.Combine(Application.persistentDataPath, "vendor-records");
            return string.Join("\n", Directory.GetFiles(dir, name).Select(File.ReadAllText));
        }

        [Fact]
        public void The_lite_config_and_the_asset_manifest_are_read_and_a_new_config_version_is_picked_up()
        {
            game = new Game(assets);
            ILiteConfig config = DorveRo.LiteConfig.Singleton<ILiteConfig, LiteConfigManager>.Instance;
            Assert.Equal(1, config.Version);
            Assert.NotNull(LiteConfigAdapter.Instance.DataModel);
            Assert.Equal("stand-in", AssetBundleManager.GetInstance().manifestHash);

            // Version 2 reuses version 1's bytes, so only the number in version.txt tells the two
            // apart. The file is copied before version.txt is written, so the version is never
            // announced before its folder exists.
            string config2 = Path.Combine(assets, "myVEGAS_Garvetra_Mobile", "liteConfig", "2");
            Directory.CreateDirectory(config2);
            File.Copy(Path.Combine(assets, "myVEGAS_Garvetra_Mobile", "liteConfig", "1", "config.bin"), Path.Combine(config2, "config.bin"));
            File.WriteAllText(Path.Combine(assets, "myVEGAS_Garvetra_Mobile", "manifest", "version.txt"), "2");
            // 5 * 60 + 5 = 305, five seconds past five minutes of play; the new version must be
            // read within that time.
            PlayerLoop.RunFor(5 * 60 + 5);
            Assert.Equal(2, config.Version);
        }

        [Fact]
        public void Analytics_records_reach_their_stand_ins_with_the_starts_parameters()
        {
            // Leanplum runs on the phone platforms only: the start runs as on Android to the lobby.
            game = new Game(assets, platform: RuntimePlatform.Android);
            PlayerLoop.RunFor(65);   // Kinesis sends its records every 60 s
            GameServer.Player player = game.Player;
            // The same support code is expected as Kinesis's userId and as Leanplum's user.
            string supportCode = "SI-" + player.AccountId;

            // Kinesis: each record carries the start's static and dynamic parameters.
            JObject loaded = Records("firehose-*.log").Split('\n').Where(l => l.StartsWith("{")).Select(JObject.Parse).Single(r => (string)r["name"] == "loaded" && (string)r["st2"] == "Connect");   // (the daily bonus logs its own)
            Assert.Equal("mykonami", (string)loaded["app"]);
            Assert.Equal(supportCode, (string)loaded["userId"]);
            Assert.Equal(player.SessionId, (string)loaded["sessionId"]);
            Assert.Equal(player.Credits, (long)loaded["credits"]);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)loaded["deviceId"]);

            // Kontagent: the load events, with the session and the balances once the startup is read.
            string kontagent = Records("Kontagent.log");
            Assert.Contains("startSession key=" + ConfigManager.Config.KONTAGENT_API_KEY_PROD_ANDROID_TABLET, kontagent);
            // Single fails if no line, or more than one line, holds the loaded event for Connect.
            string kontagentLoaded = kontagent.Split('\n').Single(l => l.Contains("\tevent loaded ") && l.Contains("Connect"));
            // The log line embeds JSON inside a quoted string, so each quote appears as
            // backslash-quote; the C# literal \\\" produces exactly that.
            Assert.Contains("\\\"session_id\\\":\\\"" + player.SessionId, kontagentLoaded);
            Assert.Contains("\\\"mv_id\\\":\\\"" + player.AccountId, kontagentLoaded);
            Assert.Contains("\\\"c_chip\\\":\\\"" + player.Credits, kontagentLoaded);

            Assert.Contains("start app=" + ConfigManager.Config.ADJUST_APP_TOKEN_GOOGLEPLAY, Records("Adjust.log"));

            // Leanplum: started for the player with the startup's level and balances.
            Assert.Contains("Start user=" + supportCode + " attributes={\"Level\":1,\"InitialChips\":" + player.Credits + ",\"InitialLP\":" + player.Loyalty + ",\"InitialTokens\":" + player.Premium + "}", Records("Leanplum.log"));
        }
    }
}
