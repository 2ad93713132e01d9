/*
 * Checks the bingo parts against one fixed card. BingoCardProgress marks balls and finds lines,
 * and BingoBallHopper holds drawn balls until the configured count. BingoController plays the
 * hopper onto the card and grows the prize from qualified bets. Through BingoFakeServer it also
 * resets to a fresh card when the card is played. The constructor gives every test a fresh
 * PlayerLoop and its own temporary data folder. NewController wires a controller's config,
 * progress and hopper. Card positions are given as column, then row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Meta
{
    /// <summary>Bingo: the card, ball marking, line detection, the hopper, play, prize and collect.</summary>
    public class BingoTests
    {
        // Column-major: B 1..5, I 16..20, N 31..35 (33 is the free centre), G 46..50, O 61..65.
        private static readonly List<int> Card = new List<int>
        {
            1, 2, 3, 4, 5,  16, 17, 18, 19, 20,  31, 32, 33, 34, 35,  46, 47, 48, 49, 50,  61, 62, 63, 64, 65,
        };

        public BingoTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorvero-meta-bingo-" + Guid.NewGuid().ToString("N"));
        }

        private static BingoController NewController(int ballsToPlay)
        {
            // The controller is a component, so it needs a GameObject; ballsToPlay sets how many
            // balls the hopper must hold before play.
            var controller = new GameObject("BingoController").AddComponent<BingoController>();
            controller.Config = ScriptableObject.CreateInstance<BingoConfig>();
            controller.Config.BallsToCollectBeforePlaying = ballsToPlay;
            controller.Progress = new BingoCardProgress(new BingoCard(Card));
            controller.Hopper = new BingoBallHopper(controller);
            return controller;
        }

        [Fact]
        public void Balls_mark_their_cell_and_complete_lines_are_found()
        {
            var progress = new BingoCardProgress(new BingoCard(Card));

            // A ball that is not on the card marks nothing.
            Assert.True(progress.MarkBallOnCard(6).IsInvalidSpace());
            Assert.Equal(0, progress.CheckForBingos());

            // 47 is the G column, second row: column 3, row 1.
            BingoBoardPosition pos = progress.MarkBallOnCard(47);
            Assert.Equal(3, pos.Column);
            Assert.Equal(1, pos.Row);
            Assert.True(progress.IsBingoSpotMarked(3, 1));
            // The unmarked (1, 3) shows that the arguments go column first, then row.
            Assert.False(progress.IsBingoSpotMarked(1, 3));

            // Four balls of the top row leave one cell wanted, which anticipation names.
            foreach (int ball in new[] { 1, 16, 31, 46 })
                progress.MarkBallOnCard(ball);
            Assert.Equal(0, progress.CheckForBingos());
            BingoBoardPosition wanted = Assert.Single(progress.GetBingoAnticipationSpots());
            Assert.Equal(4, wanted.Column);
            Assert.Equal(0, wanted.Row);

            progress.MarkBallOnCard(61);
            // 61 finishes row 0: one bingo, whose positions all lie in row 0.
            Assert.Equal(1, progress.CheckForBingos());
            List<BingoBoardPosition> row = Assert.Single(progress.GetBingos());
            Assert.All(row, p => Assert.Equal(0, p.Row));

            // The free centre counts: four balls finish the diagonal through it.
            foreach (int ball in new[] { 17, 49, 65 })
                progress.MarkBallOnCard(ball);
            Assert.Equal(2, progress.CheckForBingos());
            // IsSpecialSpace picks out the free centre on the line where row equals column.
            Assert.Contains(progress.GetBingos(), line => line.Any(p => p.IsSpecialSpace()) && line.All(p => p.Row == p.Column));
        }

        [Fact]
        public void The_hopper_releases_at_the_threshold_and_play_daubs_every_ball()
        {
            BingoController controller = NewController(3);
            controller.Hopper.AddBall(1);
            controller.Hopper.AddBall(16);

            // Two balls against a threshold of 3: no release, GetNextXBalls gives null rather than
            // a short list, and one more drop is needed.
            Assert.False(controller.Hopper.CanReleaseHopper());
            Assert.Null(controller.Hopper.GetNextXBalls(2));
            Assert.Equal(1, controller.Hopper.GetNumberOfBallDropsNeededToPlay());

            controller.Hopper.AddBall(31);
            Assert.True(controller.Hopper.CanReleaseHopper());

            BingoCardProgress before;
            // PlayBingo returns the hopper's balls in the order they were added, and gives out the
            // card's progress as it was before they were daubed.
            List<int> played = controller.PlayBingo(out before);

            Assert.Equal(new[] { 1, 16, 31 }, played);
            // The hopper is empty after play; 1, 16 and 31 mark the first three cells of the top
            // row.
            Assert.Equal(0, controller.Hopper.GetHopperCount());
            Assert.False(before.IsBingoSpotMarked(0, 0));
            Assert.True(controller.Progress.IsBingoSpotMarked(0, 0));
            Assert.True(controller.Progress.IsBingoSpotMarked(1, 0));
            Assert.True(controller.Progress.IsBingoSpotMarked(2, 0));
        }

        [Fact]
        public void The_prize_grows_only_with_qualified_bets_and_collect_starts_a_new_card()
        {
            BingoController controller = NewController(3);
            controller.Config.UseFakeBingoServer = true;
            controller.Config.BingoActive = true;
            controller.Config.ActiveGameIDs = new List<string> { "RioDreams" };
            // The fake server's end date is given as text, two days ahead in local time.
            controller.Config.FakeServerEndDate = DateTime.Now.AddDays(2).ToString();
            controller.Config.MinBetLevel = 3;
            // Per the checks below, a qualified bet adds bet × 0.5 / 1000 to a prize that starts
            // at 10.
            controller.Config.BetContributionPercentage = 0.5m;
            controller.Config.CreditToTicketRatio = 1000m;
            controller.Config.DefaultCardPrize = 10;
            controller.Server = new BingoFakeServer(controller);
            controller.currentActiveGame = "RioDreams";

            // Bet level 2 is under MinBetLevel 3, so even a bet of 100000 leaves the prize at 10.
            controller.betLevelIndex = 2;   // below the minimum bet level: no contribution
            controller.AddQualifiedBet(100000, "RioDreams");
            Assert.Equal(10m, controller.GetExactPrizeValue());

            controller.betLevelIndex = 3;
            controller.AddQualifiedBet(4999, "RioDreams");
            // 4999 × 0.5 / 1000 = 2.4995, so the exact prize is 10 + 2.4995 = 12.4995 and the
            // whole-number prize is 12.
            Assert.Equal(12.4995m, controller.GetExactPrizeValue());
            Assert.Equal(12, controller.GetCurrentPrizeValue());

            // Collect: the server plays the card, the game resets with an empty hopper and a fresh card.
            foreach (int ball in new[] { 1, 16, 31 })
                controller.Hopper.AddBall(ball);
            // Playing the hopper first leaves marks on the card, so the reset can be seen to drop
            // them.
            controller.PlayBingo(out _);
            BingoCardProgress played = controller.Progress;
            bool reset = false;
            // Subscribed before Play, because the reset is checked right after Play returns, with
            // no frames run.
            controller.GameReset += () => reset = true;

            controller.Server.Play();

            Assert.True(reset);
            Assert.Equal(0, controller.Hopper.GetHopperCount());
            Assert.NotSame(played, controller.Progress);
            // The new card starts with no marks except the free centre at (2, 2).
            Assert.False(controller.Progress.IsBingoSpotMarked(0, 0));
            Assert.True(controller.Progress.IsBingoSpotMarked(2, 2));
        }
    }
}
