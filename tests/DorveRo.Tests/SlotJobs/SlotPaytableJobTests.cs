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
            EventManager.OnTransitionToGame("MayanChief", null, ViewTransition.Type.GAME);
            Assert.True(lobby.RunUntil(() => loaded is SlotsSubView && ((SlotsSpinController)((SlotsSubView)loaded).CurrentSpinController).IsReadyToSpin()), "the game never opened");
            EventManager.SubViewLoaded -= seen;
            var view = (SlotsSubView)loaded;
            Popsicle popsicle = view.GetPopsicle();

            popsicle.OnPays();
            PaytableDialog dialog = null;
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
