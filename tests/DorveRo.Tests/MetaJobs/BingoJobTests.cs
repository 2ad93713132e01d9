using System.Linq;
using DorveRo.Network;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class BingoJobTests : System.IDisposable
    {
        readonly Game game = new Game();

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void The_start_deals_the_servers_card_spins_drop_balls_and_play_pays_the_bingo()
        {
            BingoController bingo = SlotsMetaControllers.GetInstance().BingoCtrl;
            GameServer.Player player = game.Player;
            Assert.True(bingo.IsBingoEventActive);
            Assert.Equal(5, bingo.Config.BallsToCollectBeforePlaying);
            for (int i = 0; i < 25; i++)
                Assert.Equal(i == 12, bingo.Progress.IsBingoSpotMarked(i / 5, i % 5));

            // In a game (one whose spins trigger no free spins): each spin's Common.BingoPerSpinState, handed on by
            // the game's spin controller, drops one ball into the hopper.
            SlotGame slots = new SlotGame(game, "FlyingFortune", typeof(FlyingFortuneSlotsSubView), 30, 15);
            bool prepared = false;
            bingo.StartCoroutine(Prepared(bingo, slots.View.GameID, () => prepared = true));
            Assert.True(game.RunUntil(() => prepared));
            for (int spin = 1; spin <= 5; spin++)
            {
                slots.View.mostRecentResult = null;
                slots.SpinController.SpinButtonPressed();
                Assert.True(game.RunUntil(() => slots.View.mostRecentResult != null && slots.SpinController.IsReadyToSpin()), "spin " + spin);
                Assert.Equal(spin, bingo.Hopper.GetHopperCount());
            }
            Assert.Equal(5, player.BingoHopper.Count);

            // The server's hopper made to finish the first column: play daubs it and the prize is credited.
            player.BingoHopper.Clear();
            player.BingoHopper.AddRange(player.BingoCard.Take(5));
            long premium = player.Premium;
            bool reset = false;
            bingo.GameReset += () => reset = true;
            bingo.Server.Play();
            Assert.True(game.RunUntil(() => reset));
            Assert.Equal(premium + 25, player.Premium);
            Assert.Equal(player.Premium, PlayerProgressManager.GetInstance().tokenBalance);
            Assert.Equal(0, bingo.Hopper.GetHopperCount());
        }

        [Fact]
        public void A_play_refused_before_the_draw_threshold_and_a_losing_play_keep_the_card_and_pay_nothing()
        {
            BingoController bingo = SlotsMetaControllers.GetInstance().BingoCtrl;
            BingoCardProgress card = bingo.Progress;
            long premium = game.Player.Premium;
            bool reset = false;
            bingo.GameReset += () => reset = true;
            // Each play is waited for until every request it led to is answered (a reset fetches a new card).
            INetworkManager network = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance;
            int sent = 0, answered = 0;
            network.OnNetworkRequestStarted += () => sent++;
            network.OnNetworkRequestComplete += () => answered++;

            bingo.Server.Play();   // the server answers 403: no balls yet
            Assert.True(game.RunUntil(() => answered == sent));
            Assert.False(AlertManager.GetInstance().IsDialogVisible());   // no network error alert

            // Five balls, none of them on the card: the play daubs nothing and completes no bingo.
            game.Player.BingoHopper.AddRange(Enumerable.Range(1, 75).Where(ball => !game.Player.BingoCard.Contains(ball)).Take(5));
            bingo.Server.Play();
            Assert.True(game.RunUntil(() => answered == sent));

            Assert.Equal(2, sent);
            Assert.False(reset);
            Assert.Same(card, bingo.Progress);
            Assert.Equal(premium, game.Player.Premium);
            Assert.Equal(premium, PlayerProgressManager.GetInstance().tokenBalance);
        }

        internal static System.Collections.IEnumerator Prepared(BingoController bingo, string gameId, System.Action done)
        {
            yield return bingo.StartCoroutine(bingo.PrepareBingoControllerForSlotsGameView(gameId));
            done();
        }
    }
}
