using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorveRo.MyVegas.Mobile.Meta.Events;
using DorveRo.MyVegas.Mobile.Meta.Social.Views;
using DorveRo.Network;
using DorveRo.Social;
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    /// <summary>
    /// Gifting chips to a friend: the gift dialog a purchase opens, a friend picked, the gift sent as a Facebook app request;
    /// and a gift a friend sent, collected from the side menu's messages.
    /// </summary>
    public class GiftingJobTests : IDisposable
    {
        readonly Game game;

        public GiftingJobTests()
        {
            Environment.SetEnvironmentVariable("DORVERO_FB_FRIENDS", "1001:Ann Lee,1002:Bob Ray");
            EventController.RemoveAllEvents();   // the meta events' handlers of earlier starts (kept in statics, as one process holds one start)
            game = new Game(platform: RuntimePlatform.Android);
        }

        public void Dispose()
        {
            game.Dispose();
            EventController.RemoveAllEvents();
            Environment.SetEnvironmentVariable("DORVERO_FB_FRIENDS", null);
            Facebook.Unity.FB.LogOut();
        }

        static void Press(GameObject button)
        {
            button.GetComponent<BaseButton>().ChangeState(BaseButton.ButtonStateEnum.Pressed);
        }

        [Fact]
        public void After_a_purchase_the_gift_dialog_sends_chips_to_the_picked_friend_as_an_app_request_and_confirms_it()
        {
            game.ToHome();
            RewardsJobTests.SignIn(game);
            Dialog synced = null;   // the first link's news, its OK (tapped once it has opened: game time paused)
            Assert.True(game.RunUntil(() => (synced = DialogManager.GetInstance().activeDialog) != null && synced.name.StartsWith("FacebookDeviceSyncedDialog") && Time.timeScale == 0));
            StoreJobTests.Tap(game, synced.okButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog == null));

            // A bundle bought in the store (the chip meter's buy) and paid; its celebration's OK opens the gift dialog (the
            // server turned gifting on at the start).
            StoreDialog store = StoreJobTests.OpenStoreDialog(game, UnityEngine.Object.FindObjectOfType<ChipMeter>().transform.Find("Button").GetComponent<BaseButton>());
            IapProduct product = (IapProduct)StoreJobTests.BuyButton(store, ".2").Tag;
            StoreJobTests.Tap(game, StoreJobTests.BuyButton(store, ".2"));
            Assert.True(game.RunUntil(() => FakeStore.AwaitsAnswerForTest(product.ProductId)));
            FakeStore.CompletePurchaseForTest(product.ProductId, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "json", GameServer.StandInServer.PaidReceiptForTest(2) }, { "signature", "test-signature" } }));
            SuccessfulChipPurchaseDialog celebration = null;
            Assert.True(game.RunUntil(() => (celebration = DialogManager.GetInstance().activeDialog as SuccessfulChipPurchaseDialog) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            PlayerLoop.RunFrames(2);   // its Start (shown)
            Press(celebration.okButton);

            // The friends the player has on Facebook fill the dialog's list; Bob picked, Send.
            SendGiftDialog dialog = null;
            Assert.True(game.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as SendGiftDialog) != null));
            ChooseFriendsHorizCell bob = null;
            Assert.True(game.RunUntil(() => (bob = dialog.GetComponentsInChildren<ChooseFriendsHorizCell>().FirstOrDefault(c => c.textMeshPlayerName.text == "Bob R.")) != null));
            Press(bob.gameObject);
            Assert.True(game.RunUntil(() => dialog.sendGiftButton.IsEnabled));
            Press(dialog.sendGiftButton.gameObject);

            // The gift goes out as an app request to Bob; the confirm dialog names him.
            Dialog confirm = null;
            Assert.True(game.RunUntil(() => (confirm = DialogManager.GetInstance().activeDialog) != null && confirm.GetType().Name == "SendGiftConfirmDialog"));
            Assert.Equal("Bob Ray", confirm.transform.Find("Body/PlayerNameText").GetComponent<tk2dTextMesh>().text);
            string requests = File.ReadAllText(Path.Combine(PlayerLoop.PersistentDataPath, "vendor-records", "Facebook.log"));
            Assert.Contains("AppRequest", requests);
            Assert.Contains("to=1002", requests);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]   // collected already on another device: the server refuses it, and it leaves the messages all the same
        public void A_gift_a_friend_sent_is_collected_from_the_side_menus_messages_once_and_its_chips_reach_the_top_bar(bool collectedElsewhere)
        {
            game.ToHome();
            RewardsJobTests.SignIn(game);
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog != null && DialogManager.GetInstance().activeDialog.name.StartsWith("FacebookDeviceSyncedDialog") && Time.timeScale == 0));
            StoreJobTests.Tap(game, DialogManager.GetInstance().activeDialog.okButton.GetComponent<BaseButton>());
            // The link's award rolled into the top bar's meter (it stands still while the messages are open).
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog == null && ChipMeter.instance.meterRollUp.displayedValue == game.Player.Credits));
            // Ann's purchase made a gift on the server; her app request, which carries it, is held for the player by Facebook.
            game.Server.State.Gifts["ann-gift"] = 5000;
            string gift = JsonConvert.SerializeObject(new FBRequestData(FBRequestData.FBAppRequestPlatform.facebook, FBRequestData.FBAppRequestType.gift,
                JsonConvert.SerializeObject(new GiftingDataInfo("ann-gift", 5000))));
            string held = Path.Combine(PlayerLoop.PersistentDataPath, "facebook-apprequests.json");
            File.WriteAllText(held, JsonConvert.SerializeObject(new[] { new Dictionary<string, object>
            {
                { "id", "7001_" + Facebook.Unity.AccessToken.CurrentAccessToken.UserId },
                { "from", new { id = "1001", name = "Ann Lee" } },
                { "to", new { id = Facebook.Unity.AccessToken.CurrentAccessToken.UserId, name = "Me" } },
                { "message", "Ann Lee sent you a gift of 5000!" }, { "data", gift }, { "created_time", DateTime.UtcNow.ToString("o") },
            } }));
            if (collectedElsewhere)
                game.Server.State.Gifts.Remove("ann-gift");   // its token claimed by another device: the server has it no more
            long credits = game.Player.Credits;

            // The side menu's messages button lists Ann's gift; its collect pays it in.
            game.TapSideMenu("MessagesButton");
            InboxDialog inbox = null;
            Assert.True(game.RunUntil(() => (inbox = DialogManager.GetInstance().activeDialog as InboxDialog) != null && inbox.giftList.transform.childCount == 1));
            Transform row = inbox.giftList.transform.GetChild(0);
            Assert.Equal("Ann Lee", row.Find("NameText").GetComponent<tk2dTextMesh>().text);
            Assert.Equal("5,000", row.Find("ChipAmountText").GetComponent<tk2dTextMesh>().text);
            Assert.False(inbox.emptyText.activeSelf);
            BaseButton collect = row.Find("CollectButton").GetComponent<BaseButton>();
            // Shown once its opening has grown it to its size.
            Assert.True(game.RunUntil(() => Time.timeScale == 0 && inbox.BodyObject.transform.localScale == Vector3.one && GuiWidgetManager.GetInstance().IsInputEnabled() && collect.IsAcceptingInput));
            RewardsJobTests.Touch(collect);
            Assert.True(game.RunUntil(() => inbox.emptyText.activeSelf && ChipMeter.instance.meterRollUp.displayedValue == game.Player.Credits), "the gift did not leave the list, or its chips the top bar");
            Assert.Equal(credits + (collectedElsewhere ? 0 : 5000), game.Player.Credits);
            Assert.Empty(game.Server.State.Gifts);
            Assert.True(game.RunUntil(() => !File.ReadAllText(held).Contains("Ann Lee")), "the request was not answered");

            // The messages opened again list it no more.
            RewardsJobTests.Touch(inbox.closeButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog == null));
            game.TapSideMenu("MessagesButton");
            Assert.True(game.RunUntil(() => (inbox = DialogManager.GetInstance().activeDialog as InboxDialog) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            Assert.True(inbox.emptyText.activeSelf);
            Assert.Equal(0, inbox.giftList.transform.childCount);
        }

        [Fact]
        public void Gifts_that_many_friends_sent_on_one_day_are_listed_in_the_messages_up_to_the_limit()
        {
            game.ToHome();
            RewardsJobTests.SignIn(game);
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog != null && DialogManager.GetInstance().activeDialog.name.StartsWith("FacebookDeviceSyncedDialog") && Time.timeScale == 0));
            StoreJobTests.Tap(game, DialogManager.GetInstance().activeDialog.okButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog == null));
            // Seventeen friends' gifts, all sent today (more than the sort orders by insertion).
            string me = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
            File.WriteAllText(Path.Combine(PlayerLoop.PersistentDataPath, "facebook-apprequests.json"), JsonConvert.SerializeObject(Enumerable.Range(1, 17).Select(i => new Dictionary<string, object>
            {
                { "id", (7000 + i) + "_" + me }, { "from", new { id = (2000 + i).ToString(), name = "Friend " + i } }, { "to", new { id = me, name = "Me" } },
                { "message", "A gift!" }, { "created_time", DateTime.UtcNow.ToString("o") },
                { "data", JsonConvert.SerializeObject(new FBRequestData(FBRequestData.FBAppRequestPlatform.facebook, FBRequestData.FBAppRequestType.gift,
                    JsonConvert.SerializeObject(new GiftingDataInfo("gift-" + i, 5000)))) },
            })));

            game.TapSideMenu("MessagesButton");
            InboxDialog inbox = null;
            Assert.True(game.RunUntil(() => (inbox = DialogManager.GetInstance().activeDialog as InboxDialog) != null
                && inbox.giftList.transform.childCount == FBAppRequestController.FRIEND_GIFT_QUANTITY), "the gifts were not listed");
        }
    }
}
