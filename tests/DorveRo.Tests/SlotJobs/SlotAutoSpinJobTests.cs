using System;
using UnityEngine;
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
            SlotGame game = SlotGame.Open(lobby, "FlyingFortune");
            lobby.Server.State.Random = new System.Random(20261213);
            // The server's first auto-spin count (5: it offers 5, 10, 25, 50 and 100).
            int count = GameManager.GetInstance().GetAutoSpinUnlocks().Values[0];
            PopsicleButton button = game.Popsicle.buttons[0];
            Assert.False(button.locked);

            // The Popsicle (unlocked by the game's opening) dragged open by its grip, then its first auto-spin button pressed.
            game.DragPopsicleOpen(lobby);
            long cost = game.View.GetSpinCost();
            long experience = lobby.Player.Experience;
            Home.Press(button.GetComponent<BaseButton>());
            Assert.True(game.SpinController.IsAutoSpinMode());
            // The count's spins run one after another (more frames than a single wait takes), then the mode ends.
            Assert.True(PlayerLoop.RunUntil(() => !game.SpinController.IsAutoSpinMode(), 30000), "auto-spin never ended");
            // Each spin is one wager taken by the server (as XP too); none more after the count.
            Assert.Equal(count * cost, lobby.Player.Experience - experience);
            Assert.True(lobby.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits
                && ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits), "the top bar's meter never showed the server's balance");
        }
    }
}
