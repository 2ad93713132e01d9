// The lobby's Home view and what it builds from the main bundle (see Prefab.cs): its card slider with the
// Home cards, the side buttons and page indicator, and the HUD it shows (Shell/HudPrefabs.cs).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class ShellPrefabs
    {
        static void RegisterHome()
        {
            GameObject home = Prefab.Main("prefabs/subviews/HomeView");
            Slider slider = Slider(home, "Slider");
            HomeView view = home.AddComponent<HomeView>();
            view.m_slider = slider;
            view.m_paginateCards = true;

            GameObject card = Prefab.Main("prefabs/Menus/Home/HomeCardV2");
            Text(card, "Title");
            card.AddComponent<BoxCollider>();
            card.AddComponent<ScalingButton>();
            card.AddComponent<HomeCardV2>();

            GameObject sides = Prefab.Main("prefabs/widgets/CardSliderSideButtons");
            Button<ScalingButton>(sides, "RightButtonContainer/Button");
            Button<ScalingButton>(sides, "LeftButtonContainer/Button");
            // at the screen's sides, clear of the cards
            Prefab.Child(sides, "RightButtonContainer").transform.localPosition = new Vector3(900f, 0f, 0f);
            Prefab.Child(sides, "LeftButtonContainer").transform.localPosition = new Vector3(-900f, 0f, 0f);

            GameObject indicator = Prefab.Main("prefabs/widgets/CardSliderPageIndicator");
            tk2dTextMesh activeDot = Text(indicator, "ActiveDot");
            GameObject inactiveDots = Prefab.Child(indicator, "InactiveDots");
            CardSliderPageIndicator pages = indicator.AddComponent<CardSliderPageIndicator>();
            pages.activeDot = activeDot;
            Prefab.Set(pages, "inactiveDotsObject", inactiveDots);

            GameObject dot = Prefab.Main("prefabs/widgets/CardSliderInactiveDot");
            ScalingButton dotButton = Button<ScalingButton>(dot, "Button");
            Prefab.Set(dot.AddComponent<PageIndicatorButton>(), "button", dotButton);
        }

        /// <summary>A slider as its Awake finds its parts: the moving anchor/ui and the collider it is dragged by.</summary>
        internal static Slider Slider(GameObject parent, string path)
        {
            GameObject slider = Prefab.Child(parent, path);
            Prefab.Child(slider, "anchor/ui");
            Prefab.Add<BoxCollider>(slider, "collider");
            return slider.AddComponent<Slider>();
        }
    }
}
