/*
 * Drives NetworkManager through the frame loop against a StandInServer built on a fresh temp asset
 * folder. The constructor gives each test its own data folder, replaces the static provider
 * registry with the device provider alone, and calls NewSession for a clean engine and a network
 * manager aimed at the server. Most tests first call Login, which runs the connect flow and waits
 * until the queue is empty. They then send requests through GetBalances or Perform, queue server
 * failures with FailNext, and assert which event, handler or fatal-failure count results. Dispose
 * undoes the static changes made through reflection: the providers, the singleton instance and
 * Bootstrap.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using DorveRo.Network;
using DorveRo.Network.Models;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Platform
{
    /// <summary>The network layer on the frame loop against the backend stand-in: login, request shape, error and recovery paths.</summary>
    public class NetworkManagerTests : IDisposable
    {
        /// <summary>
        /// Private static provider list of AuthenticationProviderFactory, read once here so each
        /// test can replace it and Dispose can put the old value back.
        /// </summary>
        static readonly FieldInfo Providers = typeof(AuthenticationProviderFactory).GetField("providers", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// Non-public property read in Login and cast to WWW, so the wait can also require the last
        /// request to be done, not just the queue to be empty.
        /// </summary>
        static readonly PropertyInfo ActiveRequest = typeof(NetworkManager).GetProperty("ActiveRequest", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Static field behind NetworkManager.Instance; setting it to null makes the next Instance
        /// call build a new manager.
        /// </summary>
        static readonly FieldInfo NetworkInstance = typeof(DorveRo.Network.Singleton<INetworkManager, NetworkManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the providers other
        /// tests left before the constructor replaces the list.
        /// </summary>
        readonly object otherProviders = Providers.GetValue(null);
        readonly StandInServer server;
        /// <summary>
        /// A unique folder handed to StandInServer; the page.txt written into it is what
        /// ResponseThatIsNotJson fetches as a non-JSON 200 answer.
        /// </summary>
        readonly string assets = Path.Combine(Path.GetTempPath(), "dorvero-platform-assets-" + Guid.NewGuid().ToString("N"));
        INetworkManager network;
        /// <summary>
        /// Counts OnFatalFailure raises from the handler that NewSession attaches; tests expect it
        /// to be 0, or 1 after the one fatal case.
        /// </summary>
        int fatalFailures;

        public NetworkManagerTests()
        {
            // A fresh folder per test instance, so saved PlayerPrefs such as DeviceAccountId never
            // carry over from another test.
            PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorvero-platform-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PlayerLoop.PersistentDataPath);
            Directory.CreateDirectory(assets);
            File.WriteAllText(Path.Combine(assets, "page.txt"), "{\"Credits\":1}");
            // The address is never assumed; it is always read from server.BaseUrl, and read again
            // after each restart.
            server = new StandInServer(0, assets);
            server.Start();
            // The device provider only, as Bootstrap registers it (the providers other tests registered are put back after).
            Providers.SetValue(null, new List<IAuthenticationProviderFactory>());
            // Only this provider is registered, so Connect logs in by device id, and DeviceLogin
            // checks that id on the single registered player.
            AuthenticationProviderFactory.RegisterProvider(new DeviceAuthenticatonProvider());
            NewSession();
        }

        public void Dispose()
        {
            server.Dispose();
            // Restored before the singleton is cleared, so the next test class finds the registry
            // as it was left.
            Providers.SetValue(null, otherProviders);
            NetworkInstance.SetValue(null, null);
            Bootstrap.Instance = null;
        }

        /// <summary>A clean engine (PlayerPrefs read again from the data folder, as after an app restart) and a new NetworkManager.</summary>
        void NewSession()
        {
            // Reset comes first, so the singleton cleared on the next line and the Bootstrap
            // created below belong to the new engine.
            PlayerLoop.Reset();
            // The singleton keeps its instance in a static field; the one destroyed by Reset is dropped.
            NetworkInstance.SetValue(null, null);
            // The scene's Bootstrap: the controllers keep its StartUp as their recovery (its own start is not run here).
            var bootstrap = new GameObject("Bootstrap");
            // Unity does not call Awake or Start on components of an inactive object, so the
            // Bootstrap added next only fills Bootstrap.Instance.
            bootstrap.SetActive(false);
            Bootstrap.Instance = bootstrap.AddComponent<Bootstrap>();
            network = NetworkManager.Instance;
            // SessionBlockingErrors raises the server minimum above this version to get the
            // upgrade event.
            network.ClientVersion = "1.0.0";
            network.RootUrl = new Uri(server.BaseUrl);
            // Attached to each new manager, while the counter belongs to the test instance, so
            // counts add up across sessions in one test.
            network.OnFatalFailure += () => fatalFailures++;
        }

        /// <summary>
        /// Fails the test unless startup arrives within the limit of 600, then waits for follow-up
        /// requests to finish, so the next request a test sends is first in the queue.
        /// </summary>
        StartUpInfo Login()
        {
            StartUpInfo startup = null;
            // As Bootstrap connects: NetworkManager builds its controllers from the index's paths, then
            // InitializeDynamicEndpointControllers builds DotNetMobileServer's (a path missing from the index throws and stops the login).
            network.Connect<StartUpInfo>(DotNetMobileServer.GetInstance().InitializeDynamicEndpointControllers, s => startup = s, ConnectionType.Connect);
            Assert.True(PlayerLoop.RunUntil(() => startup != null, 600));
            // What startup's callback sent (the device info) is answered before the test goes on.
            Assert.True(PlayerLoop.RunUntil(() => network.IsQueueEmpty() && ((WWW)ActiveRequest.GetValue(network)).isDone, 600));
            return startup;
        }

        /// <summary>
        /// Goes through DotNetMobileServer, as game code does, so the manager's recovery and retry
        /// paths apply; it returns null instead of failing when no answer comes, and callers
        /// assert.
        /// </summary>
        Balances GetBalances()
        {
            Balances balances = null;
            DotNetMobileServer.GetInstance().GetBalances(b => balances = b);
            PlayerLoop.RunUntil(() => balances != null, 600);
            return balances;
        }

        /// <summary>
        /// Starts PerformRequest as a coroutine on the manager itself, so a test controls
        /// allowRecovery and emitsFatalFailure; the failure callback returns true when it handled
        /// the failure.
        /// </summary>
        void Perform(Func<Transaction> request, Action<Transaction> success, Func<Transaction, bool> failure, bool allowRecovery = true, bool emitsFatalFailure = true)
        {
            ((MonoBehaviour)network).StartCoroutine(network.PerformRequest(request, success, failure, allowRecovery, emitsFatalFailure));
        }

        /// <summary>
        /// The login registers one player under this device's identifier and saves the credential
        /// id in PlayerPrefs, and OnGetServerTime reports the time taken from the answer.
        /// </summary>
        [Fact]
        public void DeviceLogin_RegistersStartsUpAndParsesWhatTheServerSends()
        {
            DateTime? serverTime = null;
            network.OnGetServerTime += t => serverTime = t;

            StartUpInfo startup = Login();
            Balances balances = GetBalances();

            var player = server.State.Players.Single();
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, player.DeviceId);
            Assert.Equal(player.CredentialId, PlayerPrefs.GetString("DeviceAccountId"));
            Assert.True(network.IsConnected);
            // Startup, Common and Balances models.
            Assert.Equal(player.AccessToken, startup.AccessToken);
            Assert.Equal(player.Level, startup.LevelInfo.Level);
            Assert.Equal(player.NextHourlyBonusAt, startup.NextHourlyBonusCollectAt.ToUniversalTime(), TimeSpan.FromSeconds(1));
            Assert.Equal(new long[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 }, startup.Unlockables.LineBets.Values);
            Assert.Equal(player.Credits, startup.Common.Balances.Credits);
            Assert.Equal(player.Premium, startup.Common.Balances.Premium);
            Assert.Contains("RioDreams", startup.Common.Unlocks.Games);
            Assert.Equal(player.Credits, balances.Credits);
            // The server's Date header (whole seconds), not the device clock.
            Assert.Equal(0, serverTime.Value.Millisecond);
            // Ten seconds of tolerance between the header time and the test's clock.
            Assert.Equal(DateTime.UtcNow, serverTime.Value.ToUniversalTime(), TimeSpan.FromSeconds(10));
            Assert.Equal(0, fatalFailures);
        }

        [Fact]
        public void GetGoesOutAsPostWithMethodOverrideAndAuthHeaders()
        {
            string token = Login().AccessToken;
            // Port 0 lets the OS pick a free loopback port, so the exact bytes of one request can
            // be read off a raw socket.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // AnswerOnce blocks in AcceptTcpClient, so it runs on a pool thread while this
                // thread drives the frame loop that sends the request.
                Task<string> request = Task.Run(() => AnswerOnce(listener, "{\"Credits\":7}"));
                // Switched only after Login, so the balances request is the only one the listener
                // receives.
                network.RootUrl = new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");

                // The 7 can only come from the listener's JSON, so the answer was read and parsed.
                Assert.Equal(7m, GetBalances().Credits);

                // Split on CRLF so each header line can be matched whole.
                string[] lines = request.Result.Split("\r\n");
                Assert.StartsWith("POST /balances ", lines[0]);
                Assert.Contains("X-HTTP-Method-Override: GET", lines);
                Assert.Contains("Authorization: Token " + token, lines);
                // A one-byte body: the GET goes out as a padded POST, the same space byte
                // RequestBuilderTests checks.
                Assert.Contains("Content-Length: 1", lines);
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>Reads one request (head and body) and answers it with JSON; returns the request text.</summary>
        static string AnswerOnce(TcpListener listener, string json)
        {
            // Reads one byte at a time up to the blank line that ends the head, then reads as many
            // body bytes as Content-Length gives; Substring(15) skips "Content-Length:", and
            // int.Parse accepts the leading space.
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                var text = new StringBuilder();
                while (!text.ToString().EndsWith("\r\n\r\n"))
                {
                    text.Append((char)stream.ReadByte());
                }
                string length = text.ToString().Split("\r\n").FirstOrDefault(l => l.StartsWith("Content-Length:"));
                for (int i = length == null ? 0 : int.Parse(length.Substring(15)); i > 0; i--)
                {
                    text.Append((char)stream.ReadByte());
                }
                byte[] body = Encoding.UTF8.GetBytes(json);
                // Content-Length and Connection: close tell the client where the answer ends.
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
                return text.ToString();
            }
        }

        [Fact]
        public void SessionBlockingErrors_RaiseTheirEventInsteadOfTheFailureHandler()
        {
            Login();
            int elsewhere = 0, upgrade = 0, failureHandled = 0;
            network.OnMultipleDeviceActivity += () => elsewhere++;
            network.OnUpgradeRequired += () => upgrade++;
            Func<Transaction, bool> failure = t => { failureHandled++; return true; };
            // Built by hand on the "balances" path, the same path FailNext names, so Perform sends
            // requests outside DotNetMobileServer.
            var balances = new DorveRo.MyVegas.Mobile.Network.Controllers.BalancesController("balances");

            // Only the next balances request fails; the 409 body's flag selects
            // OnMultipleDeviceActivity instead of the failure callback.
            server.FailNext("balances", 409, new { Message = "elsewhere", SessionAcquiredElsewhere = true, UpgradeRequired = false });
            Perform(() => balances.GetBalances(), t => { }, failure);
            // These waits are not asserted; the exact counts below are.
            PlayerLoop.RunUntil(() => elsewhere > 0, 600);
            // An older client version than the server's minimum.
            server.MinimumClientVersion = "2.0";
            Perform(() => balances.GetBalances(), t => { }, failure);
            PlayerLoop.RunUntil(() => upgrade > 0, 600);

            Assert.Equal(1, elsewhere);
            Assert.Equal(1, upgrade);
            Assert.Equal(0, failureHandled);
            Assert.Equal(0, fatalFailures);
        }
    
        /// <summary>
        /// A 401 on startup that sets ShouldCreateNewAccount raises OnAccountReset alone: neither
        /// the failure callback nor a fatal failure.
        /// </summary>
        [Fact]
        public void StartupAskingForANewAccount_RaisesAccountResetNotTheFailure()
        {
            Login();
            int resets = 0, failed = 0;
            network.OnAccountReset += () => resets++;
            server.FailNext("startup", 401, new { Message = "gone", ShouldCreateNewAccount = true });

            // StartUp is called directly, without Connect, on a session already logged in.
            network.StartUp<StartUpInfo>(s => { }, () => failed++);
            PlayerLoop.RunUntil(() => resets > 0, 600);

            Assert.Equal(1, resets);
            Assert.Equal(0, failed);
            Assert.Equal(0, fatalFailures);
        }

        /// <summary>
        /// Checks that a startup left without an answer does not drop the saved DeviceAccountId, so
        /// the retry reuses the account and registers no second player.
        /// </summary>
        [Fact]
        public void StartupWithNoAnswer_KeepsTheSavedAccountForTheRetry()
        {
            Login();
            string account = PlayerPrefs.GetString("DeviceAccountId");
            Action retry = null;
            network.OnNetworkError += r => retry = r;
            StartUpInfo startup = null;

            // The network drops once the index has answered, so the startup request gets no answer.
            network.Connect<StartUpInfo>(index => { DotNetMobileServer.GetInstance().InitializeDynamicEndpointControllers(index); server.Stop(); }, s => startup = s);
            PlayerLoop.RunUntil(() => retry != null, 600);
            // After the restart the address is read again, because it can change.
            server.Start();
            network.RootUrl = new Uri(server.BaseUrl);
            retry();
            Assert.True(PlayerLoop.RunUntil(() => startup != null, 600));

            // The next launch logs in to the same account.
            Assert.Equal(account, PlayerPrefs.GetString("DeviceAccountId"));
            Assert.Single(server.State.Players);
        }

        /// <summary>
        /// The first request's 500 goes to a handler that returns true; the second, queued behind
        /// it, must still be sent and answered.
        /// </summary>
        [Fact]
        public void AHandledFailure_LetsTheRequestQueuedBehindItGo()
        {
            Login();
            // A request answered in full first, so no earlier request's end starts the queue.
            GetBalances();
            var balances = new DorveRo.MyVegas.Mobile.Network.Controllers.BalancesController("balances");
            int failed = 0;
            Balances queued = null;
            server.FailNext("balances", 500);

            // A null success callback, since this request is expected only to fail.
            Perform(() => balances.GetBalances(), null, t => { failed++; return true; });
            // The cast reaches the typed Response that the Balances model is parsed into.
            Perform(() => balances.GetBalances(), t => queued = ((Transaction<Balances>)t).Response, t => true);

            Assert.True(PlayerLoop.RunUntil(() => queued != null, 600));
            Assert.Equal(1, failed);
        }

        /// <summary>
        /// With allowRecovery left true, a 500 makes the manager run startup again, raise
        /// OnNetworkRestored once and retry the request, so GetBalances still returns balances.
        /// </summary>
        [Fact]
        public void ServerError_RecoversThroughStartupAndRetries()
        {
            Login();
            string firstToken = server.State.Players.Single().AccessToken;
            int restored = 0;
            network.OnNetworkRestored += () => restored++;
            server.FailNext("balances", 500);

            Balances balances = GetBalances();

            Assert.NotNull(balances);
            Assert.Equal(1, restored);
            // A new access token on the single player shows that startup really ran again.
            Assert.NotEqual(firstToken, server.State.Players.Single().AccessToken);
            Assert.Equal(0, fatalFailures);
        }

        [Fact]
        public void Failures_EscalateToFatalByTheirRules()
        {
            Login();
            var balances = new DorveRo.MyVegas.Mobile.Network.Controllers.BalancesController("balances");
            int done = 0;
            // Returning false marks the failure as unhandled, which is what lets it escalate.
            Func<Transaction, bool> unhandled = t => { done++; return false; };

            // 403 without recovery: fatal only when the caller asks for it.
            server.FailNext("balances", 403);
            // Both flags false: no recovery and no fatal failure asked for.
            Perform(() => balances.GetBalances(), null, unhandled, false, false);
            PlayerLoop.RunUntil(() => done == 1, 600);
            Assert.Equal(0, fatalFailures);
            // Another error code on an empty queue is fatal even when the caller asks not.
            server.FailNext("balances", 500);
            Perform(() => balances.GetBalances(), null, unhandled, false, false);
            PlayerLoop.RunUntil(() => done == 2, 600);
            // The fatal failure came even though emitsFatalFailure was false.
            Assert.Equal(1, fatalFailures);
            // A failure the caller handles goes no further.
            server.FailNext("balances", 500);
            Perform(() => balances.GetBalances(), null, t => { done++; return true; });
            PlayerLoop.RunUntil(() => done == 3, 600);
            // Still 1: the handled 500 added no fatal failure.
            Assert.Equal(1, fatalFailures);
        }

        [Fact]
        public void ResponseThatIsNotJson_GoesToTheFailureHandler()
        {
            int succeeded = 0;
            // -1 marks "not yet called", because the expected error code is null: a 200 answer
            // carries no error code even when its body is not JSON.
            int? errorCode = -1;

            // A 200 answer whose Content-Type is text/plain.
            Perform(() => new Transaction<Balances>(RequestBuilder.Get(new Uri("assets/page.txt", UriKind.Relative)), null, false),
                t => succeeded++, t => { errorCode = t.ErrorCode; return true; });
            // No Login: the relative path resolves against RootUrl and needs no session.
            PlayerLoop.RunUntil(() => errorCode != -1, 600);

            Assert.Equal(0, succeeded);
            Assert.Null(errorCode);
        }

        /// <summary>
        /// Worked timeline: 45 s of quiet send nothing; GetBalances is request 1; 45 s after it
        /// still nothing, so the quiet count restarted; 20 s later (65 s of quiet) the heartbeat is
        /// request 2.
        /// </summary>
        [Fact]
        public void Heartbeat_ComesAfterAQuietInterval_AndActivityPutsItOff()
        {
            Login();
            // The 30 frames let the login's own traffic settle before counting starts.
            PlayerLoop.RunFrames(30);
            int requests = 0;
            network.OnNetworkRequestStarted += () => requests++;

            PlayerLoop.RunFor(45f);
            GetBalances();
            PlayerLoop.RunFor(45f);
            Assert.Equal(1, requests);
            PlayerLoop.RunFor(20f);
            Assert.Equal(2, requests);
        }
    
        /// <summary>
        /// With the server stopped, the request gets no answer and OnNetworkError hands over a
        /// retry action; after the restart that action resends it, and OnNetworkRestored fires
        /// once.
        /// </summary>
        [Fact]
        public void NoAnswer_WaitsForTheNetworkThenRetriesTheRequest()
        {
            Login();
            Action retry = null;
            int restored = 0;
            network.OnNetworkError += r => retry = r;
            network.OnNetworkRestored += () => restored++;
            server.Stop();

            Balances balances = null;
            DotNetMobileServer.GetInstance().GetBalances(b => balances = b);
            PlayerLoop.RunUntil(() => retry != null, 600);
            // Nothing reaches the callback while the network is down.
            Assert.Null(balances);
            // The network is back (the stand-in listens again, on a new port).
            server.Start();
            network.RootUrl = new Uri(server.BaseUrl);
            retry();
            PlayerLoop.RunUntil(() => balances != null, 600);

            Assert.Equal(server.State.Players.Single().Credits, balances.Credits);
            Assert.Equal(1, restored);
            Assert.Equal(0, fatalFailures);
        }
    }
}
