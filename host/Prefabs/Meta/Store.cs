// The store bundle's dialogs (served from Resources as Bundles/store/<path>): too few chips for a spin (the low funds
// offer and the insufficient funds dialog), the single purchase pack and the bonus wheel of a bought bundle.
using UnityEngine;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static GameObject Store(string path)
        {
            return Prefab.New("Bundles/store/" + path);
        }

        static void RegisterStore()
        {
            GameObject lowFunds = Store("prefabs/Dialogs/LowFundsDialog");
            LowFundsDialog offer = Dialog<LowFundsDialog>(lowFunds, new string[0], new[] { "NP-closeButton" });
            offer.visitStoreButton = Button(lowFunds, "Body/VisitStore");
            offer.buyButton = Button(lowFunds, "Body/Bundle/Buy");
            offer.BundleGameObject = Prefab.Child(lowFunds, "Body/Bundle");
            offer.BaseBundleAmount = Text(lowFunds, "Body/Bundle/Base");
            offer.BonusPercentage = Text(lowFunds, "Body/Bundle/Bonus");
            offer.TotalBundleAmount = Text(lowFunds, "Body/Bundle/Total");
            offer.TotalBundleCost = Text(lowFunds, "Body/Bundle/Cost");

            GameObject insufficient = Store("prefabs/Dialogs/InsufficientFundsDialog");
            Text(insufficient, "Body/Base/NP-visitStoreButton/TimerAlertBanner/AlertCountText");
            Prefab.Add<TimerAlertBanner>(insufficient, "Body/Base/NP-visitStoreButton/TimerAlertBanner");
            Text(insufficient, "Body/Base/NP-actionButton/Text");
            Text(insufficient, "Body/Base/callToActionText");
            Prefab.Child(insufficient, "Body/VIPFrame");
            Dialog<InsufficientFundsDialog>(insufficient, new string[0], new[] { "NP-closeButton", "Base/NP-visitStoreButton", "Base/NP-askFriends", "Base/NP-actionButton" })
                .currencyStacks = Prefab.Child(insufficient, "CurrencyStacks");

            GameObject pack = Store("prefabs/dialogs/SinglePurchasePackDialog");
            Prefab.Add<SpriteRenderer>(pack, "Body/NP-background");
            foreach (string part in new[] { "NP-frame", "backgroundTop", "InnerContentArea" })
                Prefab.Child(pack, "Body/" + part);
            SinglePurchasePackDialog packDialog = Dialog<SinglePurchasePackDialog>(pack, new string[0], new[] { "NP-okButton", "NP-closeButton" });
            packDialog.BuyButtonObject = Button(pack, "Body/BuyButton").gameObject;
            packDialog.TimerTextObject = Text(pack, "Body/TimerText").gameObject;
            packDialog.PriceAmountObject = Text(pack, "Body/PriceText").gameObject;
            packDialog.PackageBonusTextObject = Text(pack, "Body/BonusText").gameObject;
        }
    }
}
