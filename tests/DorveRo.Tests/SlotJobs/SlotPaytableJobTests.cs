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
            lobby.ToHome();
            SubViewController loaded = null;
            EventManager.SubViewLoadedHandler seen = v => loaded = v;
            EventManager.SubViewLoaded += seen;
            EventManager.OnTransitionToGame("MagnifyingMagic", null, ViewTransition.Type.GAME);
            Assert.True(lobby.RunUntil(() => loaded is SlotsSubView && ((SlotsSpinController)((SlotsSubView)loaded).CurrentSpinController).IsReadyToSpin()), "the game never opened");
            EventManager.SubViewLoaded -= seen;
            SlotGame.CloseAdventureIntroduction(lobby, "MagnifyingMagic");
            var view = (SlotsSubView)loaded;
            var spins = (SlotsSpinController)view.CurrentSpinController;
            Popsicle popsicle = view.GetPopsicle();

            // Ignored while an auto-spin button is on (pressed again, it stops the auto-spins); spins of a seed that
            // triggers no free spins, which would hold the auto-spins.
            lobby.Server.State.Random = new System.Random(20261213);
            PopsicleButton auto = popsicle.buttons[0];
            popsicle.OnAutoSpin("10", auto);
            Assert.True(spins.IsAutoSpinMode());
            popsicle.OnPays();
            popsicle.OnAutoSpin("10", auto);
            Assert.True(lobby.RunUntil(() => !spins.IsAutoSpinMode()), "auto-spin never ended");
            PlayerLoop.RunFrames(30);
            Assert.Null(UnityEngine.Object.FindObjectOfType<PaytableDialog>());

            popsicle.OnPays();
            PaytableDialog dialog = null;
            // MagnifyingMagic: 100 paylines shown 30 a page.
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
