using System.Linq;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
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

        /// <summary>The adventure's progress dialog, once open and its buttons are back (its sequence played).</summary>
        AdventureQuestProgressDialog ProgressDialog()
        {
            AdventureQuestProgressDialog dialog = null;
            Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as AdventureQuestProgressDialog) != null
                && dialog.closeButton.activeInHierarchy && dialog.closeButton.GetComponent<BaseButton>().IsAcceptingInput), "the progress dialog did not open");
            return dialog;
        }

        static string Text(Component within, string name)
        {
            return within.GetComponentsInChildren<tk2dTextMesh>(true).First(t => t.name == name).text;
        }

        void Close(AdventureQuestProgressDialog dialog)
        {
            Home.Press(dialog.closeButton.GetComponent<BaseButton>());
            Assert.True(lobby.RunUntil(() => dialog == null && DialogManager.GetInstance().activeDialog == null), "the progress dialog did not close");
        }

        [Fact]
        public void A_game_shows_the_servers_quest_and_spins_complete_and_collect_its_first_node()
        {
            AdventureQuest quest = SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure;
            Assert.Equal("StandInAdventure", quest.AdventureId);
            Assert.False(quest.HasSeenIntroDialog);

            // A new player's first game shows the quest's introduction; the game's side bar holds its accumulator.
            SlotGame game = SlotGame.Open(lobby, "FlyingFortune", typeof(AdventureQuestProgressDialog));
            AdventureQuestProgressDialog intro = ProgressDialog();
            Assert.Equal("STAGE 1 OF 3", Text(intro, "NP-stageDescription"));
            Assert.Equal("0%", Text(intro, "AmountText"));
            Assert.Equal("SPIN 10 TIMES BETTING 1+", Text(intro.CharacterRoundel.transform, "dialogText"));
            Assert.True(quest.HasSeenIntroDialog);
            Close(intro);
            AdventureQuestAccumulator accumulator = game.View.GetComponentsInChildren<AdventureQuestAccumulator>(true).Single();
            Assert.Equal("AdventureAccumulator", accumulator.name);
            Assert.NotNull(accumulator.GetComponent<MetaHUDItem>());

            // The first node wants 10 spins; the accumulator's press shows how far it has come.
            for (int spin = 1; spin <= 9; spin++)
            {
                game.Spin();
                Assert.True(lobby.RunUntil(() => !game.SpinEnded), "spin " + spin + " did not start");
                Assert.True(lobby.RunUntil(() => game.SpinEnded), "spin " + spin + " did not end");
            }
            Home.Press(accumulator.GetComponent<BaseButton>());
            AdventureQuestProgressDialog progress = ProgressDialog();
            Assert.Equal("90%", Text(progress, "AmountText"));
            Close(progress);

            // The tenth completes the node: the dialog opens by itself, plays the node's award and moves on to the next.
            game.Spin();
            AdventureQuestProgressDialog completed = ProgressDialog();
            Assert.Equal(5000, quest.CreditsToCollect);
            Transform nodes = completed.transform.Find("Body/Cards/anchor/ui/Stage_0/Nodes");
            Assert.True(nodes.Find("Node_0").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Complete"));
            Assert.True(nodes.Find("Node_1").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Active"));
            Assert.Equal("GET 3 WINS BETTING 1+", Text(completed.CharacterRoundel.transform, "dialogText"));
            Assert.Equal("0%", Text(completed, "AmountText"));

            // Its close collects the node's credits (a claim on the chip meter).
            Close(completed);
            Assert.False(quest.CreditsToCollect.HasValue);
        }
    }
}
