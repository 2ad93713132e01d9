using System;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>The Popsicle's auto-spin buttons: a count of spins run one after another through the game's spin controller.</summary>
    public class SlotAutoSpinJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void The_first_auto_spin_button_spins_its_count_of_times_and_then_stops()
        {
            // A game whose spins trigger no free spins, which would hold the auto-spins.
            SlotGame game = new SlotGame(lobby, "FlyingFortune", typeof(FlyingFortuneSlotsSubView), 30, 15);
            long cost = game.View.GetSpinCost();
            long experience = lobby.Player.Experience;
            int count = GameManager.GetInstance().GetAutoSpinUnlocks().Values[0];
            PopsicleButton button = game.Popsicle.buttons[0];
            Assert.False(button.locked);

            game.Popsicle.OnAutoSpin(count.ToString(), button);
            Assert.True(game.SpinController.IsAutoSpinMode());
            Assert.True(lobby.RunUntil(() => !game.SpinController.IsAutoSpinMode()), "auto-spin never ended");
            // Each spin is one wager taken by the server (as XP too); none more after the count.
            Assert.Equal(count * cost, lobby.Player.Experience - experience);
            Assert.True(lobby.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits),
                "the client's balance never took the server's");
        }
    }
}
