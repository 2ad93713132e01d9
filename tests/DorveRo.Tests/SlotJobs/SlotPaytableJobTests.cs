using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// The Popsicle's pays button in a game opened from the lobby: the game's own PaytableDialog (of its bundle), which lays
    /// one main PaylineCard a page of PaylineDisplay diagrams.
    /// </summary>
    public class SlotPaytableJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void The_pays_button_opens_the_games_paytable_whose_dialog_lays_a_card_per_page_of_paylines()
        {
            // MagnifyingMagic: its view stands 626 above the screen's centre, its Popsicle at the screen's lower centre.
            SlotGame game = SlotGame.Open(lobby, "MagnifyingMagic");
            Popsicle popsicle = game.Popsicle;
            BaseButton pays = Home.Button(popsicle, "NP-paysButton");

            // Ignored while an auto-spin button is on: pressed as the Popsicle closes after an auto-spin button's press
            // (spins of a seed that triggers no free spins, which would hold the auto-spins).
            lobby.Server.State.Random = new System.Random(20261213);
            game.DragPopsicleOpen(lobby);
            Home.Press(popsicle.buttons[0].GetComponent<BaseButton>());
            Assert.True(game.SpinController.IsAutoSpinMode());
            Home.Press(pays);
            Assert.True(lobby.RunUntil(() => !game.SpinController.IsAutoSpinMode() && game.SpinEnded), "auto-spin never ended");
            PlayerLoop.RunFrames(30);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PaytableDialog>());

            game.DragPopsicleOpen(lobby);
            Home.Press(pays);
            PaytableDialog dialog = null;
            // The game's paylines, a page of them a card.
            IPaylineDisplayConfig lines = GameManager.GetInstance().GetMetaData().GetPaylineDisplayConfig();
            int pages = (lines.totalPaylines + lines.paylinesPerPage - 1) / lines.paylinesPerPage;
            Assert.True(lobby.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<PaytableDialog>()) != null && dialog.cards.Count == pages
                && dialog.cards.Sum(card => card.GetComponentsInChildren<PaytablePaylineDisplay>().Length) == lines.totalPaylines), "no paytable");
            Transform ui = dialog.transform.Find("Body/Cards/anchor/ui");
            for (int page = 0; page < pages; page++)
            {
                Assert.Same(ui, dialog.cards[page].transform.parent);
                Assert.Equal(page * lines.paylinesPerPage, dialog.cards[page].GetComponentInChildren<PaytablePaylines>().startingPayline);
            }
        }
    }
}
