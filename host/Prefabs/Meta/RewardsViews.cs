// The rewards views the Home view opens (see Prefab.cs): the rewards view with its sort popsicle, partner and reward
// cards, the wallet view with its sort popsicle and cards, and the wallet's dialog of a purchased reward (its cancel link).
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static void RegisterRewardsViews()
        {
            GameObject rewards = Prefab.Main("prefabs/subviews/RewardsView");
            Slider slider = ShellPrefabs.Slider(rewards, "Slider");
            SlotsRewardsView view = rewards.AddComponent<SlotsRewardsView>();
            view.m_slider = slider;
            view.m_paginateCards = true;
            SortPopsicle<RewardSortByPopsicle>("prefabs/Rewards/RewardSortByPopsicle", "NP-FeaturedButton", "NP-PartnerButton", "NP-CategoriesButton", "NP-PriceButton");

            GameObject partner = Card("prefabs/Menus/Rewards/RewardPropertyCard");
            Prefab.Child(partner, "Top");
            Text(partner, "Bottom/ProgressPanel/ProgressText");
            Prefab.Add<tk2dSlicedSprite>(partner, "Bottom/ProgressPanel/ProgressBar/ProgressBarBG").SetSprite("blank");
            Prefab.Add<tk2dSlicedSprite>(partner, "Bottom/ProgressPanel/ProgressBar/ProgressFill/MainFill").SetSprite("blank");
            Prefab.Add<tk2dClippedSprite>(partner, "Bottom/ProgressPanel/ProgressBar/ProgressFill/RightEndCap").SetSprite("blank");
            Prefab.Child(partner, "Bottom/ProgressPanel/ProgressBar").AddComponent<ProgressBarController>();
            RewardPropertyCard partnerCard = partner.AddComponent<RewardPropertyCard>();
            partnerCard.BGPlane = Prefab.Child(partner, "Top/BGPlane");
            partnerCard.LogoPlane = Prefab.Child(partner, "Top/LogoPlane");
            partnerCard.BGAnchor = Prefab.Child(partner, "Top/BGAnchor").transform;
            partnerCard.LogoAnchor = Prefab.Child(partner, "Top/LogoAnchor").transform;
            PreviewCard(Card("prefabs/Menus/Rewards/RewardPreviewCard"));

            GameObject wallet = Prefab.Main("prefabs/subviews/RewardsWalletView");
            Slider walletSlider = ShellPrefabs.Slider(wallet, "Slider");
            GameObject empty = Text(wallet, "EmptySectionText").gameObject;
            RewardsWalletView walletView = wallet.AddComponent<RewardsWalletView>();
            walletView.m_slider = walletSlider;
            Prefab.Set(walletView, "emptySectionText", empty);
            SortPopsicle<RewardsWalletSortByPopsicle>("prefabs/Rewards/RewardsWalletSortByPopsicle", "NP-PendingButton", "NP-RedeemedButton", "NP-ExpiredButton", "NP-RefundedButton");
            PreviewCard(Card("prefabs/Menus/Rewards/RewardWalletCard"));

            // The purchased reward's dialog: its text blocks below the scroller, the cancel block with its link.
            GameObject dialog = Prefab.Main("prefabs/Rewards/ViewPurchasedRewardDialog");
            Text(dialog, "Body/SharedShell/RewardNameText");
            Text(dialog, "Body/SharedShell/RewardLocationText");
            Prefab.Add<MeshRenderer>(dialog, "Body/SharedShell/RewardImage/RewardImagePlane");
            Prefab.Child(dialog, "Body/InnerTextScrollArea/InnerFill");
            GameObject ui = Prefab.Child(ShellPrefabs.Slider(dialog, "Body/InnerTextScrollArea/Slider").gameObject, "anchor/ui");
            foreach (string block in new[] { "RedemptionCodeBlock", "ExpirationBlock", "ContactNumberBlock", "HoursOfOperationBlock", "RedeemInstructionsBlock",
                "TermsBlock", "RefundPolicyBlock", "DescriptionBlock", "RefundedBlock", "CanceledBlock", "RedeemedBlock", "ExpiredBlock" })
                Text(ui, block + "/Body");
            Text(ui, "URLInfoBlock/URL Description");
            Link(ui, "URLInfoBlock/Link");
            Link(ui, "CancelRewardBlock/Link");
            Dialog<ViewPurchasedRewardDialog>(dialog, new string[0], new[] { "NP-closeButton" });
        }

        /// <summary>A sort popsicle: its slider with the grip, the sort message, the slide symbol and its four sort buttons.</summary>
        static void SortPopsicle<T>(string path, params string[] buttons) where T : PopSlideItem
        {
            GameObject popsicle = Prefab.Main(path);
            GameObject ui = Prefab.Child(ShellPrefabs.Slider(popsicle, "Slider").gameObject, "anchor/ui");
            Button(ui, "Grip");
            Text(ui, "MessageBar/Text");
            Prefab.Child(ui, "SlideIndicator/SlideSymbol");
            foreach (string button in buttons) Button(ui, button);
            popsicle.AddComponent<T>();
        }

        /// <summary>A card of a card slider: pressed through its own button.</summary>
        static GameObject Card(string path)
        {
            GameObject card = Prefab.Main(path);
            card.AddComponent<BoxCollider>();
            card.AddComponent<ScalingButton>();
            return card;
        }

        /// <summary>A reward's card: its image and stand-in image, snipe, name, property overlay and buy button.</summary>
        static void PreviewCard(GameObject card)
        {
            Prefab.Add<MeshRenderer>(card, "Top/Image");
            Sprite(card, "Top/TempImage");
            Sprite(card, "Top/CardSnipe/Fill");
            Text(card, "Top/CardSnipe/Text");
            Prefab.Add<CardSnipe>(card, "Top/CardSnipe");
            Prefab.Add<tk2dSlicedSprite>(card, "PropertyOverlay").SetSprite("blank");
            Text(card, "PropertyOverlay/PropertyText");
            Text(card, "Bottom/RewardName");
            Button(card, "Bottom/BuyButton");
            card.AddComponent<RewardPreviewCard>();
        }
    }
}
