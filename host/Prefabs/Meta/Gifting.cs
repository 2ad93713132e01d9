// The gift dialog a purchase opens: the friends list (a horizontal slider of friend cells, each with its profile
// picture), the send button, the confirm dialog it links (shown after a gift goes out) and the connect dialog it
// links (shown in its place to a player not signed in to Facebook); the side menu's
// messages button and the messages dialog it opens (the gifts friends sent, each with its collect button).
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;
using DorveRo.MyVegas.Mobile.Meta.Social.Views;
using UnityEngine;
using static DorveRo.Host.Prefabs.ShellPrefabs;

namespace DorveRo.Host.Prefabs
{
    public static partial class MetaPrefabs
    {
        static void RegisterGifting()
        {
            // The confirm dialog: a prefab the gift dialog links, its class internal to the game.
            GameObject confirm = PlayerLoop.NewPrefab("SendGiftConfirmDialog");
            ProfilePicController confirmPicture = ProfilePicture(confirm, "Body/ProfilePic");
            tk2dTextMesh confirmChips = Text(confirm, "Body/ChipAmountText"), confirmName = Text(confirm, "Body/PlayerNameText");
            Button(confirm, "Body/NP-okButton");
            Button(confirm, "Body/NP-closeButton");
            Component confirmDialog = confirm.AddComponent(typeof(SendGiftDialog).Assembly.GetType("DorveRo.MyVegas.Mobile.Meta.Social.Views.SendGiftConfirmDialog"));
            Prefab.Set(confirmDialog, "picController", confirmPicture);
            Prefab.Set(confirmDialog, "chipAmountTextMesh", confirmChips);
            Prefab.Set(confirmDialog, "playerNameTextMesh", confirmName);

            // The connect dialog: the gift's chips and the button that signs in to Facebook; its class internal to the game.
            GameObject connect = PlayerLoop.NewPrefab("SendGiftNotConnectedDialog");
            tk2dTextMesh connectChips = Text(connect, "Body/ChipAmountText");
            ScalingButton connectButton = Button(connect, "Body/ConnectButton");
            connectButton.transform.localPosition = new Vector3(0f, -150f, 0f);   // below the chips
            Button(connect, "Body/NP-closeButton").transform.localPosition = new Vector3(400f, 300f, 0f);   // the top right corner
            Component connectDialog = connect.AddComponent(typeof(SendGiftDialog).Assembly.GetType("DorveRo.MyVegas.Mobile.Meta.Social.Views.SendGiftNotConnectedDialog"));
            Prefab.Set(connectDialog, "ConnectToFacebookButton", connectButton);
            Prefab.Set(connectDialog, "chipAmountTextMesh", connectChips);

            // A friend cell of the list (the slider's template).
            GameObject cell = PlayerLoop.NewPrefab("ChooseFriendsHorizCell");
            cell.AddComponent<BoxCollider>();
            cell.AddComponent<ScalingButton>();
            ChooseFriendsHorizCell friend = cell.AddComponent<ChooseFriendsHorizCell>();
            friend.textMeshPlayerName = Text(cell, "NameText");
            friend.textMeshPlayerLevel = Text(cell, "LevelText");
            friend.profilePicController = ProfilePicture(cell, "ProfilePic");
            friend.boundVec = new Vector2(100, 100);   // the cell's size, which the slider lays the cells out and scrolls by

            GameObject dialog = Prefab.Main("prefabs/Dialogs/Meta/PurchaseAndGift/SendGiftDialog");
            Prefab.Add<BoxCollider>(dialog, "Body/FriendsSlider/collider");
            GameObject list = Prefab.Child(dialog, "Body/FriendsSlider/anchor/ui");
            LinkedElementSlider slider = Prefab.Add<LinkedElementSlider>(dialog, "Body/FriendsSlider");
            slider.verticalEnabled = false;
            SendGiftDialog gift = Dialog<SendGiftDialog>(dialog, new string[0], new[] { "NP-closeButton" });
            gift.moreFriendsButton = Button(dialog, "Body/MoreFriendsButton");
            gift.sendGiftButton = Button(dialog, "Body/SendGiftButton");
            gift.chipAmountTextMesh = Text(dialog, "Body/ChipAmountText");
            gift.loadingTextMesh = Text(dialog, "Body/LoadingText");
            gift.slider = slider;
            gift.sliderItem = cell;
            gift.sliderList = list;
            gift.confirmDialog = confirm;
            gift.facebookConnectDialog = connect;

            // The side menu's messages button (in the shell's MainMenu prefab; its menu's Awake hooks it up).
            GameObject menu = ((GameObject)Resources.Load("Bundles/main/prefabs/widgets/MainMenu")).transform.Find("MenuUI").gameObject;
            Button(menu, "Slider/anchor/ui/MessagesButton");

            GameObject giftRow = PlayerLoop.NewPrefab("InboxGiftItem");
            Text(giftRow, "NameText");
            Text(giftRow, "ChipAmountText");
            Button(giftRow, "CollectButton");
            GameObject inbox = Prefab.Main("prefabs/Dialogs/Meta/Inbox/InboxDialog");
            Text(inbox, "Body/NP-titleText").text = "MESSAGES";
            Text(inbox, "Body/EmptyText").text = "You have no messages.";
            InboxDialog inboxDialog = Dialog<InboxDialog>(inbox, new string[0], new[] { "NP-closeButton" });
            inbox.transform.Find("Body/NP-closeButton").localPosition = new Vector3(400f, 300f, 0f);   // the top right corner, clear of the list
            inboxDialog.giftItem = giftRow;
            inboxDialog.giftList = Prefab.Child(inbox, "Body/GiftList");
            inboxDialog.giftList.transform.localPosition = new Vector3(0f, 0f, -1f);   // in front of the view behind the dialog
            inboxDialog.emptyText = inbox.transform.Find("Body/EmptyText").gameObject;
        }

        /// <summary>A profile picture (ProfilePicController) with the ring, level placard, default image and image plane its Awake finds.</summary>
        internal static ProfilePicController ProfilePicture(GameObject parent, string path)
        {
            GameObject picture = Prefab.Child(parent, path);
            Sprite(picture, "Ring/Inlay");
            Sprite(picture, "LevelPlacard");
            Text(picture, "LevelPlacard/LevelText");
            Sprite(picture, "DefaultImage");
            Prefab.Add<MeshRenderer>(picture, "ImagePlane");
            return picture.AddComponent<ProfilePicController>();
        }
    }
}
