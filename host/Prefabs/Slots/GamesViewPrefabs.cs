// The lobby's games view (see Prefab.cs), which the Home view's GAMES card opens: a card slider whose cards
// (prefabs/Menus/Games/SlotsGameCard) are the lite config's games, each with its card bundle's data
// (_menus/_games/<game>/slotsgamecarddata, blank art); a card's press opens its game. The main bundle's bingo config
// (plain defaults) holds the decoration that a card of a game with a bingo event on shows.
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class SlotPrefabs
    {
        /// <summary>The games of the lite config's cards, whose card bundles the client manifest names.</summary>
        static readonly string[] CardGames =
        {
            "MayanChief", "AdornedPeacock", "BullMystery", "ChinaMystery", "ChinaShores", "DragonPhoenix", "FlyingFortune",
            "LionFestival", "LionFestivalProgressive", "MagnifyingMagic", "MaskedBallNights", "OpulentPhoenix",
            "RichesWithDaikoku", "RichesDaikokuProgressive", "RioDreams", "SolsticeCelebration", "SparklingNightlife", "WildAztec",
            "GoldenLanterns",
        };

        static void RegisterGamesView()
        {
            CardsView<GamesView>("prefabs/subviews/GamesView");
            GameCard<SlotsGameCard>("prefabs/Menus/Games/SlotsGameCard");
            foreach (string game in CardGames)
                CardData(game);

            BingoConfig bingo = ScriptableObject.CreateInstance<BingoConfig>();
            bingo.BingoGameCardDecoration = PlayerLoop.NewPrefab("BingoGameCardDecoration");
            PlayerLoop.AddResource("Bundles/main/prefabs/Meta/Bingo/BingoConfig", bingo);
        }

        /// <summary>A view of the main bundle whose slider pages its cards.</summary>
        internal static T CardsView<T>(string path) where T : CardSliderView
        {
            GameObject view = Prefab.Main(path);
            T cards = view.AddComponent<T>();
            cards.m_slider = ShellPrefabs.Slider(view, "Slider");
            cards.m_paginateCards = true;
            return cards;
        }

        /// <summary>A game card of the main bundle.</summary>
        internal static T GameCard<T>(string path) where T : SlotsGameCard
        {
            // Its Awake finds Top, Bottom and Title; a launch hides them (HideAllButBackface).
            GameObject card = Prefab.Main(path);
            Children(card, "Top", "Bottom");
            Text(card, "Title");
            // A progressive game's card shows its jackpot here.
            Text(card, "Top/ProgressiveSnipe/JackpotCounter");
            card.AddComponent<BoxCollider>();
            card.AddComponent<ScalingButton>();
            return card.AddComponent<T>();
        }

        /// <summary>A game's card bundle (_menus/_games/&lt;game&gt;): its card data, art blank.</summary>
        internal static void CardData(string game)
        {
            PlayerLoop.AddResource("Bundles/_menus/_games/" + game.ToLower() + "/slotsgamecarddata", ScriptableObject.CreateInstance<SlotsGameCardData>());
        }
    }
}
