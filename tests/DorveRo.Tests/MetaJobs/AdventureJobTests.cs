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

        internal static string Text(Component within, string name)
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

            // The first node wants 10 spins; the accumulator's press shows how far it has come, and so does its node's.
            for (int spin = 1; spin <= 9; spin++)
            {
                game.Spin();
                Assert.True(lobby.RunUntil(() => !game.SpinEnded), "spin " + spin + " did not start");
                Assert.True(lobby.RunUntil(() => game.SpinEnded), "spin " + spin + " did not end");
            }
            Home.Press(accumulator.GetComponent<BaseButton>());
            AdventureQuestProgressDialog progress = ProgressDialog();
            Assert.Equal("STAGE 1 OF 3", Text(progress, "NP-stageDescription"));
            Assert.Equal("SPIN 10 TIMES BETTING 1+", Text(progress.CharacterRoundel.transform, "dialogText"));
            Assert.Equal("90%", Text(progress, "AmountText"));
            Home.Press(Node(progress, 0, 0).GetComponent<BaseButton>());
            Assert.Equal("10% Remaining", Text(Node(progress, 0, 0), "dialogText"));
            Close(progress);

            // The tenth completes the node: the dialog opens by itself, plays the node's award and moves on to the next.
            game.Spin();
            AdventureQuestProgressDialog completed = ProgressDialog();
            Assert.Equal(5000, quest.CreditsToCollect);
            Assert.True(Node(completed, 0, 0).GetCurrentAnimatorStateInfo(0).IsName("Complete"));
            Assert.True(Node(completed, 0, 1).GetCurrentAnimatorStateInfo(0).IsName("Active"));
            Assert.Equal("GET 3 WINS BETTING 1+", Text(completed.CharacterRoundel.transform, "dialogText"));
            Assert.Equal("0%", Text(completed, "AmountText"));

            // Its close collects the node's credits.
            Close(completed);
            Assert.False(quest.CreditsToCollect.HasValue);
        }

        /// <summary>
        /// FlyingFortune opened by a returning player whom one spin takes through the last node of the stage (the
        /// server holds him there, and his start reads it), the bingo help that his first game shows closed.
        /// </summary>
        SlotGame OneSpinBeforeTheEndOfStage(int stage)
        {
            GameServer.Player player = lobby.Player;
            player.AdventureStage = stage;
            player.AdventureNode = 2;
            player.AdventureAccrued = 9 + 5 * stage;
            lobby.Restart();
            return BingoJobTests.Open(lobby, "FlyingFortune");
        }

        internal static Animator Node(AdventureQuestProgressDialog dialog, int stage, int node)
        {
            return dialog.transform.Find("Body/Cards/anchor/ui/Stage_" + stage + "/Nodes/Node_" + node).GetComponent<Animator>();
        }

        [Fact]
        public void A_stage_completed_moves_the_dialog_on_to_the_next_stage()
        {
            SlotGame game = OneSpinBeforeTheEndOfStage(0);
            AdventureQuest quest = SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure;
            Assert.True(quest.HasSeenIntroDialog);
            game.Spin();
            AdventureQuestProgressDialog dialog = ProgressDialog();
            Assert.Equal(15000, quest.CreditsToCollect);
            Assert.Equal("STAGE 2 OF 3", Text(dialog, "NP-stageDescription"));
            Assert.True(Node(dialog, 0, 2).GetCurrentAnimatorStateInfo(0).IsName("Complete"));
            Assert.True(Node(dialog, 1, 0).GetCurrentAnimatorStateInfo(0).IsName("Active"));
            Close(dialog);
            Assert.False(quest.CreditsToCollect.HasValue);
        }

        [Fact]
        public void The_last_stage_completed_completes_the_adventure()
        {
            SlotGame game = OneSpinBeforeTheEndOfStage(2);
            AdventureQuest quest = SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure;
            game.Spin();
            AdventureQuestProgressDialog dialog = ProgressDialog();
            Assert.True(quest.IsComplete);
            Assert.Equal(45000, quest.CreditsToCollect);
            Assert.Equal("ADVENTURE COMPLETE", Text(dialog.CharacterRoundel.transform, "dialogText"));
            Assert.NotNull(dialog.transform.Find("Body/Cards/anchor/ui/Stage_2/Completion_Container"));
            Close(dialog);
            Assert.False(quest.CreditsToCollect.HasValue);
        }
    }

    /// <summary>
    /// The program's adventure (its quest bundle's three stages, each of the three nodes of its node path) played against the
    /// stand-in's quest of the same shape, whose targets are made short: 3 spins, 3 wins, 3 spins a stage.
    /// </summary>
    public class AdventurePlayJobTests : System.IDisposable
    {
        readonly Game lobby = new Game(before: server => server.State.AdventureGoals = new[] { new long[] { 3, 3, 3 }, new long[] { 3, 3, 3 }, new long[] { 3, 3, 3 } });

        public void Dispose()
        {
            lobby.Dispose();
        }

        /// <summary>The game's spin-complete events (a spin's showing, its win's too, at its end) since the spin button's last press.</summary>
        int shownSincePress = 1;

        /// <summary>
        /// The spin button pressed as soon as it takes a press after the last spin was shown to its end, until a node's
        /// completion opens the progress dialog and its sequence gives back the close button; the spin that completes a
        /// node is followed at once by one more (a quick finger's, while its win is still shown, which then never ends its
        /// showing), which the server counts for the next node before the dialog opens.
        /// </summary>
        AdventureQuestProgressDialog SpinToTheProgressDialog(SlotGame game, AdventureQuest quest)
        {
            AdventureQuestProgressDialog dialog = null;
            bool hurried = false;
            for (int spin = 0; dialog == null; spin++)
            {
                Assert.True(spin < 60, "no node was completed");
                Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as AdventureQuestProgressDialog) != null
                    ? dialog.closeButton.activeInHierarchy && dialog.closeButton.GetComponent<BaseButton>().IsAcceptingInput
                    : DialogManager.GetInstance().activeDialog == null && game.SpinEnded && game.View.spinButton.IsAcceptingInput
                        && (shownSincePress > 0 || quest.CreditsToCollect.HasValue && !hurried)), "the game took no spin and showed no dialog");
                if (dialog == null)
                {
                    hurried = quest.CreditsToCollect.HasValue;
                    shownSincePress = 0;
                    game.Spin();
                    Assert.True(lobby.RunUntil(() => !game.SpinEnded), "the spin did not start");
                }
            }
            return dialog;
        }

        [Fact]
        public void Spins_complete_every_node_and_stage_to_the_adventures_end_each_award_collected_onto_the_top_bar()
        {
            AdventureQuest quest = SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure;
            SlotGame game = SlotGame.Open(lobby, "FlyingFortune");
            SlotsEventManager.SpinComplete += freeSpin => shownSincePress++;
            for (int stage = 0; stage < 3; stage++)
            {
                for (int node = 0; node < 3; node++)
                {
                    // The dialog plays the node just finished and moves on to the next node, the next stage's first or the end.
                    AdventureQuestProgressDialog dialog = SpinToTheProgressDialog(game, quest);
                    Assert.Equal(5000L * (stage + 1) * (node + 1), quest.CreditsToCollect);
                    Assert.True(AdventureJobTests.Node(dialog, stage, node).GetCurrentAnimatorStateInfo(0).IsName("Complete"));
                    if (stage == 2 && node == 2)
                    {
                        Assert.True(quest.IsComplete);
                        Assert.Equal("ADVENTURE COMPLETE", AdventureJobTests.Text(dialog.CharacterRoundel.transform, "dialogText"));
                        Assert.NotNull(dialog.transform.Find("Body/Cards/anchor/ui/Stage_2/Completion_Container"));
                    }
                    else
                    {
                        Assert.True(AdventureJobTests.Node(dialog, node < 2 ? stage : stage + 1, node < 2 ? node + 1 : 0).GetCurrentAnimatorStateInfo(0).IsName("Active"));
                        Assert.Equal("STAGE " + (node < 2 ? stage + 1 : stage + 2) + " OF 3", AdventureJobTests.Text(dialog, "NP-stageDescription"));
                    }

                    // Its close collects the award: the chips fly to the top bar's meter, which shows the server's chips.
                    Home.Press(dialog.closeButton.GetComponent<BaseButton>());
                    Assert.True(lobby.RunUntil(() => dialog == null && !quest.CreditsToCollect.HasValue), "the progress dialog did not close");
                    Assert.True(lobby.RunUntil(() => game.SpinEnded && ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits), "the award was not paid in");
                }
            }
            Assert.True(lobby.Player.AdventureComplete);
        }
    }
}
