// The cross-promo screens: the dialog a card opens (its url button opens the store page), the cross-promo view's
// menu card, and the card data of the cross-promo bundles the home view names (plain defaults).
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static void RegisterCrossPromo()
        {
            Dialog<CrossPromoDialog>(Prefab.Main("prefabs/Dialogs/CrossPromoDialog"), new[] { "NP-titleText" }, new[] { "urlButton", "NP-closeButton" });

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
