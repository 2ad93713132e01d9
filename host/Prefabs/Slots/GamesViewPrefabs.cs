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
        };

        static void RegisterGamesView()
        {
            GameObject view = Prefab.Main("prefabs/subviews/GamesView");
            GamesView games = view.AddComponent<GamesView>();
            games.m_slider = ShellPrefabs.Slider(view, "Slider");
            games.m_paginateCards = true;

            // Its Awake finds Top, Bottom and Title; a launch hides them (HideAllButBackface).
            GameObject card = Prefab.Main("prefabs/Menus/Games/SlotsGameCard");
            Children(card, "Top", "Bottom");
            Text(card, "Title");
            // A progressive game's card shows its jackpot here.
            Text(card, "Top/ProgressiveSnipe/JackpotCounter");
            card.AddComponent<BoxCollider>();
            card.AddComponent<ScalingButton>();
            card.AddComponent<SlotsGameCard>();

            foreach (string game in CardGames)
                PlayerLoop.AddResource("Bundles/_menus/_games/" + game.ToLower() + "/slotsgamecarddata", ScriptableObject.CreateInstance<SlotsGameCardData>());

            BingoConfig bingo = ScriptableObject.CreateInstance<BingoConfig>();
            bingo.BingoGameCardDecoration = PlayerLoop.NewPrefab("BingoGameCardDecoration");
            PlayerLoop.AddResource("Bundles/main/prefabs/Meta/Bingo/BingoConfig", bingo);
        }
    }
}
