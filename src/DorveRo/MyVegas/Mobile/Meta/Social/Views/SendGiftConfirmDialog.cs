/*
 * Confirms a sent gift by showing the chip amount, the friend's name and a profile badge.
 * ClientGiftController.OnSendGiftSuccess shows it from the prefab passed in through the
 * SendDialogInit event, then sets GiftAmount, PlayerName and the badge. Each setter rewrites its
 * label at once.
 */
using System;
using UnityEngine;
using DorveRo.Social;
using DorveRo.MyVegas.Mobile.Meta;
using DorveRo.MyVegas.Mobile.Meta.Extensions;
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Views
{
    class SendGiftConfirmDialog : Dialog
    {
        [SerializeField] private ProfilePicController picController;
        [SerializeField] private tk2dTextMesh chipAmountTextMesh;
        [SerializeField] private tk2dTextMesh playerNameTextMesh;

        [NonSerialized] private long giftAmountVal;
        [NonSerialized] private string playerName;

        public long GiftAmount
        {
            get { return giftAmountVal; }
            set
            {
                giftAmountVal = value;
                UpdateChipTextObj(giftAmountVal);
            }
        }

        public string PlayerName 
        { 
            get{ return playerName; }
            set
            {
                playerName = value;
                UpdatePlayerNameTextObj(playerName);
            }
        }

        /// <summary>
        /// GiftAmount is 0 at this point unless it was set earlier, so the label reads
        /// formatNumber(0) until the setter runs.
        /// </summary>
        protected override void Awake()
        {
            if (chipAmountTextMesh != null)
            {
                // Initial set for our gift amount as the prefab might not actually have a value set
                tk2dTextMeshUtils.SetText(chipAmountTextMesh, Util.formatNumber(GiftAmount));
            }
            base.Awake();
        }

        /// <summary>
        /// Formats the stored GiftAmount rather than the argument; both hold the same value when
        /// called from the setter.
        /// </summary>
        private void UpdateChipTextObj(long newChipAmount)
        {
            if (chipAmountTextMesh != null)
            {
                // This might get called before chipAmountTextMesh is
                // initialized, so the label's text mesh is only updated
                // when it exists.
                tk2dTextMeshUtils.SetText(chipAmountTextMesh, Util.formatNumber(GiftAmount));
            }
        }

        private void UpdatePlayerNameTextObj(string newName)
        {
            if (playerNameTextMesh != null)
            {
                tk2dTextMeshUtils.SetText(playerNameTextMesh, newName);
            }
        }

        /// <summary>
        /// Copies an existing badge through ProfilePicController.Clone, so its texture is reused
        /// without a new download; a null source is logged and ignored.
        /// </summary>
        public void SetProfilePicController(ProfilePicController newProfilePicController)
        {
            if (newProfilePicController == null)
            {
                PSLog.LogError("Can't set profile pic controller to null, check that you have a valid object!");
                return;
            }
            picController.Clone(newProfilePicController);
        }

        /// <summary>
        /// Loads the badge for the user with SetPlayerFacebookInfo, which starts a picture download
        /// and shows the level only when it is 1 or more; a null user is logged and ignored.
        /// </summary>
        public void SetProfilePicController(FacebookUserInfo fbUserInfo, int playerLevel)
        {
            if (fbUserInfo == null)
            {
                PSLog.LogError("Can't set profile pic controller with a null FacebookUserInfo, check that it's a valid object!");
                return;
            }
            picController.SetPlayerFacebookInfo(fbUserInfo, playerLevel);
        }
    }
}
