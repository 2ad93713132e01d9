using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Meta;
using DorveRo.MyVegas.Mobile.Meta.Events;
using DorveRo.MyVegas.Mobile.Meta.Social.Views;
using DorveRo.Network;
using DorveRo.Social;
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Controllers
{
    /// <summary>
    /// Listens for purchase and gifting events and drives the gift flow: it persists the pending
    /// gift to prefs, opens the send dialog and shows the confirmation once a gift has gone out.
    /// </summary>
    public class ClientGiftController
    {
        /* Variables - storing gifting on client side */
        public static bool GiftingEnabled { get; set; }
        public const string prefsGiftingKey = "SendGiftAmount";
        /// <summary>
        /// Holds the last purchase seen by ProcessPurchaseForGift, which is handed to the send
        /// dialog when its asset bundle load completes.
        /// </summary>
        private IGiftingDataInfo currentGiftData;

        /// <summary>
        /// Sends the gift app requests and reads the ones received.
        /// </summary>
        private FBAppRequestController appRequestController;

        /* References to prefabs */
        private GameObject confirmDialogPrefab;

        public ClientGiftController()
        {
            currentGiftData = null;
            appRequestController = new FBAppRequestController();
        }

        public void RegisterEvents()
        {
            // Register for events to process or show dialog for purchased gifts
            EventController.OnEvent<IGiftingDataInfo>("PurchaseSuccessConfirm", ProcessPurchaseForGift);
            // The flag stays false until this event arrives, so a purchase processed before the
            // server answers opens no gift dialog.
            EventController.OnEvent<bool>("GiftingEnabledFlag", (bool isGiftingEnabled) =>
            {
                GiftingEnabled = isGiftingEnabled;
                PSLog.Log("Received gifting info from the server, setting flag to: " + GiftingEnabled);
            });

            // Events for the gift dialog
            EventController.OnEvent<GameObject>("SendDialogInit", (GameObject confirmDialogPrefab) =>
            {
                // SendGiftDialog sends its confirm prefab here from its Awake, so
                // OnSendGiftSuccess can only show a confirmation after a send dialog has been
                // created.
                this.confirmDialogPrefab = confirmDialogPrefab;
            });

            // Write the gifting data out to prefs when the gifting flow starts
            EventController.OnEvent<GiftingDataInfo>("GiftingFlowStart", (GiftingDataInfo giftingData) =>
            {
                // Keeps the pending gift in PlayerPrefs under prefsGiftingKey for as long as the
                // flow runs; GiftingFlowEnd deletes the key.
                PlayerPrefs.SetString(prefsGiftingKey, JsonConvert.SerializeObject(giftingData));
            });

            EventController.OnEvent("GiftingFlowEnd", () =>
            {
                PlayerPrefs.DeleteKey(prefsGiftingKey);
            });

            // Show the confirmation dialog
            EventController.OnEvent<FacebookUserInfo, int, int>("SendGiftSuccess", OnSendGiftSuccess);

            // Requests of the gift dialog and the messages button, answered through Facebook
            EventController.OnEvent<GiftingDataInfo, FacebookUserInfo, ProfilePicController, int>("SendGiftAppRequest",
                (GiftingDataInfo giftData, FacebookUserInfo friendInfo, ProfilePicController picController, int friendLevel) =>
                {
                    appRequestController.SendGiftEventCallback(giftData, friendInfo, friendLevel);
                });
            EventController.OnEvent("GetSuggestedFriends", GetSuggestedFriends);
            EventController.OnEvent<List<FBAppRequest>>("ReceivedGiftInbox", ShowInbox);
            EventController.OnEvent("GetFBAppRequests", () =>
            {
                if (FB.IsLoggedIn)
                {
                    appRequestController.RetrieveFBAppRequests(AccessToken.CurrentAccessToken.TokenString);
                }
            });
        }

        /* Reads the player's Facebook friends and hands them to the gift dialog as the
         * friends that can be gifted.
         */
        private void GetSuggestedFriends()
        {
            if (!FB.IsLoggedIn)
            {
                EventController.TriggerEvent("SuggestedFriendsReceived", new GiftingFriends());
                return;
            }
            FB.API("me/friends", Facebook.Unity.HttpMethod.GET, (IGraphResult result) =>
            {
                List<object> friends = new List<object>();
                object data;
                if (result != null && string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null
                    && result.ResultDictionary.TryGetValue("data", out data) && data is List<object>)
                {
                    foreach (object friend in (List<object>)data)
                    {
                        IDictionary<string, object> friendData = friend as IDictionary<string, object>;
                        if (friendData != null && friendData.ContainsKey("id"))
                        {
                            friends.Add(new Dictionary<string, object> { { "FacebookId", friendData["id"] } });
                        }
                    }
                }
                GiftingFriends giftingFriends = JsonConvert.DeserializeObject<GiftingFriends>(
                    JsonConvert.SerializeObject(new Dictionary<string, object> { { "Friends", friends } }));
                EventController.TriggerEvent("SuggestedFriendsReceived", giftingFriends);
            }, new Dictionary<string, string>() { { "access_token", AccessToken.CurrentAccessToken.TokenString } });
        }

        /* Shows the gifts that friends sent (their app requests) in the messages dialog; a gift's
         * collect pays its chips in and brings the top bar's chip meter to the server's balance; a gift
         * the server refuses (collected already) just leaves the list.
         */
        private void ShowInbox(List<FBAppRequest> giftRequests)
        {
            DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/Meta/Inbox/InboxDialog",
                (Dialog d) =>
                {
                    InboxDialog inbox = d as InboxDialog;
                    if (inbox != null)
                    {
                        inbox.ShowGifts(giftRequests, (FBAppRequest giftRequest, System.Action collected) =>
                            appRequestController.CollectGift(giftRequest, (DorveRo.Network.Models.Balances balances) =>
                            {
                                PlayerProgressManager.GetInstance().UpdateBalances(balances);
                                EventManager.OnUpdateChipDisplay(true, true);
                                collected();
                            }, collected));
                    }
                }, DialogManager.DialogTagEnum.None, null, false);
        }

        /* Call back when send gift to facebook id returns success, now
         * show the send confirm dialog.
         */
        private void OnSendGiftSuccess(FacebookUserInfo fbUserInfo, int chipAmount, int playerLevel)
        {
            // The cast gives null if the prefab was never registered or holds another dialog type,
            // and then the flow-end event is not raised here.
            SendGiftConfirmDialog sgcd = DialogManager.GetInstance().ShowDialog(confirmDialogPrefab,
                    DialogManager.DialogTagEnum.None) as SendGiftConfirmDialog;
            if (sgcd != null)
            {
                sgcd.GiftAmount = chipAmount;
                if (fbUserInfo != null)
                {
                    sgcd.PlayerName = fbUserInfo.Name;
                    sgcd.SetProfilePicController(fbUserInfo, playerLevel);
                }
                else
                {
                    PSLog.LogError("OnSendGiftSuccess returned a null FacebookUserInfo object, make sure that it's valid!");
                }
                // Ends the flow only once the confirmation is up, which clears the saved gift data
                // from prefs.
                EventController.TriggerEvent("GiftingFlowEnd");
            }
        }

        /* Shows the dialog associated with a user's gift upon purchase
         */
        private void ProcessPurchaseForGift(IGiftingDataInfo giftingDataInfo)
        {
            if (giftingDataInfo == null)
            {
                PSLog.LogError("Can't process gifting data info as it's NULL!");
                return;
            }
            
            PSLog.Log("Received gift info: " + giftingDataInfo.ToString());
            // Stored before the dialog loads because the load callback reads this field, not the
            // argument.
            currentGiftData = giftingDataInfo;

            // With gifting off, the purchase is only logged and stored; no flow starts and nothing
            // is saved to prefs.
            if (GiftingEnabled)
            {
                // Start the gifting flow
                EventController.TriggerEvent("GiftingFlowStart", giftingDataInfo);

                // Show the dialog associated with this purchase and gift 
                DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/Meta/PurchaseAndGift/SendGiftDialog",
                    (Dialog d) => {
                        if (null != d)
                        {
                            SendGiftDialog sgd = d as SendGiftDialog;
                            if (sgd != null)
                            {
                                // The cast gives null for any IGiftingDataInfo that is not a
                                // GiftingDataInfo, which leaves the dialog's own default data from
                                // its Awake in place.
                                sgd.GiftData = currentGiftData as GiftingDataInfo;
                            }
                            d.StartCoroutine(DialogManager.GetInstance().coLoadPlaceholdersForDialog(d.gameObject));
                        }
                    }, DialogManager.DialogTagEnum.None, null, false);
            }
        }
    }
}
