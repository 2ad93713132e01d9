using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// Free spins of each game opened from the lobby whose trigger plays them in the game (the games with a Balance of
    /// Fortune go to its view: SlotBalanceOfFortuneJobTests): the game's spin-complete handler takes the server's
    /// trigger into its free-spin controller, which plays the whole batch at no cost.
    /// </summary>
    public class SlotBonusJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        public static IEnumerable<object[]> Games()
        {
            foreach (string game in new[] { "MagnifyingMagic", "MaskedBallNights", "OpulentPhoenix", "RichesWithDaikoku", "RioDreams", "SolsticeCelebration", "WildAztec" })
                yield return new object[] { game };
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void A_free_spin_trigger_plays_its_whole_batch_in_the_games_free_spin_controller_at_no_cost(string cardGameId)
        {
            SlotGame game = SlotGame.Open(lobby, cardGameId);
            Type freeSpinController = game.View.GetType().Assembly.GetType(cardGameId + "FreeSpinController");
            lobby.Server.State.Random = new System.Random(2);
            // The game's handlers throw nothing on the way (a coroutine that throws ends its part of the choreography).
            var thrown = new List<string>();
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) thrown.Add(message + "\n" + stack); };
            Application.logMessageReceived += log;
            // Paid spins through the spin button until the server awards free spins.
            GameProgress progress = null;
            for (int i = 0; i < 100 && progress == null; i++)
            {
                ISpinResult before = game.View.mostRecentResult;
                game.Spin();
                Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != before), "no spin answer");
                progress = lobby.Player.Games.Values.SingleOrDefault(g => g.FreeSpinsTotal > 0);
                if (progress == null) Assert.True(lobby.RunUntil(() => game.SpinEnded), "spin " + i + " never ended");
            }
            Assert.NotNull(progress);
            long experience = lobby.Player.Experience;

            // The reels stop and the game's own choreography takes it into its free-spin controller, which plays the
            // batch through Slots_FreeSpin, and back to its spin controller.
            Assert.True(lobby.RunUntil(() => freeSpinController.IsInstanceOfType(game.View.CurrentSpinController)), "no free spins");
            Assert.True(PlayerLoop.RunUntil(() => progress.FreeSpinsRemaining == 0 && game.View.CurrentSpinController is SlotsSpinController && game.SpinEnded, 30000),
                "the free spins stopped with " + progress.FreeSpinsRemaining + " left");
            Assert.Equal(experience, lobby.Player.Experience);
            Assert.True(lobby.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits),
                "the top bar's meter shows " + ChipMeter.instance.meterRollUp.displayedValue + ", not the server's " + lobby.Player.Credits);
            Application.logMessageReceived -= log;
            Assert.Empty(thrown);
        }
    }
}
