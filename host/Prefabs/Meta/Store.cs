// The store bundle's dialogs and widgets (served from Resources as Bundles/store/<path>): the store, too few chips for a
// spin (the low funds offer and the insufficient funds dialog), the single purchase pack, the bonus wheel of a
// bought bundle and the celebration of bought chips.
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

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
            Text(insufficient, "Body/Base/callToActionText");
            Prefab.Child(insufficient, "Body/VIPFrame");
            Dialog<InsufficientFundsDialog>(insufficient, new string[0], new[] { "NP-closeButton", "Base/NP-visitStoreButton", "Base/NP-askFriends", "Base/NP-actionButton" })
                .currencyStacks = Prefab.Child(insufficient, "CurrencyStacks");

            // The store (the chip meter's buy, the Home view's STORE card): its list of the server's bundles fills
            // ContentRoot/ItemList once the app store has answered.
            GameObject store = Store("prefabs/Dialogs/StoreDialog");
            Prefab.Child(store, "Body/Base/StoreEffectPlacement");
            Text(store, "Body/ContentRoot/SaleText");
            Prefab.Add<StoreItemList>(store, "Body/ContentRoot/ItemList");
            Prefab.Set(Dialog<StoreDialog>(store, new string[0], new[] { "NP-closeButton" }), "LPBonusBadge", Prefab.Child(store, "Body/ContentRoot/LPBonusBadge"));

            // The store's item of a bundle (its buy button and credit texts) and the decorations it is framed in.
            GameObject item = Store("prefabs/Widgets/StoreItem");
            Button(item, "BuyButton");
            foreach (string text in new[] { "BaseCredits", "BonusCreditsPercent", "CreditsTotal" })
                Text(item, text);
            foreach (string decoration in new[] { "BasicContainer", "BestValueContainer", "MostPopularContainer", "BonusSpinIcon", "DoubleXPIcon", "TripleXPIcon" })
                Store("prefabs/Widgets/" + decoration);

            GameObject pack = Store("prefabs/dialogs/SinglePurchasePackDialog");
            Prefab.Add<SpriteRenderer>(pack, "Body/NP-background");
            foreach (string part in new[] { "NP-frame", "backgroundTop", "InnerContentArea" })
                Prefab.Child(pack, "Body/" + part);
            SinglePurchasePackDialog packDialog = Dialog<SinglePurchasePackDialog>(pack, new string[0], new[] { "NP-okButton", "NP-closeButton" });
            packDialog.BuyButtonObject = Button(pack, "Body/BuyButton").gameObject;
            packDialog.TimerTextObject = Text(pack, "Body/TimerText").gameObject;
            packDialog.PriceAmountObject = Text(pack, "Body/PriceText").gameObject;
            packDialog.PackageBonusTextObject = Text(pack, "Body/BonusText").gameObject;

            GameObject success = Store("prefabs/Dialogs/SuccessfulChipPurchaseDialog");
            // Its chip stack's chips fly to the top bar's chip meter as it closes (their hit there, Awards.cs's
            // Doober_Hit_Single, rolls the meter up).
            Sprite(success, "Body/NP-ChipStack/Chip");
            Dialog<SuccessfulChipPurchaseDialog>(success, new[] { "DynamicText" }, new[] { "NP-okButton" });

            // The bonus wheel of a bought bundle: before the spin its buy button, after it the summary; its wheel
            // is built from the daily bonus bundle's parts.
            GameObject bonus = Store("prefabs/Dialogs/BonusPurchaseDialog");
            Prefab.Child(bonus, "Body/NP-backgroundTop");
            BonusPurchaseDialog wheelDialog = Dialog<BonusPurchaseDialog>(bonus, new string[0], new[] { "NP-okButton", "NP-closeButton" });
            Prefab.Set(wheelDialog, "preSpinUI", Prefab.Child(bonus, "Body/PreSpin"));
            Prefab.Set(wheelDialog, "buyButton", Button(bonus, "Body/PreSpin/BuyButton"));
            foreach (string text in new[] { "purchaseSpinTopText", "purchaseSpinInfoText", "maxMultiplierText" })
                Prefab.Set(wheelDialog, text, Text(bonus, "Body/PreSpin/" + text));
            Prefab.Set(wheelDialog, "purchaseMultiplierInfoText", Text(bonus, "Body/purchaseMultiplierInfoText"));
            Prefab.Set(wheelDialog, "postSpinUI", Prefab.Child(bonus, "Body/PostSpin"));
            Prefab.Set(wheelDialog, "chipIcon", Prefab.Child(bonus, "Body/PostSpin/ChipIcon"));
            foreach (string text in new[] { "chipPackageValueText", "multiplierTitleText", "multiplierValueText", "totalChipsValueText" })
                Prefab.Set(wheelDialog, text, Text(bonus, "Body/PostSpin/" + text));
            BonusPurchaseWheel wheel = Prefab.Add<BonusPurchaseWheel>(bonus, "Body/Wheel");
            Prefab.Set(wheel, "wheelCore", Prefab.Add<BonusPurchaseWheelCore>(bonus, "Body/Wheel/WheelCore"));
            Prefab.Set(wheelDialog, "bonusWheel", wheel);
            Prefab.New("Bundles/" + SlotsConfig.BUNDLE_DAILY_BONUS + "/prefabs/BonusSpinCenter");
        }
    }
}
