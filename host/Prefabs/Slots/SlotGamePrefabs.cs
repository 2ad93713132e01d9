// Each slot game's prefabs (see Prefab.cs), in its bundle _games/<game>: the view that the lobby's card opens
// (prefabs/subviews/<Game>Slots, the game's SubViewController), whose PrepareView, BuildGameView and
// BuildSlotReels load the rest: the machine's background (MPF) with its normal and free-spin holders, the
// reels' symbol (blank art, a child per symbol), the reel strips (Reelstrips.json) and the side items.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class SlotPrefabs
    {
        static void RegisterGames()
        {
            MayanChief();
        }

        /// <summary>
        /// A game's view prefab: the view's component on a root, registered where the game loader finds it
        /// (the launch name is the base name its metadata launches, e.g. Chinamystery for ChinaMystery).
        /// </summary>
        public static T GameView<T>(string launchName) where T : SlotsSubView
        {
            // The game transition's logo, which bounces in while the game loads.
            Prefab.New("Prefabs/Transitions/Game/Logo_" + typeof(T).Name.Replace("SlotsSubView", "").Replace("SlotSubView", ""));
            return Prefab.New(Bundle(launchName) + "prefabs/subviews/" + launchName + "Slots").AddComponent<T>();
        }

        /// <summary>A prefab of the game's bundle.</summary>
        public static GameObject GameAsset(string game, string path)
        {
            return Prefab.New(Bundle(game) + path);
        }

        static string Bundle(string game)
        {
            return "Bundles/_games/" + game.ToLowerInvariant() + "/";
        }

        /// <summary>
        /// The machine's background (prefabs/Slots/MPF/&lt;Game&gt;SlotsBG): the normal and free-spin holders that
        /// ToggleFreeSpins swaps, the win dialogue the celebrations fill, the free-spins award plaque.
        /// </summary>
        public static GameObject Mpf(string game)
        {
            GameObject mpf = GameAsset(game, "prefabs/Slots/MPF/" + game + "SlotsBG");
            Prefab.Child(mpf, "Normal");
            Prefab.Child(mpf, "FreeSpins").SetActive(false);
            GameObject dialogue = Prefab.Child(mpf, "WinDialogue");
            Text(dialogue, "WinAmount");
            dialogue.SetActive(false);
            GameObject plaque = Prefab.Child(mpf, "FreeSpinsDialog");
            Text(plaque, "FreeSpinsNum/Tens");
            Text(plaque, "FreeSpinsNum/Ones");
            plaque.SetActive(false);
            return mpf;
        }

        /// <summary>
        /// The reels' symbol (prefabs/Slots/Reels/SlotSymbol): a blank child per symbol of the game's own art (the
        /// common ones join from their bundle), with the symbol controller; and the reel strips over the symbols.
        /// </summary>
        public static GameObject SymbolPrefab<T>(string game, IEnumerable<string> symbols) where T : SlotSymbolController
        {
            GameObject prefab = GameAsset(game, "prefabs/Slots/Reels/SlotSymbol");
            foreach (string symbol in symbols.Except(new[] { "J", "Q", "K", "A", "TEN", "NINE" }))
            {
                Symbol(Prefab.Child(prefab, symbol));
            }
            prefab.AddComponent<T>();
            ReelStrips(game, symbols);
            return prefab;
        }

        /// <summary>The game's reel strips (Reelstrips.json, "reeldata"): each reel, base and free spins, over all its symbols.</summary>
        static void ReelStrips(string game, IEnumerable<string> symbols)
        {
            string strip = "[" + string.Join(",", symbols.Select(s => "\"" + s + "\"")) + "]";
            string reels = "{\"Reels\":[" + string.Join(",", Enumerable.Repeat(strip, 5)) + "]}";
            PlayerLoop.AddResource(Bundle(game) + "Reelstrips", new TextAsset("{\"reeldata\":{\"MPFReels\":" + reels + ",\"FSReels\":" + reels + ",\"ReplaceSymbols\":{}}}"));
        }

        /// <summary>
        /// A gong (Prefabs/Slots/MPF/&lt;Game&gt;Gong), the side item that counts free spins: its bar with text and
        /// fill, edge, and the spins-awarded plaque.
        /// </summary>
        public static GameObject Gong(string game)
        {
            GameObject gong = GameAsset(game, "Prefabs/Slots/MPF/" + game + "Gong");
            gong.AddComponent<BoxCollider>();
            gong.AddComponent<ScalingButton>();
            Sprite<tk2dSlicedSprite>(gong, "Bar");
            Sprite<tk2dSlicedSprite>(gong, "Bar/FrameFill");
            Text(gong, "Bar/Text");
            Sprite(gong, "Edge");
            Sprite(gong, "SpinsAwarded/Spins");
            Text(gong, "SpinsAwarded/Text");
            Prefab.Child(gong, "SpinsAwarded").SetActive(false);
            return gong;
        }

        /// <summary>The balance bonus button (prefabs/Slots/MPF/&lt;Game&gt;BalanceButton), idle or activated.</summary>
        public static GameObject BalanceButton(string game)
        {
            GameObject button = GameAsset(game, "prefabs/Slots/MPF/" + game + "BalanceButton");
            button.AddComponent<BoxCollider>();
            button.AddComponent<ScalingButton>();
            button.AddComponent<HUDItem>();
            Children(button, "BalanceButtonActivated", "BalanceButtonIdle");
            Prefab.Child(button, "BalanceButtonActivated").SetActive(false);
            return button;
        }

        static void MayanChief()
        {
            GameView<MayanChiefSlotsSubView>("MayanChief");
            Mpf("MayanChief");
            Gong("MayanChief");
            BalanceButton("MayanChief");
            string[] symbols = { "MAN", "CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q", "J", "TEN", "NINE" };
            GameObject symbol = SymbolPrefab<MayanChiefSlotSymbolController>("MayanChief", symbols);
            // The DOOR hides a symbol: it can show any of them behind it.
            GameObject door = Prefab.Child(symbol, "DOOR");
            foreach (string name in symbols) Symbol(Prefab.Child(door, name));
            door.AddComponent<MayanChiefSlotSymbolController>();
        }
    }
}
