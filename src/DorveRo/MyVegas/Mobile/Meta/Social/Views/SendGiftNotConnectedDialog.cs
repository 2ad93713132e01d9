/*
 * Shows a chip-gift prompt for players not connected to Facebook: the amount is formatted into the
 * text mesh, the connect button starts a Facebook login, saves the amount under the PlayerPrefs
 * key "SendGift" and dismisses every dialog, and closing the dialog raises "GiftingFlowEnd".
 */
using UnityEngine;
using DorveRo.Social;
using DorveRo.MyVegas.Mobile.Meta.Events;
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Views
{
    internal class SendGiftNotConnectedDialog : Dialog
    {
        public ScalingButton ConnectToFacebookButton;
        public tk2dTextMesh chipAmountTextMesh;

        /// <summary>
        /// Default shown by Awake until SetGiftAmount replaces it.
        /// </summary>
        public long GiftAmount = 3000;

        protected override void Awake()
        {
            ConnectToFacebookButton.ButtonPressedEvent += OnConnectToFacebookPressed;

            if (chipAmountTextMesh != null)
            {
                tk2dTextMeshUtils.SetText(chipAmountTextMesh, Util.formatNumber(GiftAmount));
            }
            
            base.Awake();
        }

        public void SetGiftAmount(long chips)
        {
            GiftAmount = chips;
            if (chipAmountTextMesh != null)
            {
                // The null check lets the dialog work without an amount label.
                tk2dTextMeshUtils.SetText(chipAmountTextMesh, Util.formatNumber(GiftAmount));
            }
        }

        private void OnConnectToFacebookPressed(BaseButton button)
        {
            Singleton<IFacebookManager, FacebookManager>.Instance.Login();
            // The long amount is narrowed to int because PlayerPrefs stores ints.
            PlayerPrefs.SetInt("SendGift", (int)GiftAmount);
            DialogManager.GetInstance().DismissAllDialogs();
        }

        public override void OnClose(BaseButton button)
        {
            EventController.TriggerEvent("GiftingFlowEnd");
            base.OnClose(button);
        }
    }
}
