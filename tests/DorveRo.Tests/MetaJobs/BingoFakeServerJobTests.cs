/*
 * Checks that a start whose bingo config asks for the fake server deals bingo balls from the fake
 * server in the client. One spin with a forced drop puts one ball in the hopper, and 74 more
 * forced draws complete the set. The test then checks that the draws hold each number from 1 to 75
 * exactly once, in an order other than ascending, and that the next draw returns -1.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class BingoFakeServerJobTests : System.IDisposable
    {
        // A start whose bingo config (the "main" bundle's asset) asks for the fake server.
        readonly Game game = new Game(scene: () =>
        {
            // The scene callback edits the loaded config asset before the game starts, so the
            // controller reads these settings.
            var config = (BingoConfig)Resources.Load("Bundles/main/prefabs/Meta/Bingo/BingoConfig");
            config.UseFakeBingoServer = true;
            config.BingoActive = true;
            config.ActiveGameIDs = new List<string> { "RioDreams" };
            config.FakeServerEndDate = System.DateTime.Now.AddDays(2).ToString();
            // One ball is enough to play, so the help text that Open checks reads "Get 1 Bingo
            // \nBalls to play!".
            config.BallsToCollectBeforePlaying = 1;
        });

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void With_the_fake_server_set_the_game_deals_its_own_balls_a_shuffled_draw_of_all_75()
        {
            BingoController bingo = SlotsMetaControllers.GetInstance().BingoCtrl;
            var server = Assert.IsType<BingoFakeServer>(bingo.Server);
            SlotGame slots = BingoJobTests.Open(game, "RioDreams");

            // A spin (through the game's spin button) with a forced drop puts the fake server's next ball in the hopper.
            server.ForceNextBallDrop = true;
            slots.Spin();
            Assert.True(game.RunUntil(() => bingo.Hopper.GetHopperCount() == 1));
            List<int> balls = bingo.Hopper.GetNextXBalls(1);
            Assert.Single(balls);

            // Starts at 1 because the hopper's ball is already the first of the 75 draws.
            for (int i = 1; i < 75; i++)
            {
                server.ForceNextBallDrop = true;
                balls.Add(server.GetNextBingoBall());
            }
            // Sorted, the draws must equal 1..75, so any repeat or gap fails here.
            Assert.Equal(Enumerable.Range(1, 75), balls.OrderBy(b => b));
            // Draws that came out in ascending order would fail this check.
            Assert.NotEqual(Enumerable.Range(1, 75), balls);
            server.ForceNextBallDrop = true;
            // Once all 75 balls have been drawn, the fake server returns -1, even with a drop
            // forced.
            Assert.Equal(-1, server.GetNextBingoBall());
        }
    }
}
