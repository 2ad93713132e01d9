// The slot games' paytables: each game's PaytableDialog (in its bundle, _games/<game>), which lays one main
// PaylineCard a page of PaylineDisplay diagrams, and the slider dialogs' arrow buttons.
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class MachinePrefabs
    {
        /// <summary>The games whose view opens its own bundle's PaytableDialog.</summary>
        static readonly string[] PaytableGames =
        {
            "AdornedPeacock", "BullMystery", "ChinaMystery", "ChinaShores", "DragonPhoenix", "FlyingFortune", "LionFestival", "LionFestivalProgressive",
            "MagnifyingMagic", "MayanChief", "OpulentPhoenix", "RichesWithDaikoku", "RichesDaikokuProgressive", "RioDreams",
            "SolsticeCelebration", "SparklingNightlife", "WildAztec",
        };

        static void RegisterPaytable()
        {
            foreach (string game in PaytableGames)
                SliderDialog<PaytableDialog>(InBundle("_games/" + game.ToLowerInvariant(), "prefabs/Paytable/PaytableDialog"));
            // MaskedBallNights' view names its dialog's game as a GarvetraPaytable's.
            SliderDialog<GarvetraPaytable>(InBundle("_games/maskedballnights", "prefabs/Paytable/PaytableDialog"));

            Prefab.Add<PaytablePaylines>(Prefab.Main("prefabs/Paytable/PaylineCard"), "Paylines");
            GameObject line = Prefab.Main("prefabs/Paytable/PaylineDisplay");
            for (int column = 0; column < 5; column++)
                SlotPrefabs.Sprite(line, "Rows/Row0/Square" + column);
            line.AddComponent<PaytablePaylineDisplay>().PaylineNumber = SlotPrefabs.Text(line, "Number");

            // The arrows turn the slider dialog's pages (its LeftButtonPressed / RightButtonPressed).
            foreach (string side in new[] { "Left", "Right" })
                foreach (string arrow in new[] { "NP-" + side.ToLowerInvariant() + "Button", "Web" + side + "Button" })
                {
                    GameObject button = Prefab.Main("prefabs/widgets/" + arrow);
                    button.AddComponent<BoxCollider>();
                    button.AddComponent<ScalingButton>().messageName = side + "ButtonPressed";
                }
        }

        /// <summary>A slider dialog: its body's frame (the mask's parent) and the slider of cards (Body/Cards/anchor/ui).</summary>
        static T SliderDialog<T>(GameObject dialog) where T : SliderDialog
        {
            Prefab.Child(dialog, "Body/NP-frame");
            Prefab.Add<BoxCollider>(dialog, "Body/Cards/collider");
            Prefab.Child(dialog, "Body/Cards/anchor/ui");
            // The close button that the dialog's Awake finds by name and closes it through.
            SlotPrefabs.Button<ScalingButton>(dialog, "Body/NP-closeButton");
            T component = dialog.AddComponent<T>();
            component.slider = Prefab.Add<Slider>(dialog, "Body/Cards");
            return component;
        }
    }
}
