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
            GameObject peacock = Game<AdornedPeacockSlotSubView>("AdornedPeacock", true, "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL");
            // Its free-spins plaque animates.
            Prefab.Child(peacock, "FreeSpinsDialog").AddComponent<Animator>();
            FreeSpinsDigits(peacock);
            // Its free-spin symbols play their own animation on a trigger's line.
            foreach (string symbol in new[] { "PEACOCK", "JEWEL" }) Prefab.Add<Animator>(Registered("AdornedPeacock", "prefabs/Slots/Reels/SlotSymbol"), symbol);
            GameObject bull = Game<BullMysterySlotSubView>("BullMystery", true, "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE");
            // Its free-spin count's digits are sprites.
            foreach (string digit in new[] { "Tens", "Ones" }) Sprite(bull, "FreeSpinsDialog/Banner/FreeSpinsNum/" + digit).gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            Prefab.Child(bull, "SuperFreeSpins").SetActive(false);
            GameObject multiplier = GameAsset("BullMystery", "prefabs/Slots/MPF/SuperFreeSpinsMultiplier");
            Text(multiplier, "Text");
            Children(multiplier, "8x", "18x", "28x");
            Game<ChinaMysterySlotsSubView>("ChinaMystery", true, "J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE", "WOMAN");
            Children(Game<ChinaShoresSlotSubView>("ChinaShores", true, "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "BALL", "POT", "TURTLE", "MARK", "PANDA"), "CenterReelHighlight01", "CenterReelHighlight02", "CenterReelHighlight03");
            string[] dragonPhoenix = { "NINE", "TEN", "J", "Q", "K", "A", "PHOENIX", "MARK", "BASKET", "INGOTS", "TURTLE", "KOI", "DRAGON" };
            Texts(Game<DragonPhoenixSlotSubView>("DragonPhoenix", false, dragonPhoenix), "FreeSpinsDialog/DialogAnchor/FreeSpinsNum/Tens", "FreeSpinsDialog/DialogAnchor/FreeSpinsNum/Ones");
            // A sixth strip (Reel5) for its giant reel.
            ReelStrips("DragonPhoenix", dragonPhoenix, 6);
            Prefab.Child(Registered("DragonPhoenix", "prefabs/Slots/MPF/DragonPhoenixSlotsBG"), "FireballToss");
            GameObject giant = Symbols(GameAsset("DragonPhoenix", "prefabs/Slots/Reels/GiantSlotSymbol"), "DragonPhoenix");
            giant.AddComponent<SlotSymbolController>();
            // Its large symbols land in front of the reels with their own animation.
            foreach (GameObject symbol in new[] { Registered("DragonPhoenix", "prefabs/Slots/Reels/SlotSymbol"), giant })
                foreach (string large in new[] { "PHOENIX", "DRAGON" }) symbol.transform.Find(large).gameObject.AddComponent<Animator>();
            Sprite(GameAsset("DragonPhoenix", "Prefabs/Slots/Reels/Background"), "");
            Children(Game<FlyingFortuneSlotsSubView>("FlyingFortune", false, "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER"), "Normal/Dragon/Frame/Head", "Normal/Dragon/DragonFrameHeadEffects");
            Inner("FlyingFortune");
            CopyPasteFrames("FlyingFortune");
            Children(GameAsset("FlyingFortune", "Prefabs/Slots/Reels/TallDragon"), "SymbolStack");
            Game<LionFestivalSlotsSubView>("LionFestival", true, "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", "PAGODA", "FIRECRACKER", "DRUM", "LIONHEAD");
            Game<LionFestivalProgressiveSlotsSubView>("LionFestivalProgressive", true, "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", "PAGODA", "FIRECRACKER", "DRUM", "LIONHEAD");
            // Their wild and free-spin symbols hold their art in a Symbol child, which a win's fade hides.
            foreach (string game in new[] { "LionFestival", "LionFestivalProgressive" })
                foreach (string symbol in new[] { "LIONHEAD", "PAGODA" }) Sprite(Registered(game, "prefabs/Slots/Reels/SlotSymbol"), symbol + "/Symbol");
            GameObject magic = Game<MagnifyingMagicSlotSubView>("MagnifyingMagic", false, "NINE", "TEN", "J", "Q", "K", "A", "WOMAN", "POCKETWATCH", "WANDANDGLOVES", "BOOK", "LOCKANDKEY", "BOTTLE", "DOVE", "WOMANFULLLENGTH_0", "WOMANFULLLENGTH_1", "WOMANFULLLENGTH_2", "WOMANFULLLENGTH_3");
            Texts(magic, "FreeSpinsDialog/DialogAnchor/FreeSpinsNum/Tens", "FreeSpinsDialog/DialogAnchor/FreeSpinsNum/Ones", "WinDialog/WinAmount");
            // Its free spins' topper: a symbol a spin, lit while its spin is to come, blacked out once it has vanished.
            foreach (string symbol in new[] { "9", "10", "J", "Q", "K", "A", "BOTTLE", "LOCKANDKEY", "BOOK", "WANDANDGLOVES", "POCKETWATCH", "WOMAN" })
                Children(magic, "FreeSpins/Topper/" + symbol + "/BlackSquare", "FreeSpins/Topper/" + symbol + "/Active");
            Sprite(Game<MaskedBallNightsSlotsSubView>("MaskedBallNights", false, "NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN"), "FSMsg");
            // Its symbols' sparkle, lit on the scatter's symbols of a free-spin trigger.
            foreach (Transform symbol in Registered("MaskedBallNights", "prefabs/Slots/Reels/SlotSymbol").transform) Prefab.Child(symbol.gameObject, "gemSparkle_FX").SetActive(false);
            // Its DIAMOND's gem, which spins while the DIAMOND celebrates.
            Prefab.Add<Animator>(Registered("MaskedBallNights", "prefabs/Slots/Reels/SlotSymbol"), "DIAMOND/gem").gameObject.SetActive(false);
            Prefab.Child(Registered("MaskedBallNights", "prefabs/Slots/MPF/MaskedBallNightsSlotsBG"), "smoke_PS");
            GameObject roundel = GameAsset("MaskedBallNights", "Prefabs/Slots/MPF/MaskedBallNightsRoundel");
            roundel.AddComponent<BoxCollider>();
            roundel.AddComponent<ScalingButton>();
            Symbols(Prefab.Child(roundel, "FramePivot/Symbols"), "MaskedBallNights");
            Prefab.Child(roundel, "FramePivot/Frame");
            Children(GameAsset("MaskedBallNights", "Prefabs/FX/gem"), "gemSparkle_FX");
            GameAsset("MaskedBallNights", "Prefabs/FX/crow_PS");
            Game<OpulentPhoenixSlotSubView>("OpulentPhoenix", false, "PHOENIX_0", "PHOENIX_1", "PHOENIX_2", "PHOENIX_3", "PHOENIX_4", "PHOENIX_5", "PHOENIX_6", "WOMAN", "DRAGON", "VASE", "FAN", "HAIRPIN", "A", "K", "Q", "J", "TEN", "NINE", "SUN");
            Children(Registered("OpulentPhoenix", "prefabs/Slots/MPF/OpulentPhoenixSlotsBG"), "FreeSpinsDialog/5", "FreeSpinsDialog/10", "FreeSpinsDialog/15", "FreeSpinsDialog/20");
            GameObject phoenix = Registered("OpulentPhoenix", "prefabs/Slots/Reels/SlotSymbol");
            Symbol(Prefab.Child(phoenix, "INNER"));
            Children(phoenix, "Frame/Top", "Frame/Middle", "Frame/Bottom");
            Prefab.Child(phoenix, "Frame").SetActive(false);
            GameAsset("OpulentPhoenix", "prefabs/Slots/Reels/PhoenixTopper").AddComponent<Animator>();
            GameAsset("OpulentPhoenix", "prefabs/Effects/FiveOfAKindEffect");
            FreeSpinsPlaque(Game<RichesWithDaikokuSlotSubView>("RichesWithDaikoku", false, "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN"));
            FreeSpinsPlaque(Game<RichesDaikokuProgressiveSlotSubView>("RichesDaikokuProgressive", false, "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN"));
            foreach (string game in new[] { "RichesWithDaikoku", "RichesDaikokuProgressive" })
            {
                FullReelSymbols(game, "SHIP");
                // Its free spins' winning MAN plays the full-reel symbol's sun transition.
                Prefab.Add<Animator>(Registered(game, "FX/FullReelSymbol"), "MAN/SymbolTransition");
            }
            string[] rioDreams = { "WOMAN", "HAT", "NECKLACE", "DRUMS", "SHAKERS", "JEWEL", "A_INNER", "K_INNER", "Q_INNER", "J_INNER", "TEN_INNER", "NINE_INNER", "WOMAN_INNER", "SHAKERS_INNER", "DRUMS_INNER", "NECKLACE_INNER", "HAT_INNER", "A", "K", "Q", "J", "TEN", "NINE" };
            // Its free-spins plaque shows the child of its count named after the spins awarded.
            Children(Game<RioDreamsSlotsSubView>("RioDreams", false, rioDreams.Concat(new[] { "WOMAN_0", "WOMAN_1", "WOMAN_2", "WOMAN_3", "WOMAN_4" }).ToArray()), "FreeSpinsDialog/FreeSpinsNum/10");
            // Its strips hold the server's symbols; the stacked woman's parts (WOMAN_n) are the view's own.
            ReelStrips("RioDreams", rioDreams);
            FreeSpinsPlaque(Game<SolsticeCelebrationSlotSubView>("SolsticeCelebration", false, "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER", "WOMAN"));
            FullReelSymbols("SolsticeCelebration", "WOMAN");
            FreeSpinsDigits(Game<SparklingNightlifeSlotSubView>("SparklingNightlife", true, "DOLLAR", "GOLD", "ROULETTE", "DICE", "CARDS", "A", "K", "Q", "J", "TEN", "NINE", "DIAMOND", "WOMAN", "INNER"));
            Inner("SparklingNightlife");
            // Its gong is a roundel that animates the spins awarded; its free-spins plaque animates too.
            GameObject sparkling = Registered("SparklingNightlife", "Prefabs/Slots/MPF/SparklingNightlifeGong");
            sparkling.AddComponent<Animator>();
            Children(sparkling, "Roundel/SpinsAwarded/5", "Roundel/SpinsAwarded/10", "Roundel/SpinsAwarded/15");
            Prefab.Child(Registered("SparklingNightlife", "prefabs/Slots/MPF/SparklingNightlifeSlotsBG"), "FreeSpinsDialog").AddComponent<Animator>();
            CopyPasteFrames("SparklingNightlife");
            Game<WildAztecSlotsSubView>("WildAztec", false, "MAN", "STATUE", "STAFF", "NECKLACE", "KNIFE", "A", "K", "Q", "J", "TEN", "NINE", "MASK", "MANWITHMASK");
            // Its free-spins plaque (as OpulentPhoenix's) shows a child named after the spins awarded.
            Children(Registered("WildAztec", "prefabs/Slots/MPF/WildAztecSlotsBG"), "FreeSpinsDialog/5", "FreeSpinsDialog/10", "FreeSpinsDialog/15", "FreeSpinsDialog/20");
            Frame("WildAztec", "prefabs/Slots/Reels/StaticBonusFrame");
            Frame("WildAztec", "prefabs/Slots/Reels/BonusFrame");
            // The highlight that a five-of-a-kind celebration lights on a reel's symbol (its art has its own, which
            // FlyingFortune's lights first): added last, so no loop above over a symbol's children takes it for a symbol.
            foreach (GameObject symbol in CardGames.Select(game => Registered(game, "prefabs/Slots/Reels/SlotSymbol")).Where(symbol => symbol != null))
                Prefab.Child(symbol, "SymbolHighlightEffectCM").SetActive(false);
        }

        /// <summary>
        /// A game's view and what every game's view loads: its background, its blank symbols and reel strips and,
        /// where the game has them, its gong and balance bonus button. The background, for the game's own parts.
        /// </summary>
        public static GameObject Game<T>(string game, bool gongAndBalance, params string[] symbols) where T : SlotsSubView
        {
            string launch = game == "ChinaMystery" ? "Chinamystery" : game == "MaskedBallNights" ? "Maskedballnights" : game;
            GameView<T>(launch);
            // The games whose views read their symbols' controller as the one that can show a symbol inside another.
            if (new[] { "AdornedPeacock", "FlyingFortune", "RichesWithDaikoku", "RichesDaikokuProgressive", "RioDreams", "SolsticeCelebration" }.Contains(game))
                SymbolPrefab<MayanChiefSlotSymbolController>(game, symbols);
            else
                SymbolPrefab<SlotSymbolController>(game, symbols);
            if (gongAndBalance)
            {
                Gong(game);
                BalanceButton(game);
            }
            return Mpf(game);
        }

        /// <summary>
        /// A game view's free-spins dialog: its count's tens and ones and the win's amount, and its plaque's child of
        /// the count named after the spins awarded, which the plaque shows.
        /// </summary>
        static void FreeSpinsPlaque(GameObject view)
        {
            Texts(view, "FreeSpinsDialog/DialogAnchor/FreeSpinsNum/Tens", "FreeSpinsDialog/DialogAnchor/FreeSpinsNum/Ones", "WinDialog/WinAmount");
            Children(view, "FreeSpinsDialog/DialogAnchor/FreeSpinsNum/10");
        }

        /// <summary>Texts (a free-spin count's digits, with the renderer their fade reads; a win amount) at the paths below the parent.</summary>
        static void Texts(GameObject parent, params string[] paths)
        {
            foreach (string path in paths) Text(parent, path).gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        }

        /// <summary>The free-spins plaque's count as a child per digit under its Hundreds, Tens and Ones, of which the game shows the one named after the digit.</summary>
        static void FreeSpinsDigits(GameObject view)
        {
            foreach (string place in new[] { "Hundreds", "Tens", "Ones" })
                for (int n = 0; n < 10; n++) Prefab.Child(view, "FreeSpinsDialog/FreeSpinsBanner/FreeSpinsNum/" + place + "/" + n);
        }

        /// <summary>
        /// The symbol inside the game's symbol (INNER), which can show any symbol behind it; a symbol's background
        /// (prefabs/Slots/Reels/BG) for the games that lay one behind each.
        /// </summary>
        static void Inner(string game)
        {
            GameObject symbol = Registered(game, "prefabs/Slots/Reels/SlotSymbol");
            GameObject inner = Prefab.Child(symbol, "INNER");
            foreach (Transform child in symbol.transform)
            {
                if (child.gameObject != inner) Symbol(Prefab.Child(inner, child.name));
            }
            inner.AddComponent<MayanChiefSlotSymbolController>();
        }

        /// <summary>A blank child per symbol of the game's symbol (a giant or full-reel symbol shows them too).</summary>
        static GameObject Symbols(GameObject prefab, string game)
        {
            foreach (Transform symbol in Registered(game, "prefabs/Slots/Reels/SlotSymbol").transform)
            {
                if (symbol.name != "INNER") Symbol(Prefab.Child(prefab, symbol.name));
            }
            return prefab;
        }

        /// <summary>The reels' frames (source, others, the copy-paste reel's) with their effects, for the copy-paste games.</summary>
        static void CopyPasteFrames(string game)
        {
            foreach (string frame in new[] { "SourceFrame", "Frame", "CopyPasteFrame" }) Frame(game, "prefabs/Slots/Reels/" + frame);
        }

        static void Frame(string game, string path)
        {
            Children(GameAsset(game, path), "FrameEffects/NormalModeIdle", "FrameEffects/NormalModeCopyPaste", "FrameEffects/FreeSpinModeIdle", "FrameEffects/FreeSpinModeCopyPaste");
        }

        /// <summary>
        /// The games whose symbols sit on a background (prefabs/Slots/Reels/BG) and whose reels show a full-reel
        /// symbol (FX/FullReelSymbol, its highlight and the tall symbol's transition).
        /// </summary>
        static void FullReelSymbols(string game, string tall)
        {
            Inner(game);
            Sprite(GameAsset(game, "prefabs/Slots/Reels/BG"), "");
            GameObject full = Symbols(GameAsset(game, "FX/FullReelSymbol"), game);
            Children(full, "SymbolHighlightEffectCM", tall + "/ShipHighlight", tall + "/SymbolTransition", tall + "/NecklaceSparkle", "SymbolTransition/FullReelSprite");
            full.AddComponent<SlotSymbolController>();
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

        /// <summary>A prefab of the game's bundle built before.</summary>
        static GameObject Registered(string game, string path)
        {
            return (GameObject)Resources.Load(Bundle(game) + path);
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
            Texts(plaque, "FreeSpinsNum/Tens", "FreeSpinsNum/Ones");
            plaque.SetActive(false);
            return mpf;
        }

        /// <summary>
        /// The reels' symbol (prefabs/Slots/Reels/SlotSymbol): a blank child per symbol of the game (a view that loads
        /// the common symbols' bundle adds them again), with the symbol controller; and the reel strips over the symbols.
        /// </summary>
        public static GameObject SymbolPrefab<T>(string game, IEnumerable<string> symbols) where T : SlotSymbolController
        {
            GameObject prefab = GameAsset(game, "prefabs/Slots/Reels/SlotSymbol");
            foreach (string symbol in symbols)
            {
                Symbol(Prefab.Child(prefab, symbol));
            }
            prefab.AddComponent<T>();
            ReelStrips(game, symbols);
            return prefab;
        }

        /// <summary>The game's reel strips (Reelstrips.json, "reeldata"): each reel, base and free spins, over all its symbols.</summary>
        static void ReelStrips(string game, IEnumerable<string> symbols, int count = 5)
        {
            string strip = "[" + string.Join(",", symbols.Select(s => "\"" + s + "\"")) + "]";
            string reels = "{\"Reels\":[" + string.Join(",", Enumerable.Repeat(strip, count)) + "]}";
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
