// The rewards screens: the reward purchase dialog with its panes, the notice of too little loyalty, the cancel
// dialog, the mask the purchase dialog clips its scrolling text with, and the loyalty doober of a refund.
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        /// <summary>
        /// Registers each child path before adding the component that reads it. The dialog's own
        /// component goes on last, once every pane under the scroller exists.
        /// </summary>
        static void RegisterRewards()
        {
            GameObject dialog = Prefab.Main("prefabs/Rewards/RewardPurchaseDialogShell");
            Text(dialog, "Body/SharedShell/RewardNameText");
            Text(dialog, "Body/SharedShell/RewardLocationText");
            Prefab.Add<MeshRenderer>(dialog, "Body/SharedShell/RewardImage/RewardImagePlane");
            Prefab.Child(dialog, "Body/InnerTextScrollArea/InnerTextBackground");
            // Ends in a slash so it joins with the child names below into one path.
            const string shell = "Body/RewardDescAndTermsOverviewShell/";
            Widget<GameObjectCheckbox>(dialog, shell + "AcceptTerms/NP-acceptTermsCheckbox");
            Sprite(dialog, shell + "LevelLockInfo/VIPIcon").gameObject.AddComponent<VIPIcon>();
            Text(dialog, shell + "LevelLockInfo/VIPIcon/LevelText");
            Sprite(dialog, shell + "LevelLockInfo/NextButtonLockIcon");
            Sprite(dialog, shell + "LevelLockInfo/BuyButtonLockIcon");
            Button(dialog, shell + "NP-nextButton");
            Button(dialog, shell + "SoldOutButton");
            Button(dialog, "Body/RewardPurchaseShell/BuyButton");
            Button(dialog, "Body/PurchaseConfirmedShell/NP-walletButton");
            Button(dialog, "Body/RewardFullDescAndTermsShell/NP-backButton");

            // The scroller and its panes, each pane linked to it.
            Slider slider = ShellPrefabs.Slider(dialog, "Body/InnerTextScrollArea/Slider");
            // All five panes are children of the slider's "anchor/ui" object.
            GameObject ui = Prefab.Child(slider.gameObject, "anchor/ui");
            const string content = "RewardDescAndTermsOverviewContent/CenteredAnchor/Content/";
            Text(ui, content + "Description/RewardShortDescText");
            Link(ui, content + "Description/NP-fullRewardDescLink");
            Text(ui, content + "Redemption/RedemptionPeriodText");
            Link(ui, content + "RewardTerms/NP-rewardTermsAndCondLink");
            // The field is named as a string, so it must match the field in the pane class. Only
            // the overview, full description and terms panes get the slider.
            Prefab.Set(Prefab.Add<RewardDescAndTermsOverviewContent>(ui, "RewardDescAndTermsOverviewContent"), "m_parentShellSlider", slider);
            // The three entry fields are registered before the pane that holds them.
            foreach (string field in new[] { "NP-emailInputText", "NP-firstNameInputText", "NP-lastNameInputText" })
                Field(ui, "RewardUserDataEntryContent/" + field);
            Prefab.Add<RewardUserDataEntryContent>(ui, "RewardUserDataEntryContent");
            Text(ui, "RewardPurchaseConfirmedContent/CodeText");
            Text(ui, "RewardPurchaseConfirmedContent/ExpirationText");
            Prefab.Add<RewardPurchaseConfirmedContent>(ui, "RewardPurchaseConfirmedContent");
            Text(ui, "RewardFullDescContent/FullRewardDescText");
            Link(ui, "RewardFullDescContent/NP-moreInfoLink");
            Text(ui, "RewardFullDescContent/MoreInfoText");
            Prefab.Set(Prefab.Add<RewardFullDescContent>(ui, "RewardFullDescContent"), "m_parentShellSlider", slider);
            Text(ui, "RewardTermsContent/RewardTermsText");
            Link(ui, "RewardTermsContent/NP-myVEGASTermsAndCondLink");
            Prefab.Set(Prefab.Add<RewardTermsContent>(ui, "RewardTermsContent"), "m_parentShellSlider", slider);
            dialog.AddComponent<RewardPurchaseDialogShell>();

            // Text paths come first, then button paths. The insufficient loyalty dialog uses the
            // shared title and message paths.
            Dialog<InsufficientLoyaltyDialog>(Prefab.Main("prefabs/Dialogs/InsufficientLoyaltyDialog"), TitleAndMessage, new[] { "NP-okButton", "NP-closeButton" });
            Dialog<CancelRewardDialog>(Prefab.Main("prefabs/Dialogs/CancelRewardDialog"), new[] { "NP-messageText" }, new[] { "NP-okButton", "NP-cancelButton", "NP-closeButton" });

            GameObject mask = Prefab.Main("Prefabs/Dialogs/DialogMask");
            // The four edges of the mask, each a bare child with no component.
            foreach (string side in new[] { "TopMask", "BottomMask", "LeftMask", "RightMask" })
                Prefab.Child(mask, side);

            GameObject doober = Prefab.Main("prefabs/widgets/Loyalty_Return");
            // The doober's emitter and fly behaviour go on the root. The three effects are
            // separate prefabs of the main bundle.
            doober.AddComponent<ParticleEmitter>();
            doober.AddComponent<LoyaltyChipsFly>();
            foreach (string effect in new[] { "Loyalty_Doober_Starting_Burst", "Loyalty_Doober_Hit", "LoyaltyMeterEffect" })
                Prefab.Main("prefabs/widgets/" + effect);
        }

        /// <summary>A link (HyperLinkText) with its text.</summary>
        static HyperLinkText Link(GameObject parent, string path)
        {
            // The label is the link's "text" child, registered before the link widget on the
            // parent path.
            Text(parent, path + "/text");
            return Widget<HyperLinkText>(parent, path);
        }
    }
}
