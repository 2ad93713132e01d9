using System;
using System.Collections.Generic;
using System.Globalization;
using DorveRo.MyVegas.Mobile.Meta.Progressive;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>Each slot game opened from the lobby, as the program's prefabs build it, and spun through its own spin button against the stand-in backend.</summary>
    public class SlotSpinJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        /// <summary>The games whose views the program's prefabs build (their lobby cards' ids).</summary>
        public static IEnumerable<object[]> Games()
        {
            foreach (string game in new[] { "AdornedPeacock", "ChinaMystery", "ChinaShores", "FlyingFortune", "LionFestival", "MagnifyingMagic", "MaskedBallNights", "OpulentPhoenix", "SparklingNightlife", "WildAztec", "MayanChief", "BullMystery", "RichesWithDaikoku", "SolsticeCelebration", "DragonPhoenix", "RioDreams", "LionFestivalProgressive", "RichesDaikokuProgressive" })
                yield return new object[] { game };
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void A_game_opened_from_the_lobby_plays_two_paid_spins_to_their_end(string cardGameId)
        {
            SlotGame game = SlotGame.Open(lobby, cardGameId);
            // The server's draws, seeded: the same two spins on every run.
            lobby.Server.State.Random = new System.Random(20261213);
            string models = game.MetaData.GetType().Namespace;
            Assert.EndsWith("." + game.View.GetType().Name.Replace("SlotsSubView", "").Replace("SlotSubView", "") + "GameModels", models);
            for (int spin = 0; spin < 2; spin++)
            {
                long experience = lobby.Player.Experience;
                long credits = lobby.Player.Credits;
                long cost = game.View.GetSpinCost();
                ISpinResult before = game.View.mostRecentResult;

                game.Spin();
                Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != before), "no spin answer");
                ISpinResult result = game.View.mostRecentResult;
                // Read by the game's own spin models; the wager that the server took (as XP too) is the cost the view shows.
                Assert.EndsWith(models.Substring(models.LastIndexOf('.')).Replace("GameModels", "SlotsModels"), result.GetType().Namespace);
                Assert.Equal(cost, lobby.Player.Experience - experience);
                // The win read from the game's own pays format is what the server paid.
                Assert.Equal(lobby.Player.Credits - credits + cost, result.TotalPayout);
                // The reels stop, the win is shown and paid in, the spin button comes back with the server's balance.
                Assert.True(lobby.RunUntil(() => game.SpinEnded), "spin " + spin + " never ended");
                Assert.True(lobby.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits),
                    "the client's balance never took the server's");
            }
        }

        [Fact]
        public void Bet_max_spins_a_progressive_game_at_the_levels_top_bet_and_the_jackpot_shown_follows_the_server()
        {
            SlotGame game = SlotGame.Open(lobby, "LionFestivalProgressive");
            var progressive = SlotsMetaControllers.GetInstance().SlotsProgressiveController;
            decimal jackpot = lobby.Server.State.JackpotBalances["LionFestivalProgressive"];
            long experience = lobby.Player.Experience;
            ISpinResult before = game.View.mostRecentResult;

            // The Popsicle's bet max button: the level's top line bet (500 at level 1), then a spin.
            Home.Press(Home.Button(game.Popsicle, "NP-betMaxButton"));
            Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != before), "no spin answer");
            Assert.Equal(500, game.Popsicle.GetWagerPerLine());
            Assert.Equal(500 * (30 + 15), lobby.Player.Experience - experience);

            // 1% of the line wager joins the jackpot (unless this spin won it); the game's progressive shows the server's.
            decimal now = lobby.Server.State.JackpotBalances["LionFestivalProgressive"];
            Assert.True(now == jackpot + 150m || now == 1000000m, "jackpot " + now);
            Assert.True(lobby.RunUntil(() => progressive.getProgressiveActualValue("LionFestivalProgressive") == (long)now),
                "the game shows " + progressive.getProgressiveActualValue("LionFestivalProgressive"));
        }

        [Fact]
        public void A_jackpot_won_on_a_spin_is_celebrated_until_collected_paid_and_restarted_from_its_seed()
        {
            lobby.Server.State.JackpotBalances["LionFestivalProgressive"] = 2000000m;
            SlotGame game = SlotGame.Open(lobby, "LionFestivalProgressive");
            var progressive = SlotsMetaControllers.GetInstance().SlotsProgressiveController;
            ProgressiveContainerController banner = progressive.getProgressiveContainer();
            ProgressiveWinCelebration celebration = banner.WinCelebrationInst;
            decimal jackpot = lobby.Server.State.JackpotBalances["LionFestivalProgressive"];
            long credits = lobby.Player.Credits;
            long cost = game.View.GetSpinCost();
            // The server's draws, seeded: this spin shows the jackpot symbol on all five reels (and no line win).
            lobby.Server.State.Random = new System.Random(373);

            game.Spin();
            // The celebration shows the jackpot that the server paid on top of the spin's wager.
            Assert.True(lobby.RunUntil(() => celebration.InputBlocker.activeSelf && celebration.CollectButton.IsAcceptingInput), "no jackpot celebration");
            long paid = lobby.Player.Credits - credits + cost;
            Assert.InRange(paid, (long)jackpot, (long)jackpot + cost);
            Assert.Equal(paid, long.Parse(celebration.numberText.text, NumberStyles.AllowThousands));
            Assert.Equal(1000000m, lobby.Server.State.JackpotBalances["LionFestivalProgressive"]);
            // It blocks the game past the spin's end, until its collect button is pressed.
            Assert.True(lobby.RunUntil(() => game.SpinEnded), "the spin never ended");
            Assert.True(celebration.InputBlocker.activeSelf, "the celebration left before its collect");

            // Its collect button: the celebration hides and unlocks the game, with the server's balance.
            Home.Press(celebration.CollectButton);
            Assert.True(lobby.RunUntil(() => !celebration.InputBlocker.activeSelf), "the celebration never hid");
            Assert.True(game.SpinEnded && game.View.spinButton.IsEnabled && !game.Popsicle.isLocked, "the game stayed locked");
            Assert.True(lobby.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits),
                "the client's balance never took the server's");
            // The jackpot restarts from its seed, and the banner shows it (within the count-up's bounds).
            Assert.Equal(1000000, progressive.getProgressiveActualValue("LionFestivalProgressive"));
            Assert.InRange(long.Parse(banner.textObject.text, NumberStyles.AllowThousands), 950000, 1050000);
        }
    }
}
