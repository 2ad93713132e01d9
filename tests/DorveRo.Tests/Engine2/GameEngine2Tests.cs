using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Network;
using DorveRo.Network.Models;
using GameEngine2;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Engine2
{
    /// <summary>
    /// A GameEngine2 game as the lobby opens it (GE2GameManager.TransitionToGame), on the definition the game
    /// ships (host/Resources/Bundles/definitions/goldenlanterns.json), against a StandInServer.
    /// </summary>
    public class GameEngine2Tests : IDisposable
    {
        /// <summary>
        /// Passed to TransitionToGame and used as the root test's EndpointKey; the server's spin
        /// path is keyed by the lowercase "goldenlanterns".
        /// </summary>
        const string Game = "GoldenLanterns";
        /// <summary>
        /// Static because xUnit builds a new instance for each test, so an instance flag would
        /// register the device provider again on every test.
        /// </summary>
        static bool deviceProviderRegistered;
        readonly StandInServer server = DorveRo.Host.Program.NewServer(0, null);   // the backend as the start runs it
        readonly GameEvents events;
        /// <summary>
        /// Counts MODEL_READY dispatches; OpenGame waits for it to rise above zero, and it starts
        /// at zero because every test has its own instance.
        /// </summary>
        int modelReadyCount;

        public GameEngine2Tests()
        {
            // Runs first so the earlier test's scene is gone before the static instances are
            // cleared and new objects are made.
            PlayerLoop.Reset();
            // A GUID-named folder per test, so PlayerPrefs such as LastBet from one test never
            // seed another.
            PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorvero-engine2-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PlayerLoop.PersistentDataPath);
            PlayerLoop.ResourcesPath = Path.Combine(RepoRoot(), "host", "Resources");   // what the start copies beside the program
            // Singletons keep their instance in static fields: drop the destroyed ones of an earlier test.
            foreach (Type t in new[] { typeof(GE2GameManager), typeof(GE2ConfigManager), typeof(NetworkController), typeof(NetworkManager), typeof(DownloadHandler), typeof(CachedDataManager) })
                for (Type b = t; b != null; b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.Name == "instance") f.SetValue(null, null);
            if (!deviceProviderRegistered)
            {
                AuthenticationProviderFactory.RegisterProvider(new DeviceAuthenticatonProvider());
                deviceProviderRegistered = true;
            }
            // Started before the client reads its BaseUrl and connects to it.
            server.Start();
            INetworkManager network = NetworkManager.Instance;
            network.ClientVersion = "1.0.0";
            network.RootUrl = new Uri(server.BaseUrl);
            StartUpInfo startup = null;
            // The success callback stores the StartUpInfo; the assert fails if RunUntil's limit of
            // 600 passes before it arrives.
            network.Connect<StartUpInfo>(DotNetMobileServer.GetInstance().InitializeDynamicEndpointControllers, s => startup = s, ConnectionType.Connect);
            Assert.True(PlayerLoop.RunUntil(() => startup != null, 600));
            bool listLoaded = false;
            // The game list must be cached before TransitionToGame can look up the game, so the
            // constructor waits for the Init callback.
            CachedDataManager.Instance.Init(new ICachedDataController[] { new GameListController(DownloadHandler.Instance) }, () => listLoaded = true);
            Assert.True(PlayerLoop.RunUntil(() => listLoaded, 600));
            // The scene's Bootstrap (not started here): the state request names its StartUp for recovery.
            var boot = new GameObject("Bootstrap");
            boot.SetActive(false);
            Bootstrap.Instance = boot.AddComponent<Bootstrap>();
            // Registered here, before any OpenGame, so the first MODEL_READY is counted; every
            // later RegisterEvent and DispatchEvent uses this same object.
            events = GE2GameManager.GetInstance().Events;
            events.RegisterEvent(GameEvents.CoreEvents.MODEL_READY, d => modelReadyCount++);
        }

        public void Dispose()
        {
            server.Dispose();
            // The only resource names these tests add; removing them keeps a patched or extra
            // definition from being served to a later test.
            foreach (string added in new[] { "goldenlanterns", "root", "ext" }) PlayerLoop.RemoveResource("Bundles/definitions/" + added);
        }

        static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "DorveRo.csproj"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>Player level 1; line bets unlocked as the server's table (1..500 at level 1, 1000 at 2, ...).</summary>
        class Level1Meta : IMetaInfo
        {
            public int getPlayerLevel() { return 1; }
            public decimal getPlayerCoins() { return 1000000m; }
            public List<MetaInfoUnlock> getAutoSpinUnlocks() { return new List<MetaInfoUnlock>(); }
            public List<MetaInfoUnlock> GetLineBetUnlocks()
            {
                // Unlock level is max(1, v / 500) in integer division: 1 through 500 give level 1,
                // 1000 gives 2, 2000 gives 4, 10000 gives 20, so a level-1 player has the nine
                // values at indexes 0 to 8.
                return new long[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 }
                    .Select(v => new MetaInfoUnlock((int)Math.Max(1, v / 500), v)).ToList();
            }
            public bool GetPromoGroupActive(string promoId, string promoGroup) { return false; }
        }

        /// <summary>Opens the game with the shipped definition changed by patch in its place.</summary>
        void OpenGame(Func<string, string> patch)
        {
            // The patch is a plain text replace, so a search string missing from the shipped JSON
            // leaves the definition unchanged, with no error.
            string definition = File.ReadAllText(Path.Combine(PlayerLoop.ResourcesPath, "Bundles", "definitions", "goldenlanterns.json"));
            // Added under the same resource path, without extension, that the shipped definition
            // is loaded from.
            PlayerLoop.AddResource("Bundles/definitions/goldenlanterns", new TextAsset(patch(definition)));
            OpenGame();
        }

        void OpenGame()
        {
            GE2GameManager.GetInstance().TransitionToGame(Game, null, new Level1Meta(), new GE2ReflectionHandler(), DownloadHandler.Instance);
            // The test fails here if the model never signals ready within 1200.
            Assert.True(PlayerLoop.RunUntil(() => modelReadyCount > 0, 1200), "MODEL_READY never came");
        }

        [Fact]
        public void Wager_StepsUpAndDown_WithinLevelAndValidWagers_BetMaxStopsAtLevelCap()
        {
            OpenGame();
            // Starts at -1 so a missing CHANGE_WAGER_COMPLETE can't pass for index 0.
            int lastComplete = -1;
            events.RegisterEvent(GameEvents.CoreEvents.CHANGE_WAGER_COMPLETE, d => lastComplete = (int)d);

            // A fresh data folder has no saved LastBet, so the game opens at index 0, a line bet
            // of 1.
            Assert.Equal(0, WagerController.GetWagerPerLineIndex());
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetIncrease);
            Assert.Equal(1, lastComplete);
            Assert.Equal(2, WagerController.GetCurrentWagerPerLine());
            // The new index, not the bet value, is saved as LastBet: index 1 holds 2.
            Assert.Equal(1, PlayerPrefs.GetInt("LastBet"));

            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetDecrease);
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetDecrease);
            // Two decreases from index 1 end at 0: the first reaches 0 and the second stays there.
            Assert.Equal(0, WagerController.GetWagerPerLineIndex());

            // Level 1 reaches 500 per line (index 8), not the 1000 that level 2 unlocks.
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetMax);
            Assert.Equal(500, WagerController.GetCurrentWagerPerLine());
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetIncrease);
            // An increase at the level cap leaves the index at 8.
            Assert.Equal(8, WagerController.GetWagerPerLineIndex());

            // A total wager (line bet x cost to play) selects its index for the next refresh.
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, 25 * 20);
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetRefresh);
            // The refresh applies the index the absolute wager selected.
            Assert.Equal(20, WagerController.GetCurrentWagerPerLine());
        }

        [Fact]
        public void Spin_WithSideWagerGame_StakesSideWagerPerLineBet()
        {
            // The same game defined with a side wager of 2 line bets.
            OpenGame(definition => definition.Replace("\"SideWager\": 0", "\"SideWager\": 2"));
            // Raises the line bet from 1 to 2.
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetIncrease);
            // Single fails unless the constructor's connect registered exactly one player.
            Player player = server.State.Players.Single();
            long xpBefore = player.Experience;

            bool done = false;
            // Both callbacks set done, so the wait ends on success or failure, and the asserts
            // below decide which it was.
            NetworkController.GetInstance().StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendSpinRequest", null, t => done = true, () => done = true));
            Assert.True(PlayerLoop.RunUntil(() => done, 1200));

            // 25 lines plus the side wager of 2 gives a cost to play of 27.
            Assert.Equal(27, WagerController.GetCostToPlay());
            // Experience grows by line bet times cost to play: 2 × 27 = 54, written as the 50 for
            // the lines plus the 4 for the side wager.
            Assert.Equal(25 * 2 + 2 * 2, player.Experience - xpBefore);
        }

        [Fact]
        public void Spin_Refused_CallsFailure_NoResult()
        {
            OpenGame();
            Player player = server.State.Players.Single();
            // 10 credits is below the 25 a spin costs at the opening line bet of 1 on 25 lines.
            player.Credits = 10;
            bool resultSeen = false, networkFailed = false, failed = false, succeeded = false;
            events.RegisterEvent(GameEvents.CoreEvents.SPIN_RESULT_RECEIVED, d => resultSeen = true);
            events.RegisterEvent(GameEvents.CoreEvents.NETWORK_REQUEST_FAILED, d => networkFailed = true);

            NetworkController.GetInstance().StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendSpinRequest", null, t => succeeded = true, () => failed = true));
            Assert.True(PlayerLoop.RunUntil(() => failed || succeeded, 1800));

            // A refused spin must reach both the failure callback and NETWORK_REQUEST_FAILED.
            Assert.True(failed && networkFailed);
            Assert.False(succeeded || resultSeen);
            Assert.True(NetworkController.GetInstance().lastEventDidFail);
            // The refused spin leaves the stored balance untouched.
            Assert.Equal(10, player.Credits);
        }

        [Fact]
        public void Spin_PlayedElsewhere_AfterASpin_CallsFailure_NotSuccessWithTheEarlierSpin()
        {
            OpenGame();
            GE2Transaction first = null;
            // A successful first spin, so a transaction already exists when the next request
            // fails.
            NetworkController.GetInstance().StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendSpinRequest", null, t => first = t, null));
            Assert.True(PlayerLoop.RunUntil(() => first != null, 1200));

            // Only the next request to this path gets the 409 with its session-elsewhere body.
            server.FailNext("games/goldenlanterns/spin", 409, new { Message = "Session acquired elsewhere", SessionAcquiredElsewhere = true });
            bool failed = false, succeeded = false;
            NetworkController.GetInstance().StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendSpinRequest", null, t => succeeded = true, () => failed = true));
            Assert.True(PlayerLoop.RunUntil(() => failed || succeeded, 1800));

            // The earlier successful transaction must not be handed to the second request's
            // success callback.
            Assert.True(failed);
            Assert.False(succeeded);
        }

        [Fact]
        public void SavedTriggerData_WithoutValue_KeepsEachReplysValue()
        {
            // The same game saving each spin answer's TotalPayout as LastPayout.
            OpenGame(definition => definition.Replace(
                "\"ModelStrategies\": [", "\"SavedTriggerData\": [\"LastPayout TotalPayout\"], \"ModelStrategies\": ["));
            // Collects each SPIN_RESULT_RECEIVED payload; the asserts read them as JObject.
            var results = new List<object>();
            events.RegisterEvent(GameEvents.CoreEvents.SPIN_RESULT_RECEIVED, d => results.Add(d));
            server.State.Random = new System.Random(2);   // a line win on each of the two spins

            foreach (bool raise in new[] { false, true })
            {
                if (raise) events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetMax);
                // Taken before the spin so the wait ends only on this spin's own result.
                int count = results.Count;
                // No callbacks are passed; the wait is on the result event instead.
                NetworkController.GetInstance().StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendSpinRequest"));
                Assert.True(PlayerLoop.RunUntil(() => results.Count > count, 1200));
                // LastPayout must equal this reply's TotalPayout, compared as text, not a value
                // kept from an earlier spin.
                Assert.Equal(((Newtonsoft.Json.Linq.JObject)results[count])["TotalPayout"].ToString(),
                    GE2GameManager.GetInstance().GameModel.writableModel.GetElement("LastPayout").ToString());
            }
            Assert.NotEqual(((Newtonsoft.Json.Linq.JObject)results[0])["TotalPayout"].ToString(), ((Newtonsoft.Json.Linq.JObject)results[1])["TotalPayout"].ToString());
        }

        [Fact]
        public void Trigger_WithAnyValue_FiresOnANumber()
        {
            // The same game with a trigger on any TotalPayout, which the spin answer sends as a number.
            OpenGame(definition => definition.Replace(
                "\"ModelStrategies\": [", "\"Triggers\": [\"Paid TotalPayout any\"], \"ModelStrategies\": ["));
            bool done = false;
            NetworkController.GetInstance().StartCoroutine(NetworkController.GetInstance().processRequest("SpinNetworkStrategy", "SendSpinRequest", null, t => done = true, () => done = true));
            Assert.True(PlayerLoop.RunUntil(() => done, 1200));

            // The "any" trigger is set by a numeric TotalPayout in the spin answer.
            Assert.True(GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered("Paid"));
        }

        [Fact]
        public void RunWithoutSequence_InAStageAnEarlierStageInherits_IsExpandedOnce()
        {
            // The same game with a free spins stage, listed before the base game, inheriting it; the base game's
            // Spin state runs another stage's Spin, so its run line is expanded when FreeSpins resolves it.
            OpenGame(definition => definition
                .Replace("\"Stages\": {", "\"Stages\": { \"Spinning\": { \"States\": { \"Spin\": { \"EnterSequence\": [\"wait Network Spin\"] } } },")
                .Replace("\"BaseGame\": {", "\"FreeSpins\": { \"InheritStages\": [\"BaseGame\"] }, \"BaseGame\": {")
                .Replace("\"wait Network Spin\",", "\"run Spinning\","));

            Assert.True(PlayerLoop.RunUntil(() => GE2GameManager.GetInstance().GameModel.isInitilized, 600), "the game's model never finished loading");
            // The run line gains the suffix " 1" only once, and Spinning's Spin sequence follows
            // it, although FreeSpins inherits BaseGame and resolves it again.
            Assert.Equal(new[] { "run Spinning 1", "wait Network Spin", "wait MainView TriggerInformOfBalancesEvent", "wait WinCelebration Play", "call Base SendStateTransition SpinComplete" },
                GE2GameManager.GetInstance().GameModel.GameConfiguration.Stages["BaseGame"].States["Spin"].EnterSequence);
        }

        [Fact]
        public void RunWithSequence_IntoAStageWithoutExternalSequences_UsesItsStatesSequence()
        {
            // The same game whose Spin state runs the Spin sequence of a stage that has states only.
            OpenGame(definition => definition
                .Replace("\"Stages\": {", "\"Stages\": { \"Spinning\": { \"States\": { \"Spin\": { \"EnterSequence\": [\"wait Network Spin\"] } } },")
                .Replace("\"wait Network Spin\",", "\"run Spinning Spin\","));

            Assert.True(PlayerLoop.RunUntil(() => GE2GameManager.GetInstance().GameModel.isInitilized, 600), "the game's model never finished loading");
            // Only the first three entries are compared: the expanded run line and the Spinning
            // stage's sequence in its place.
            Assert.Equal(new[] { "run Spinning Spin 1", "wait Network Spin", "wait MainView TriggerInformOfBalancesEvent" },
                GE2GameManager.GetInstance().GameModel.GameConfiguration.Stages["BaseGame"].States["Spin"].EnterSequence.Take(3));
        }

        [Fact]
        public void ExternalConfiguration_AppendsModels_RootStageWinsOverExternal()
        {
            // A root definition naming "Ext" as external configuration, with one model strategy
            // and a stage A that inherits nothing.
            PlayerLoop.AddResource("Bundles/definitions/root", new TextAsset(
                "{\"GameData\":{\"EndpointKey\":\"" + Game + "\"},\"ExternalConfiguration\":[\"Ext\"],"
                + "\"Models\":{\"ModelStrategies\":[\"SpinModelStrategy\"]},\"Stages\":{\"A\":{\"Strategies\":{}}}}"));
            // The external definition adds a second model strategy, its own A that inherits B, and
            // a stage B.
            PlayerLoop.AddResource("Bundles/definitions/ext", new TextAsset(
                "{\"Models\":{\"ModelStrategies\":[\"SpinMetaDataModelStrategy\"]},"
                + "\"Stages\":{\"A\":{\"InheritStages\":[\"B\"]},\"B\":{\"Strategies\":{}}}}"));
            OpenGame();
            GameConfiguration loaded = null;
            GE2ConfigManager.GetInstance().LoadConfigJSON("Root", c => loaded = c);
            Assert.True(PlayerLoop.RunUntil(() => loaded != null, 600));

            // Model strategies are appended, the root's first.
            Assert.Equal(new[] { "SpinModelStrategy", "SpinMetaDataModelStrategy" }, loaded.Models.ModelStrategies);
            // The root's A replaces the external A whole, so its InheritStages stays null.
            Assert.Null(loaded.Stages["A"].InheritStages);
            // A stage found only in the external definition is still added.
            Assert.True(loaded.HasStage("B"));
        }

        // Wager changes by an absolute value (WagerController)

        [Fact]
        public void Wager_AbsoluteTotalWager_SelectsItsIndexAtOnce_CompleteReportsIt()
        {
            OpenGame();
            int lastComplete = -1;
            // Records the index each CHANGE_WAGER_COMPLETE reports; -1 means none came.
            events.RegisterEvent(GameEvents.CoreEvents.CHANGE_WAGER_COMPLETE, d => lastComplete = (int)d);

            // 20 per line on the game's 25 lines is index 4 of the unlock list.
            events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, 25 * 20);
            // The absolute wager takes effect at once, with no refresh event, unlike the stepped
            // changes.
            Assert.Equal(4, lastComplete);
            Assert.Equal(20, WagerController.GetCurrentWagerPerLine());
        }
    }
}
