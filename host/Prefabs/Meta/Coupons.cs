// The side menu's coupon button, the coupon and video bonus dialogs, the generic error dialog and the chip effects
// the coupon's success shows.
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static readonly string[] TitleAndMessage = { "NP-titleText", "NP-messageText" };

        static void RegisterCoupons()
        {
            // The side menu's coupon button (in the shell's MainMenu prefab): it sends its menu OnCouponButtonPressed.
            GameObject menu = ((GameObject)Resources.Load("Bundles/main/prefabs/widgets/MainMenu")).transform.Find("MenuUI").gameObject;
            ScalingButton couponButton = Button(menu, "Slider/anchor/ui/CouponButton");
            couponButton.targetObject = menu;
            couponButton.messageName = "OnCouponButtonPressed";
            // The menu's Awake stacks its other buttons down from the grip (Facebook, settings, messages, a step of 188
            // each from -232) but not this one: it is saved one step below the messages button, on screen as the menu opens.
            couponButton.transform.localPosition = new Vector3(0f, -796f, 0f);

            GameObject coupon = Prefab.Main("prefabs/Dialogs/MobileCouponDialog");
            Field(coupon, "Body/NP-couponCode");
            Dialog<MobileCouponDialog>(coupon, new[] { "CouponDescText" }, new[] { "NP-redeemBtn", "NP-closeButton" });

            GameObject success = Prefab.Main("prefabs/Dialogs/CouponRedeemedSuccessfullyDialog");
            Prefab.Add<ChipStack>(success, "Body/ChipStack");
            Prefab.Child(success, "Body/LoyaltyStack");
            Dialog<CouponRedeemedSuccessfullyDialog>(success, new[] { "NP-titleText", "NP-messageText", "ChipText", "LoyaltyText" }, new[] { "NP-okButton" });
            foreach (string effect in new[] { "StarBurst", "ShiningStar", "ChipPurchaseEffect" })
                Prefab.New("Prefabs/Widgets/" + effect);

            Dialog<Dialog>(Prefab.Main("prefabs/Dialogs/CouponErrorDialog"), TitleAndMessage, new[] { "NP-okButton" });
            Dialog<Dialog>(Prefab.Main("prefabs/Dialogs/GenericError"), TitleAndMessage, new[] { "NP-okButton", "NP-closeButton" });

            GameObject video = Prefab.Main("prefabs/Dialogs/VideoBonusDialog");
            Dialog<VideoBonusDialog>(video, new string[0], new[] { "NP-okButton", "NP-cancelButton" }).RewardInfo = Prefab.Child(video, "Body/RewardInfo");
            Text(video, "Body/RewardInfo/Text");
        }
    }
}
