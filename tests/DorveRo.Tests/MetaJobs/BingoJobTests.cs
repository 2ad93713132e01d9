using System.Collections.Generic;
using System.Linq;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    /// <summary>Bingo in a game opened from the lobby, played through its accumulator and its progress dialog's buttons.</summary>
    public class BingoJobTests : System.IDisposable
    {
        readonly Game game = new Game();

        public void Dispose()
        {
            game.Dispose();
        }

        static BingoController Bingo
        {
            get { return SlotsMetaControllers.GetInstance().BingoCtrl; }
        }

        static BingoProgressDialog Dialog
        {
            get { return DialogManager.GetInstance().activeDialog as BingoProgressDialog; }
        }

        /// <summary>
        /// FlyingFortune (whose spins trigger no free spins) opened from the lobby; a new player's first bingo game
        /// opens the bingo help over the progress dialog, which its close buttons close.
        /// </summary>
        SlotGame Open()
        {
            return Open(game, "FlyingFortune");
        }

        internal static SlotGame Open(Game game, string gameId)
        {
            // A player who has seen the adventure's introduction: shown over the bingo help, its close would close all.
            SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure.SetSeenIntro(true);
            SlotGame slots = SlotGame.Open(game, gameId, typeof(BingoProgressDialog));
            BingoProgressDialog dialog = null;
            // Shown (all its pages out) once it has animated in.
            Assert.True(game.RunUntil(() => (dialog = Dialog) != null && dialog.HelpDialog != null && dialog.HelpDialog.gameObject.activeInHierarchy
                && dialog.HelpDialog.cards.All(page => page.activeSelf)), "no bingo help");
            Assert.Equal("Get " + Bingo.Config.BallsToCollectBeforePlaying + " Bingo \nBalls to play!", dialog.HelpDialog.DynamicPlacementText.text);
            Home.Press(dialog.HelpCloseButton);
            Assert.True(game.RunUntil(() => !dialog.HelpDialog.gameObject.activeSelf && dialog.closeButton.activeInHierarchy), "the help did not close");
            Home.Press(dialog.closeButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => dialog == null && Time.timeScale > 0), "the progress dialog did not close");
            return slots;
        }

        /// <summary>Five spins through the spin button, each dropping a ball into the accumulator.</summary>
        void SpinFiveBalls(SlotGame slots)
        {
            for (int spin = 1; spin <= 5; spin++)
            {
                ISpinResult before = slots.View.mostRecentResult;
                slots.Spin();
                Assert.True(game.RunUntil(() => slots.View.mostRecentResult != before && slots.SpinEnded
                    && Bingo.Accumulator.descriptionText.text == spin + "/5 Bingo Balls"), "spin " + spin);
                Assert.Equal(spin, Bingo.Hopper.GetHopperCount());
            }
        }

        /// <summary>The accumulator's press opens the progress dialog.</summary>
        BingoProgressDialog ShowProgress()
        {
            Home.Press(Bingo.Accumulator.GetComponent<ScalingButton>());
            BingoProgressDialog dialog = null;
            Assert.True(game.RunUntil(() => (dialog = Dialog) != null && dialog.HopperView.PlayButton.IsAcceptingInput), "no progress dialog");
            return dialog;
        }

        /// <summary>The progress dialog shows the hopper's balls; its play button plays them.</summary>
        BingoProgressDialog Play()
        {
            BingoProgressDialog dialog = ShowProgress();
            Assert.Equal(5, dialog.HopperView.BallSpots.Count(ball => ball.gameObject.activeSelf));
            Assert.Equal("PLAY", dialog.HopperView.PlayButtonText.text);
            Home.Press(dialog.HopperView.PlayButton);
            return dialog;
        }

        [Fact]
        public void The_hopper_fills_from_spins_and_play_then_collect_in_the_progress_dialog_pays_the_bingo_and_deals_a_new_card()
        {
            GameServer.Player player = game.Player;
            List<int> column = player.BingoCard.Take(5).ToList();
            // The server's draws steered to the card's first column (every other number counted as drawn).
            player.BingoCollected.AddRange(Enumerable.Range(1, 75).Except(column));
            SlotGame slots = Open();
            SpinFiveBalls(slots);
            player.BingoCollected.Clear();

            BingoCardProgress card = Bingo.Progress;
            long premium = player.Premium;
            BingoProgressDialog dialog = Play();
            Assert.True(game.RunUntil(() => dialog.CollectButton.gameObject.activeInHierarchy && dialog.CollectButton.IsAcceptingInput), "no bingo");
            Assert.All(Enumerable.Range(0, 5), row => Assert.NotNull(dialog.BingoCard.SpaceLayout[row].DaubEffect));
            Assert.Equal(premium, player.Premium);

            Home.Press(dialog.CollectButton);
            Assert.True(game.RunUntil(() => dialog.closeButton.activeInHierarchy), "the board was not dealt again");
            Assert.Equal(premium + 25, player.Premium);
            Assert.Equal(player.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.NotSame(card, Bingo.Progress);
            Assert.Equal(player.BingoCard[0].ToString(), dialog.BingoCard.NumberLayout[0].text);
            Assert.Equal(0, Bingo.Hopper.GetHopperCount());
            Assert.Equal("NEED\n5", dialog.HopperView.PlayButtonText.text);
        }

        /// <summary>
        /// In DragonPhoenix (whose reels show the ball on a spin's own rows), the accumulator counts each ball; the
        /// card, reopened after a play, shows that play's daubs where they were.
        /// </summary>
        [Fact]
        public void Play_with_too_few_balls_asks_for_more_and_a_losing_play_keeps_the_card_with_its_daubs_and_pays_nothing()
        {
            GameServer.Player player = game.Player;
            SlotGame slots = Open(game, "DragonPhoenix");
            long premium = player.Premium;

            // Play before the draw threshold: the dialog asks for more balls.
            BingoProgressDialog dialog = ShowProgress();
            Home.Press(dialog.HopperView.PlayButton);
            Assert.True(game.RunUntil(() => dialog.GetMoreBallsDialog.activeSelf), "no prompt");
            Assert.Equal(" You need 5 more        to play!", dialog.GetMoreBallsText.text);
            Home.Press(dialog.closeButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => dialog == null && Time.timeScale > 0), "the progress dialog did not close");

            // Five balls, two on the card on no line (column 0 row 1, column 3 row 0; the card's numbers go by column)
            // and three off it (the server's draws steered to them): the play daubs those two.
            int[] daubed = { 1, 15 };
            List<int> drawn = daubed.Select(i => player.BingoCard[i]).Concat(Enumerable.Range(1, 75).Except(player.BingoCard).Take(3)).ToList();
            player.BingoCollected.AddRange(Enumerable.Range(1, 75).Except(drawn));
            SpinFiveBalls(slots);
            player.BingoCollected.Clear();
            BingoCardProgress card = Bingo.Progress;
            dialog = Play();
            Assert.True(game.RunUntil(() => Bingo.Hopper.GetHopperCount() == 0 && dialog.closeButton.activeInHierarchy), "the play did not end");
            Assert.False(dialog.CollectButton.gameObject.activeInHierarchy);
            Assert.Equal(daubed, Enumerable.Range(0, 25).Where(i => dialog.BingoCard.SpaceLayout[i].DaubEffect != null));
            Assert.Same(card, Bingo.Progress);
            Assert.Equal(premium, player.Premium);
            Assert.Equal(premium, PlayerProgressManager.GetInstance().tokenBalance);

            // Closed and reopened through the accumulator: the card shows the daubs in place (with the free centre).
            Home.Press(dialog.closeButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => dialog == null && Time.timeScale > 0), "the progress dialog did not close");
            dialog = ShowProgress();
            Assert.Equal(new[] { 1, 12, 15 }, Enumerable.Range(0, 25).Where(i => dialog.BingoCard.SpaceLayout[i].DaubTile != null));
        }
    }
}
