using DorveRo.Tests.SlotJobs;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class AdventureJobTests : System.IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void The_start_opens_the_servers_quest_and_spins_complete_its_first_node()
        {
            AdventureQuestController adventure = SlotsMetaControllers.GetInstance().AdventureController;
            Assert.True(adventure.HasInitialized);
            AdventureQuest quest = adventure.CurrentAdventure;
            Assert.Equal("StandInAdventure", quest.AdventureId);
            Assert.Equal("stage0-node0", quest.AdventureProgress.CurrentNodeProgress.NodeId);
            Assert.Equal(1, adventure.CurrentMinimumBet);

            // The first node wants 10 spins; each answer's Common.AdventureCommon, handed on by the game's spin
            // controller, moves it (a game whose spins trigger no free spins).
            SlotGame game = new SlotGame(lobby, "FlyingFortune", typeof(FlyingFortuneSlotsSubView), 30, 15);
            for (int spin = 1; spin <= 10; spin++)
            {
                game.View.mostRecentResult = null;
                game.SpinController.SpinButtonPressed();
                Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != null && game.SpinController.IsReadyToSpin()), "spin " + spin);
                if (spin < 10)
                {
                    Assert.Equal(spin, quest.NodeProgress.GoalAccrued);
                    Assert.False(quest.CreditsToCollect.HasValue);
                }
            }

            // Completed: the node's credits wait to be collected and the next node is current.
            Assert.Equal(5000, quest.CreditsToCollect);
            Assert.Equal(1, quest.AdventureProgress.CurrentNodeIndex);
            Assert.Equal("stage0-node1", quest.AdventureProgress.CurrentNodeProgress.NodeId);
            Assert.Equal(5000, quest.ConsumeStagedCredits());
            Assert.False(quest.CreditsToCollect.HasValue);
        }
    }
}
