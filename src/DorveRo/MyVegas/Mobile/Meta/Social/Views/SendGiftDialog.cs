/*
 * Lets the player pick a Facebook friend to receive a gift of chips after a purchase. Awake sets a
 * default amount of half the last purchase and passes the confirm prefab to ClientGiftController
 * through SendDialogInit. When the player is not logged in, the dialog shrinks to zero scale and
 * Start opens the connect dialog instead. Otherwise Start asks for suggested friends and animates
 * a loading label until SuggestedFriendsReceived fills the slider; Update then enables sending
 * once a friend is selected. Sending and closing both hand off through events that
 * ClientGiftController handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Meta.Events;
using DorveRo.Network;
using DorveRo.Social;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Meta;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Views
{
    public class SendGiftDialog : Dialog
    {
        /* Specific GameObjects that this dialog contains */
        public ScalingButton moreFriendsButton;
        public ScalingButton sendGiftButton;
        public GameObject facebookConnectDialog;
        public GameObject moreFriendsDialog;
        public GameObject confirmDialog;
        public tk2dTextMesh chipAmountTextMesh;
        private GiftingDataInfo giftData;

        public tk2dTextMesh loadingTextMesh;
        private bool friendsListLoaded;

        public LinkedElementSlider slider = null;
        public GameObject sliderItem = null;
        public GameObject sliderList = null;

        /* Properties */
        public GiftingDataInfo GiftData
        {
            get { return giftData; }
            // ClientGiftController sets this after the dialog loads, replacing the default made in
            // Awake; a null value is logged and leaves the label as it was.
            set
            {
                giftData = value;
                PSLog.Log("Setting gifting data for gift dialog with data: " + (giftData != null ? giftData.ToString() : "Gifting data is being set to null!"));
                if (giftData != null)
                {
                    SetGiftAmountText((long)giftData.CreditsValue);
                }
            }
        }

        protected override void Awake()
        {
            // Default amount used before the controller supplies its data: half of the
            // LastPurchase pref, so 5000 gives 2500, or 0 when the pref is missing.
            GiftData = new GiftingDataInfo();
            if (PlayerPrefs.HasKey("LastPurchase"))
            {
                GiftData.CreditsValue = (decimal)Util.PlayerPrefsGetStringOrIntAsLong("LastPurchase") / 2.0m;
            }

            // Without a login the dialog is kept at zero scale with no animation, so none of it
            // shows and Start opens the connect dialog in its place. The buttons are hooked only
            // when logged in.
            if (!DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.IsLoggedIn)
            {
                this.shouldAnimateIn = false;
                this.shouldAnimateOut = false;
                this.transform.localScale = new Vector3(0, 0, 0);
            }
            else
            {
                moreFriendsButton.ButtonPressedEvent += OnMoreFriendsButtonPressed;
                sendGiftButton.ButtonPressedEvent += OnSendGiftButtonPressed;
            }

            SetGiftAmountText((long)GiftData.CreditsValue);

            // Tell the controller that we want to send it the event for confirming gift sending
            EventController.TriggerEvent("SendDialogInit", confirmDialog);

            base.Awake();
        }

        protected override void Start()
        {
            if (!DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.IsLoggedIn)
            {
                this.shouldAnimateIn = false;
                this.shouldAnimateOut = false;
                this.transform.localScale = new Vector3(0, 0, 0);
                if (facebookConnectDialog != null)
                {
                    SendGiftNotConnectedDialog connectDialog = DialogManager.GetInstance().ShowDialog(facebookConnectDialog, 
                        DialogManager.DialogTagEnum.None) as SendGiftNotConnectedDialog;
                    if(connectDialog != null)
                    {
                        connectDialog.SetGiftAmount((long)GiftData.CreditsValue);            
                    }
                }
                else
                {
                    PSLog.LogError("FacebookConnectDialog in SendGiftDialog not set, exiting");
                }
            }
            else
            {
                // The handler is registered before GetSuggestedFriends is triggered, because
                // ClientGiftController can answer at once, as it does when Facebook is not logged
                // in.
                RegisterEvents();

                // Both buttons wait: more friends until the list arrives, and send until Update
                // sees a selected friend.
                moreFriendsButton.SetButtonEnabled(false);
                sendGiftButton.SetButtonEnabled(false);
                EventController.TriggerEvent("GetSuggestedFriends");
                StartCoroutine(LoadFriendsList());
            }
            base.Start();
        }

        public void RegisterEvents()
        {
            EventController.OnEvent<GiftingFriends>("SuggestedFriendsReceived", initializeFriendsList);
        }

        /// <summary>
        /// Cycles the label through zero, one, two and three dots, waiting until more than 300 ms
        /// have passed between steps and yielding each frame. It clears the label once
        /// initializeFriendsList marks the list loaded.
        /// </summary>
        public IEnumerator LoadFriendsList()
        {
            int numDots = 0;
            string str = "Loading Friends";
            string dots = "...";
            DateTime currTime = DateTime.UtcNow;
            while (!friendsListLoaded)
            {
                tk2dTextMeshUtils.SetText(loadingTextMesh, str + dots.Substring(0, numDots));
                numDots++;
                if (numDots > 3)
                {
                    numDots = 0;
                }
                TimeSpan timeDifference = DateTime.UtcNow - currTime;
                while ( timeDifference.Milliseconds <= 300)
                {
                    timeDifference = DateTime.UtcNow - currTime;
                    yield return null;
                }
                currTime = DateTime.UtcNow;
            }
            tk2dTextMeshUtils.SetText(loadingTextMesh, string.Empty);
        }

        /// <summary>
        /// Marks the list loaded and enables more friends even when nothing came back; an empty or
        /// missing list only shows the apology text. Each friend becomes a
        /// FacebookFriendSliderModel, looked up by id and carrying its level.
        /// </summary>
        private bool initializeFriendsList(GiftingFriends giftingFriends)
        {
            friendsListLoaded = true;
            moreFriendsButton.SetButtonEnabled(true);

            if (giftingFriends == null || giftingFriends.Friends == null || giftingFriends.Friends.Count == 0)
            {
                tk2dTextMeshUtils.SetText(loadingTextMesh, "We are sorry, we couldn't find any friends.");
                return false;
            }

            List<SliderElementModel> friends = new List<SliderElementModel>();
            foreach (GiftingFriends.Friend friend in giftingFriends.Friends)
            {
                friends.Add(new FacebookFriendSliderModel(friend.FacebookId, friend.Level));
            }

            moveListPosition(giftingFriends.Friends.Count);
            slider.Initialize(sliderItem, friends, sliderList, 5);
            return false;
        }

        /// <summary>
        /// With fewer than four friends the list is shifted right by one cell width per empty slot;
        /// for example, 2 friends with a 100-wide cell move it 200 to the right.
        /// </summary>
        private void moveListPosition(int numFriends)
        {
            if (numFriends < 4)
            {
                float sliderPosX = sliderList.transform.localPosition.x;
                float sliderCellWidth = sliderItem.GetComponent<SliderElementView>().getElementSize().x;
                for (int count = 0; count < 4 - numFriends; count++)
                {
                    sliderPosX += sliderCellWidth;
                }

                sliderList.transform.localPosition = new Vector3(sliderPosX, sliderList.transform.localPosition.y, sliderList.transform.localPosition.z);
            }
        }
        
        /// <summary>
        /// The argument is not used; the text always comes from GiftData.CreditsValue, truncated to
        /// a whole number by the cast to long.
        /// </summary>
        private void SetGiftAmountText(long chips)
        {
            if (chipAmountTextMesh != null)
            {
                tk2dTextMeshUtils.SetText(chipAmountTextMesh, Util.formatNumber((long)GiftData.CreditsValue));
            }
        }

        private void OnMoreFriendsButtonPressed(BaseButton button)
        {
            DialogManager.GetInstance().ShowDialog(moreFriendsDialog,
                DialogManager.DialogTagEnum.None);
        }

        /// <summary>
        /// Dismisses first, then sends SendGiftAppRequest with the gift data and the selected
        /// friend's info, badge and level. ClientGiftController passes the data, friend and level
        /// on to the app request controller.
        /// </summary>
        private void OnSendGiftButtonPressed(BaseButton button)
        {
            DialogManager.GetInstance().DismissDialog();
            EventController.TriggerEvent("SendGiftAppRequest", GiftData, 
                slider.GetSelectedFriendInfo(), 
                slider.GetSelectedPicController(),
                slider.GetSelectedFriendModel().FacebookPlayerLevel);
        }

        /// <summary>
        /// Checked every frame, so send becomes enabled on the first frame that the slider reports
        /// a selected model.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (slider != null)
            {
                if (slider.getFirstSelectedModel() != null)
                {
                    sendGiftButton.SetButtonEnabled(true);
                }
            }
        }

        /// <summary>
        /// Ends the gifting flow so ClientGiftController deletes the saved gifting prefs entry
        /// before the dialog closes.
        /// </summary>
        public override void OnClose(BaseButton button)
        {
            EventController.TriggerEvent("GiftingFlowEnd");
            base.OnClose(button);
        }
    }
}
