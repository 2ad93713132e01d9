// The cross-promo screens: the cross-promo view (a card slider) and its menu card, the dialog a card opens (its url
// button opens the store page), and the card data of the cross-promo bundles the home view names (plain defaults).
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static void RegisterCrossPromo()
        {
            Dialog<CrossPromoDialog>(Prefab.Main("prefabs/Dialogs/CrossPromoDialog"), new[] { "NP-titleText" }, new[] { "urlButton", "NP-closeButton" });

            GameObject view = Prefab.Main("prefabs/subviews/CrossPromoView");
            CrossPromoMenuView slides = view.AddComponent<CrossPromoMenuView>();
            slides.m_slider = ShellPrefabs.Slider(view, "Slider");
            slides.m_paginateCards = true;

            GameObject card = Prefab.Main("prefabs/Menus/CrossPromo/CrossPromoMenuCard");
            Prefab.Child(card, "Top");
            Text(card, "Title");
            card.AddComponent<CrossPromoMenuCard>();
            card.AddComponent<BoxCollider>();
            card.AddComponent<ScalingButton>();

            foreach (string game in new[] { "MyVegas", "PopSlots" })
                PlayerLoop.AddResource("Bundles/_menus/_crosspromo/" + game + "/crosspromomenucarddata", ScriptableObject.CreateInstance<CrossPromoMenuCardData>());
        }
    }
}
