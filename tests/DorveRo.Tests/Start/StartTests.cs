using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using DorveRo.Host;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Start
{
    /// <summary>
    /// The program's start (host/), run as `dotnet run --project host` runs it, against a stand-in backend of
    /// the test's own. Each start is a run of the program: the game keeps its singletons in statics, so it
    /// starts once a process, as in the player.
    /// </summary>
    public class StartTests : IDisposable
    {
        readonly StandInServer server = new StandInServer(0, Program.AssetFolder);
        readonly string dataDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName())).FullName;

        public StartTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = dataDir;
            server.Start();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [DllImport("libc", SetLastError = true)]
        static extern int kill(int pid, int sig);

        /// <summary>
        /// Runs the program until its log shows each of <paramref name="until"/> (or 60 s pass), then stops it as
        /// Ctrl+C does; returns the log.
        /// </summary>
        List<string> RunProgram(params string[] until)
        {
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.Environment["DORVERO_BASE_URL"] = server.BaseUrl;
            start.Environment["DORVERO_DATA_DIR"] = dataDir;
            var log = new List<string>();
            using (Process program = Process.Start(start))
            {
                DataReceivedEventHandler add = (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
                program.OutputDataReceived += add;
                program.ErrorDataReceived += add;
                program.BeginOutputReadLine();
                program.BeginErrorReadLine();
                var clock = Stopwatch.StartNew();
                while (clock.Elapsed < TimeSpan.FromSeconds(60))
                {
                    lock (log) if (until.All(u => log.Any(line => line.Contains(u)))) break;
                    Thread.Sleep(50);
                }
                kill(program.Id, 2);
                if (!program.WaitForExit(10000)) program.Kill(true);
                program.WaitForExit();
            }
            return log;
        }

        static List<string> Requests(List<string> log)
        {
            return log.Where(line => line.StartsWith("[SERVER REQUEST]: ")).Select(line => line.Substring(18).Split(" [")[0].Trim()).ToList();
        }

        // The lobby step (PromoManager.Init's callback) logs AppLoad_PromoData, then calls TransitionToHome. The
        // analytics record that it sends carries the balances that the player's meters show.
        const string Lobby = "event load_promodata";

        /// <summary>What the Home view logs as it opens.</summary>
        const string HomeOpened = "Opening Animation Started";

        static long Meter(List<string> log, string name)
        {
            string line = log.Last(l => l.Contains(Lobby));
            return long.Parse(Regex.Match(line, "\\\\\"" + name + "\\\\\":\\\\\"(\\d+)").Groups[1].Value);
        }

        [Fact]
        public void A_new_device_user_logs_in_and_reaches_the_lobby_with_the_servers_balances()
        {
            server.HeartbeatIntervalSeconds = 1;
            List<string> log = RunProgram("SFX_welcome_cheer", "[SERVER REQUEST]: GET heartbeat");

            // The first screen, the daily bonus wheel, opened: its opening animation plays its cheer (the sound is art
            // that the build lacks, which the log tells).
            Assert.Contains(log, line => line.Contains("SFX_welcome_cheer"));
            Assert.DoesNotContain(log, line => line.Contains("Exception"));
            Assert.Contains("POST dailybonus/spin", Requests(log));

            Assert.Contains(log, line => line.Contains(Lobby));
            Player player = Assert.Single(server.State.Players);
            Assert.Equal(player.Credits, Meter(log, "c_chip"));
            Assert.Equal(player.Premium, Meter(log, "c_token"));
            List<string> requests = Requests(log);
            Assert.Equal(new[] { "GET index", "PUT users/device", "GET startup", "PUT deviceinfo" }, requests.Take(4));
            Assert.Contains("GET heartbeat", requests);
        }

        [Fact]
        public void A_second_start_finds_the_same_user_and_the_server_time_offset_is_stored()
        {
            server.ClockOffset = TimeSpan.FromHours(1);
            Assert.Contains(RunProgram(Lobby), line => line.Contains(Lobby));
            PlayerLoop.PersistentDataPath = dataDir;   // PlayerPrefs read again from the file the program saved
            Assert.InRange(PlayerPrefs.GetFloat("SERVER_TIME_DELTA"), 3600f - 5f, 3600f + 5f);

            Player player = Assert.Single(server.State.Players);
            string token = player.AccessToken;
            player.Credits = 123456;
            List<string> log = RunProgram(Lobby, HomeOpened);

            Assert.DoesNotContain(log, line => line.Contains("Exception"));   // the Home view, after the wheel's recovery
            Assert.Same(player, Assert.Single(server.State.Players));
            Assert.NotEqual(token, player.AccessToken);
            Assert.DoesNotContain("PUT users/device", Requests(log));
            Assert.Equal(123456, Meter(log, "c_chip"));
        }
    }
}
