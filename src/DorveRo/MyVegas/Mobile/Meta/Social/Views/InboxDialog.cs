using System;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.Social;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Views
{
    /// <summary>
    /// The messages dialog of the side menu: one row a gift that a friend sent (its sender's name,
    /// its chips and its collect button); a collected gift's row goes, and with none left the empty
    /// text shows.
    /// </summary>
    public class InboxDialog : Dialog
    {
        /// <summary>Row spacing of the gift list, downward.</summary>
        private const float GIFT_ROW_HEIGHT = 120f;

        /// <summary>The row template: children NameText, ChipAmountText (tk2dTextMesh) and CollectButton.</summary>
        public GameObject giftItem;
        public GameObject giftList;
        public GameObject emptyText;

        private int giftsShown;

        /// <summary>
        /// Lists the gifts; a collect button's press hands its gift to the collect action, which
        /// calls back once the gift has been collected (or refused, as collected already).
        /// </summary>
        public void ShowGifts(List<FBAppRequest> giftRequests, Action<FBAppRequest, Action> collect)
        {
            foreach (FBAppRequest giftRequest in giftRequests)
            {
                GameObject row = (GameObject)Instantiate(giftItem);
                row.transform.parent = giftList.transform;
                row.SetActive(true);
                row.transform.localPosition = new Vector3(0f, -GIFT_ROW_HEIGHT * giftsShown, 0f);
                row.transform.Find("NameText").GetComponent<tk2dTextMesh>().text = giftRequest.FromName;
                row.transform.Find("ChipAmountText").GetComponent<tk2dTextMesh>().text = Language.FormatNumberWithSperators(FBAppRequestController.GiftOf(giftRequest).CreditsValue);
                FBAppRequest gift = giftRequest;
                row.transform.Find("CollectButton").GetComponent<ScalingButton>().ButtonPressedEvent += (BaseButton button) =>
                {
                    // One collect a gift: the button stays off while the server answers.
                    button.SetButtonEnabled(false);
                    collect(gift, () =>
                    {
                        Destroy(row);
                        giftsShown--;
                        emptyText.SetActive(giftsShown == 0);
                    });
                };
                giftsShown++;
            }
            emptyText.SetActive(giftsShown == 0);
        }
    }
}
