using System;
using System.Linq;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Slots
{
    /// <summary>
    /// The bet panel (Popsicle) of a game opened from the lobby on the program's prefabs: its plus and minus buttons
    /// step the line bet between the server's smallest valid wager and the player's level cap.
    /// </summary>
    public class SlotGameViewTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        // The stand-in's line bets at level 1: 1, 2, 5, 10, 20, 50, 100, 200, 500 (index 8) are unlocked; the
        // game's state gives 1 as the smallest valid line wager.
        [Fact]
        public void BetStepsStayBetweenTheServerMinimumAndTheLevelCap()
        {
            SlotGame game = SlotGame.Open(lobby, "ChinaMystery");
            Popsicle popsicle = game.Popsicle;
            BaseButton plus = popsicle.plusBetButton.GetComponent<BaseButton>();
            BaseButton minus = popsicle.minusBetButton.GetComponent<BaseButton>();
            // The view's opening restores the bet and unlocks the panel.
            Assert.True(lobby.RunUntil(() => !popsicle.isLocked && !string.IsNullOrEmpty(popsicle.betLineText.text)), "the bet panel was not opened");
            Assert.Equal(0, popsicle.GetCurrentBetLineIndex());
            Assert.Equal(1, popsicle.GetWagerPerLine());
            Assert.True(popsicle.minusBetButton.locked);

            Home.Press(minus);
            Assert.Equal(0, popsicle.GetCurrentBetLineIndex());

            Home.Press(plus);
            Assert.Equal(2, popsicle.GetWagerPerLine());
            Assert.Equal(60, game.View.GetSpinCost());
            Assert.Equal("60", game.View.spinButton.amountText.text);
            Assert.False(popsicle.minusBetButton.locked);

            for (int i = 0; i < 7; i++)
            {
                Home.Press(plus);
            }
            Assert.Equal(8, popsicle.GetCurrentBetLineIndex());
            Assert.True(popsicle.plusBetButton.locked);
            // A press at the cap keeps the bet and tells the level that opens the next one (1000 at level 2).
            Home.Press(plus);
            Assert.Equal(500, popsicle.GetWagerPerLine());
            Assert.True(lobby.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Tooltip>().Any(t => t.text.text == "UNLOCKS AT LEVEL 2")), "no tooltip tells the level");

            Home.Press(minus);
            Assert.Equal(200, popsicle.GetWagerPerLine());
            // The bet is kept for the next visit.
            Assert.Equal(7, PlayerPrefs.GetInt(Popsicle.LASTBETKEY));
        }
    }
}
