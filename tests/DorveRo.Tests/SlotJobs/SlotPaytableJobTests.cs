using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>The Popsicle's pays button: the game's paytable dialog, one card of payline diagrams a page.</summary>
    public class SlotPaytableJobTests : IDisposable
    {
        readonly Game lobby = new Game(scene: () =>
        {
            // The "main" bundle's card and payline diagram (read from the resources), blank but for the parts the code reads.
            GameObject card = PlayerLoop.NewPrefab("PaylineCard");
            SlotGame.Child(card, "Paylines").AddComponent<PaytablePaylines>();
            PlayerLoop.AddResource("Bundles/main/prefabs/Paytable/PaylineCard", card);
            GameObject line = PlayerLoop.NewPrefab("PaylineDisplay");
            for (int column = 0; column < 5; column++) SlotGame.Child(line, "Rows/Row0/Square" + column).AddComponent<tk2dSprite>();
            line.AddComponent<PaytablePaylineDisplay>().PaylineNumber = SlotGame.Child(line, "Number").AddComponent<tk2dTextMesh>();
            PlayerLoop.AddResource("Bundles/main/prefabs/Paytable/PaylineDisplay", line);
        });

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void The_pays_button_asks_for_the_games_paytable_whose_dialog_lays_a_card_per_page_of_paylines()
        {
            // 100 paylines shown 30 a page.
            SlotGame game = new SlotGame(lobby, "MagnifyingMagic", typeof(MagnifyingMagicSlotSubView), 50, 0);
            // The game's bundle only a Unity build holds: the dialog asked of it shows in its load error.
            var asked = new List<string>();
            EventManager.AssetBundleError += (bundle, path, log, show) => asked.Add(bundle + ":" + path);

            // Ignored while an auto-spin button is on (pressed again, it stops the auto-spins); spins of a seed that
            // triggers no free spins, which would hold the auto-spins.
            lobby.Server.State.Random = new System.Random(20261213);
            PopsicleButton auto = game.Popsicle.buttons[0];
            game.Popsicle.OnAutoSpin("10", auto);
            Assert.True(game.SpinController.IsAutoSpinMode());
            game.Popsicle.OnPays();
            game.Popsicle.OnAutoSpin("10", auto);
            Assert.True(lobby.RunUntil(() => !game.SpinController.IsAutoSpinMode()), "auto-spin never ended");
            PlayerLoop.RunFrames(30);
            Assert.DoesNotContain(asked, a => a.Contains("PaytableDialog"));

            game.Popsicle.OnPays();
            Assert.True(lobby.RunUntil(() => asked.Contains("_games/magnifyingmagic:Assets/Bundles/_games/magnifyingmagic/prefabs/Paytable/PaytableDialog.prefab")),
                string.Join(", ", asked));

            // The dialog as its prefab would come: a body whose slider holds the cards.
            GameObject prefab = PlayerLoop.NewPrefab("PaytableDialog");
            SlotGame.Child(prefab, "Body/Cards/anchor/ui");
            prefab.AddComponent<PaytableDialog>().slider = SlotGame.Child(prefab, "Body/Cards").AddComponent<Slider>();
            var dialog = (PaytableDialog)DialogManager.GetInstance().ShowDialog(prefab);
            Assert.True(lobby.RunUntil(() => dialog.cards.Count == 4 && dialog.cards[3].GetComponentsInChildren<PaytablePaylineDisplay>().Length == 10),
                dialog.cards.Count + " cards");
            Transform ui = dialog.transform.Find("Body/Cards/anchor/ui");
            for (int page = 0; page < 4; page++)
            {
                Assert.Same(ui, dialog.cards[page].transform.parent);
                Assert.Equal(page * 1750f, dialog.cards[page].transform.localPosition.x);
                Assert.Equal(page * 30, dialog.cards[page].GetComponentInChildren<PaytablePaylines>().startingPayline);
            }
            Assert.Equal(30, dialog.cards[0].GetComponentsInChildren<PaytablePaylineDisplay>().Length);
        }
    }
}
