// The Mega Lucky Machines' prefabs, one set in each machine's bundle (_games/megaluckymachine{,2,3}): the subview
// its loader pushes, and what its PrepareView loads (MPF, reel symbol, help button, crank) and its no-ticket pull
// opens (the help dialog); the main bundle's menu of the machines (the Home view's BONUS card opens it), its card,
// and a chip win's medium celebration (an explosion and the win's text).
using System;
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class MachinePrefabs
    {
        static void RegisterMegaLucky()
        {
            MegaLucky("MegaLuckyMachine", typeof(MegaLuckySlotSubView));
            MegaLucky("MegaLuckyMachine2", typeof(MegaLuckySlot2SubView));
            MegaLucky("MegaLuckyMachine3", typeof(MegaLuckySlot3SubView));

            // The menu: a card a machine of the lite config, with its ticket cost.
            SlotPrefabs.CardsView<MegaLuckyMenuView>("prefabs/subviews/MegaLuckyView");
            MegaLuckyGameCard card = SlotPrefabs.GameCard<MegaLuckyGameCard>("prefabs/Menus/MegaLucky/MegaLuckyGameCard");
            Prefab.Set(card, "ticketObject", Prefab.Child(card.gameObject, "Ticket"));
            Prefab.Set(card, "ticketCostText", SlotPrefabs.Text(card.gameObject, "Ticket/Cost"));

            Prefab.Main("prefabs/widgets/ChipExplosionMedium");
            GameObject win = Prefab.Main("prefabs/widgets/ChipWinMedium");
            win.AddComponent<tk2dTextMesh>();
            SlotPrefabs.Text(win, "ChipWinAmount");   // the amount's text, as a GameEngine2 win celebration finds it
        }

        static void MegaLucky(string game, Type view)
        {
            string bundle = "_games/" + game.ToLowerInvariant();
            InBundle(bundle, "prefabs/subviews/" + game).AddComponent(view);
            SlotPrefabs.CardData(game);

            // The MPF: its fade, the two celebrations (shown by a win) and the symbols' highlight.
            GameObject mpf = InBundle(bundle, "prefabs/Slots/MPF/MegaLuckySlotSlotsBG");
            SlotPrefabs.Sprite(mpf, "Fade");
            Prefab.Child(mpf, "Celebrate/MegaLuckyCelebration01").SetActive(false);
            Prefab.Child(mpf, "Celebrate/MegaLuckyCelebration02").SetActive(false);
            Prefab.Add<Animator>(mpf, "Celebrate/SymbolsHighlight");

            // A reel's symbol: a child a symbol the reels show and the three backgrounds, hidden until the symbol shows one.
            GameObject symbol = InBundle(bundle, "prefabs/Slots/Reels/SlotSymbol");
            foreach (string name in new[] { "CHIPS", "CHIPSTACK", "XP", "XPSTACK", "TICKET", "TICKETSTACK" })
                SlotPrefabs.Sprite(symbol, name).gameObject.SetActive(false);
            foreach (string name in new[] { "BG00", "BG01", "BG02" })
                Prefab.Child(symbol, name).SetActive(false);
            symbol.AddComponent<MegaLuckySlotSymbolController>();

            GameObject help = InBundle(bundle, "Prefabs/Slots/MPF/HelpButton");
            help.AddComponent<BoxCollider>();
            help.AddComponent<ScalingButton>().messageName = "ShowPaytable";
            help.AddComponent<HUDItem>();

            // The crank: its arm with the paw's glow and rays, the ticket cost's text.
            GameObject crank = InBundle(bundle, "Prefabs/Slots/MPF/crankPrefab");
            Prefab.Add<ParticleSystem>(crank, "Crank/PawGlow");
            Prefab.Add<ParticleSystem>(crank, "Crank/Rays");
            SlotPrefabs.Text(crank, "OneTicketPlease/Text");
            crank.AddComponent<BoxCollider>();
            crank.AddComponent<HUDItem>();
            crank.AddComponent<MegaLuckySlotCrank>();

            // The help dialog: a slider of cards, the first with the ticket cost.
            GameObject dialog = InBundle(bundle, "prefabs/Paytable/MlmHelpDialog");
            SlotPrefabs.Text(dialog, "Body/Cards/anchor/ui/Page1/TicketText");
            SliderDialog<MegaLuckyHelpDialog>(dialog);
        }
    }
}
