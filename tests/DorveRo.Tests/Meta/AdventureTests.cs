/*
 * Drives AdventureQuestController directly, with no server: each test builds a start state with
 * AdventureStartupDTO and then feeds it spin answers as JSON. The constructor gives every test a
 * fresh PlayerLoop, its own temporary persistent data folder, the Managers object with
 * SlotsConfigManager and a CachedDataManager with no controllers. Stage builds a stage at a chosen
 * node, and FromSpin parses JSON through the Common model, the way a spin's answer carries it. The
 * first test follows node progress, staged credits and completion; the second checks the bet
 * against a node's minimum wager.
 */
using System;
using System.IO;
using DorveRo.Network.Models;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Meta
{
    /// <summary>Adventure quests: node progress and collection from the spin's Common.AdventureCommon.</summary>
    public class AdventureTests
    {
        public AdventureTests()
        {
            PlayerLoop.Reset();
            // A new Guid for each test keeps each test's saved files apart.
            PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorvero-meta-adventure-" + Guid.NewGuid().ToString("N"));
            new GameObject("Managers").AddComponent<SlotsConfigManager>();   // as the scene holds it
            CachedDataManager.Instance.Init(new ICachedDataController[0], () => { });   // no game open
        }

        /// <summary>
        /// Stage 0 of 2, three nodes, a Spins goal of 100 starting at 0; only the node index, id
        /// and minimum wager vary.
        /// </summary>
        private static AdventureStageStateDTO Stage(int nodeIndex, string nodeId, int minimumWager)
        {
            return new AdventureStageStateDTO
            {
                CurrentStageIndex = 0, StageCount = 2, CurrentNodeIndex = nodeIndex, StageNodeCount = 3,
                CurrentNodeState = new AdventureNodeStateDTO
                {
                    Id = nodeId, GoalType = "Spins", MinimumPaylineWager = minimumWager,
                    NodeProgress = new AdventureNodeProgressDTO { GoalAccrued = 0, GoalTarget = 100 },
                },
            };
        }

        private static AdventureCommonDTO FromSpin(string adventureCommonJson)
        {
            // Wrapping the fragment as {"AdventureCommon": ...} lets it deserialise into Common
            // and come back as that object's AdventureCommon.
            return JsonConvert.DeserializeObject<Common>("{\"AdventureCommon\":" + adventureCommonJson + "}").AdventureCommon;
        }

        [Fact]
        public void Spins_advance_the_node_and_a_completed_node_stages_its_credits()
        {
            var controller = new AdventureQuestController();
            controller.StartAdventureTime(new AdventureStartupDTO
            {
                PossibleAdventureState = new AdventureStateDTO { Id = "Quest1", EndDateTime = DateTime.UtcNow.AddDays(3), PossibleStageState = Stage(0, "n1", 500) },
            });
            AdventureQuest quest = controller.CurrentAdventure;

            // A progress of 40 of 100 updates only the accrued count; the node's id and minimum
            // wager still come from the start state, and no credits are staged.
            controller.UpdateAdventure(FromSpin("{\"PossibleNodeProgress\":{\"Complete\":false,\"GoalAccrued\":40,\"GoalTarget\":100}}"));
            Assert.Equal(40, quest.NodeProgress.GoalAccrued);
            Assert.Equal("n1", quest.NodeProgress.NodeId);
            Assert.Equal(500, quest.NodeProgress.MinimumWager);
            Assert.False(quest.CreditsToCollect.HasValue);

            // The node completes: its credits wait to be collected and the next node becomes current.
            var next = new AdventureStateDTO { Id = "Quest1", PossibleStageState = Stage(1, "n2", 1000) };
            // A completion with PossibleCollect stages 2500 credits and replaces the stage with
            // NewState, whose node index 1 holds n2 at a minimum of 1000.
            controller.UpdateAdventure(FromSpin("{\"PossibleNodeProgress\":{\"Complete\":true,\"GoalAccrued\":100,\"GoalTarget\":100},"
                + "\"PossibleCollect\":{\"CreditsCollected\":2500,\"NewState\":" + JsonConvert.SerializeObject(next) + "}}"));
            Assert.Equal(2500, quest.CreditsToCollect);
            Assert.Equal(1, quest.AdventureProgress.CurrentNodeIndex);
            Assert.Equal("n2", quest.AdventureProgress.CurrentNodeProgress.NodeId);
            Assert.Equal(1000, quest.AdventureProgress.CurrentNodeProgress.MinimumWager);
            // ConsumeStagedCredits hands back the 2500 and clears them, so CreditsToCollect is
            // empty again.
            Assert.Equal(2500, quest.ConsumeStagedCredits());
            Assert.False(quest.CreditsToCollect.HasValue);
            Assert.False(quest.IsComplete);

            // A collect with AdventureComplete and no NewState marks the quest complete and stages
            // its 10000.
            controller.UpdateAdventure(FromSpin("{\"PossibleCollect\":{\"CreditsCollected\":10000,\"AdventureComplete\":true}}"));
            Assert.True(quest.IsComplete);
            Assert.Equal(10000, quest.CreditsToCollect);
        }
        [Fact]
        public void The_bet_counts_for_the_node_only_from_its_minimum_wager()
        {
            // A classic game is open: line bets 100 and 200, 20 paylines and the side wager of 1.
            CachedDataManager.Instance.Init(new ICachedDataController[] { new GameListController(DorveRo.Ads.Singleton<DownloadHandler, DownloadHandler>.Instance) }, () => { });
            // The unlockables give two line bets, 100 and 200, both open at level 1.
            GameManager.GetInstance().GameID = "RioDreams";
            GameManager.GetInstance().SetUnlockables(JsonConvert.DeserializeObject<DorveRo.Network.Models.Unlockables>(
                "{\"Autospins\":{\"LevelsUnlocked\":[1],\"Values\":[10]},\"LineBets\":{\"LevelsUnlocked\":[1,1],\"Values\":[100,200]}}"));
            var viewport = new GameObject("Viewport");   // as the scene holds it
            new GameObject("Views").transform.parent = viewport.transform;
            DorveRo.Host.Prefabs.Prefab.RegisterAll();   // the build's prefabs (its view controller)
            SlotsMetaControllers meta = SlotsMetaControllers.GetInstance();
            meta.SetupGameSpecificControllers();
            AdventureQuestController controller = meta.AdventureController;
            controller.StartAdventureTime(new AdventureStartupDTO
            {
                PossibleAdventureState = new AdventureStateDTO { Id = "Quest1", EndDateTime = DateTime.UtcNow.AddDays(3), PossibleStageState = Stage(0, "n1", 2100) },
            });
            controller.NumberOfPayLines = 20;
            // The LastBet pref picks the line bet by index: 0 gives 100 here, and 1 gives 200
            // further down.
            PlayerPrefs.SetInt("LastBet", 0);

            // 2100 is 21 times the line bet of 100 and equals the node's minimum; a bet equal to
            // the minimum counts as viable.
            Assert.Equal(2100, controller.CurrentBet);
            Assert.True(controller.IsInViableBet);

            var next = new AdventureStateDTO { Id = "Quest1", PossibleStageState = Stage(1, "n2", 2101) };
            controller.UpdateAdventure(FromSpin("{\"PossibleCollect\":{\"CreditsCollected\":2500,\"NewState\":" + JsonConvert.SerializeObject(next) + "}}"));
            // The next node wants 2101, one more than the bet, so the same bet no longer counts.
            Assert.False(controller.IsInViableBet);

            PlayerPrefs.SetInt("LastBet", 1);
            // The line bet of 200 gives 4200, 21 times 200, which is above 2101.
            Assert.Equal(4200, controller.CurrentBet);
            Assert.True(controller.IsInViableBet);
        }
    }
}
