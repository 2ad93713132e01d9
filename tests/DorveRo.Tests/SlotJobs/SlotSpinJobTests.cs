using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>Each slot game opened from the lobby and spun through its own spin controller against the stand-in backend.</summary>
    public class SlotSpinJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        // The game card's id, the game's view, and the paylines and side wager (per line) that the view's PrepareView
        // sets before it builds the reels from the game's art.
        public static IEnumerable<object[]> Games()
        {
            yield return new object[] { "AdornedPeacock", typeof(AdornedPeacockSlotSubView), 30, 15 };
            yield return new object[] { "BullMystery", typeof(BullMysterySlotSubView), 30, 0 };
            yield return new object[] { "ChinaMystery", typeof(ChinaMysterySlotsSubView), 30, 0 };
            yield return new object[] { "ChinaShores", typeof(ChinaShoresSlotSubView), 30, 15 };
            yield return new object[] { "FlyingFortune", typeof(FlyingFortuneSlotsSubView), 30, 15 };
            yield return new object[] { "LionFestival", typeof(LionFestivalSlotsSubView), 30, 15 };
            yield return new object[] { "LionFestivalProgressive", typeof(LionFestivalProgressiveSlotsSubView), 30, 15 };
            yield return new object[] { "MagnifyingMagic", typeof(MagnifyingMagicSlotSubView), 50, 0 };
            yield return new object[] { "MaskedBallNights", typeof(MaskedBallNightsSlotsSubView), 30, 15 };
            yield return new object[] { "MayanChief", typeof(MayanChiefSlotsSubView), 30, 0 };
            yield return new object[] { "RichesWithDaikoku", typeof(RichesWithDaikokuSlotSubView), 45, 0 };
            yield return new object[] { "RichesDaikokuProgressive", typeof(RichesDaikokuProgressiveSlotSubView), 45, 0 };
            yield return new object[] { "RioDreams", typeof(RioDreamsSlotsSubView), 30, 15 };
            yield return new object[] { "SolsticeCelebration", typeof(SolsticeCelebrationSlotSubView), 45, 0 };
            yield return new object[] { "SparklingNightlife", typeof(SparklingNightlifeSlotSubView), 30, 0 };
            yield return new object[] { "DragonPhoenix", typeof(DragonPhoenixSlotSubView), 40, 0 };
            yield return new object[] { "OpulentPhoenix", typeof(OpulentPhoenixSlotSubView), 30, 0 };
            yield return new object[] { "WildAztec", typeof(WildAztecSlotsSubView), 30, 15 };
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void A_game_opened_from_the_lobby_spins_through_its_own_controller(string cardGameId, Type viewType, int lines, int sideWager)
        {
            SlotGame game = new SlotGame(lobby, cardGameId, viewType, lines, sideWager);
            string models = game.MetaData.GetType().Namespace;
            Assert.EndsWith("." + game.View.GetType().Name.Replace("SlotsSubView", "").Replace("SlotSubView", "") + "GameModels", models);
            long experience = lobby.Player.Experience;
            long credits = lobby.Player.Credits;
            long cost = game.View.GetSpinCost();

            game.SpinController.SpinButtonPressed();
            Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != null), "no spin answer");
            ISpinResult result = game.View.mostRecentResult;
            // Read by the game's own spin models; the wager that the server took (as XP too) is the cost the view shows.
            Assert.EndsWith(models.Substring(models.LastIndexOf('.')).Replace("GameModels", "SlotsModels"), result.GetType().Namespace);
            Assert.Equal(cost, lobby.Player.Experience - experience);
            Assert.Equal(lobby.Player.Credits, (long)result.Common.Balances.Credits);
            // The win read from the game's own pays format is what the server paid.
            Assert.Equal(lobby.Player.Credits - credits + cost, result.TotalPayout);
            // The reels stop and the meters take the balance of the answer.
            Assert.True(lobby.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits),
                "the client's balance never took the server's");
        }

        [Fact]
        public void Bet_max_spins_a_progressive_game_at_the_levels_top_bet_and_the_jackpot_shown_follows_the_server()
        {
            SlotGame game = new SlotGame(lobby, "LionFestivalProgressive", typeof(LionFestivalProgressiveSlotsSubView), 30, 15);
            var progressive = SlotsMetaControllers.GetInstance().SlotsProgressiveController;
            decimal jackpot = lobby.Server.State.JackpotBalances["LionFestivalProgressive"];
            long experience = lobby.Player.Experience;

            // The Popsicle's bet max button: the level's top line bet (500 at level 1), then a spin.
            game.Popsicle.OnBetMax();
            Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != null), "no spin answer");
            Assert.Equal(500, game.Popsicle.GetWagerPerLine());
            Assert.Equal(500 * (30 + 15), lobby.Player.Experience - experience);

            // 1% of the line wager joins the jackpot (unless this spin won it); the game's progressive shows the server's.
            decimal now = lobby.Server.State.JackpotBalances["LionFestivalProgressive"];
            Assert.True(now == jackpot + 150m || now == 1000000m, "jackpot " + now);
            Assert.True(lobby.RunUntil(() => progressive.getProgressiveActualValue("LionFestivalProgressive") == (long)now),
                "the game shows " + progressive.getProgressiveActualValue("LionFestivalProgressive"));
        }
    }
}
