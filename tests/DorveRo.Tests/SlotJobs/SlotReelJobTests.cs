using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// A plain game (MayanChief) opened from the lobby, its reels built by its own BuildSlotReels from the program's
    /// prefabs (blank symbol art). A spin stops the reels at the server's stops, shows the win's payline and
    /// celebrates the win.
    /// </summary>
    public class SlotReelJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void The_reels_stop_at_the_servers_stops_and_the_wins_payline_and_celebration_are_shown()
        {
            SlotGame game = SlotGame.Open(lobby, "MayanChief");
            var view = (MayanChiefSlotsSubView)game.View;
            Assert.Equal(5, view.SlotReels.Count(reel => reel != null));

            // The server's draws, seeded: a spin with a line win (and no free-spin trigger).
            lobby.Server.State.Random = new System.Random(20261213);
            // What the win celebration shows the win in: the background's win dialogue.
            GameObject dialogue = view.mpf.transform.Find("WinDialogue").gameObject;
            tk2dTextMesh amount = dialogue.transform.Find("WinAmount").GetComponent<tk2dTextMesh>();
            game.Spin();
            Assert.True(lobby.RunUntil(() => view.mostRecentResult != null), "no spin answer");
            ISpinResult result = view.mostRecentResult;
            Assert.True(lobby.RunUntil(() => !game.SpinController.IsSpinning()), "the reels never stopped");
            Assert.True(result.TotalPayout > 0, "no winning spin");

            // Each reel shows the answer's symbols, top row first.
            for (int reel = 0; reel < 5; reel++)
            {
                SlotReel slotReel = view.SlotReels[reel];
                int[] shown = Enumerable.Range(0, 3).Select(row => slotReel.getSymbolByLocation(row).GetComponent<SlotSymbolController>().currentSymbolIndex).ToArray();
                Assert.Equal(result.ReelsBySymbolIndex[reel], shown);
            }
            // The win's payline is drawn: a segment of the common line art between each two reels.
            int line = (int)result.PLW[0];
            Assert.True(lobby.RunUntil(() => view.GetComponents<MayanChiefPayLine>().Any(p => p.payLineId == line)), "the payline was not built");
            Transform reels = view.viewAnchors.middleCenter.transform;
            Assert.True(lobby.RunUntil(() => Enumerable.Range(0, reels.childCount).Count(i => reels.GetChild(i).name.StartsWith("Garvetra_Line") && reels.GetChild(i).gameObject.activeSelf) == 4),
                "the payline was not shown");

            // The game's celebration of the win's level shows the win, pays it in and ends; the game can spin again.
            Assert.True(lobby.RunUntil(() => dialogue.activeSelf && amount.text == Util.formatNumber(result.TotalPayout)), "the win was not celebrated");
            Assert.True(lobby.RunUntil(() => !view.celebrationsPlaying && !dialogue.activeSelf), "the celebration never ended");
            Assert.True(game.SpinController.IsReadyToSpin());
            Assert.Equal(lobby.Player.Credits, PlayerProgressManager.GetInstance().creditsBalance);
        }
    }
}
