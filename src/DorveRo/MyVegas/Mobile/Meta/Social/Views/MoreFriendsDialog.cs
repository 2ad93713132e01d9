/*
 * Lists friends to choose from in a LinkedElementSlider and opens a confirm dialog when the select
 * button is pressed. Start fills the slider with ten models labelled 1 to 10 and keeps the select
 * button disabled. populateFiendList instead builds rows directly under sliderList and sets the
 * scroll bounds from their count.
 */
using DorveRo.MyVegas.Mobile.Meta.Events;
using DorveRo.Network;
using DorveRo.Social;
using UnityEngine;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Views
{
    class MoreFriendsDialog : Dialog
    {
        public ScalingButton selectButton;
        public GameObject confirmDialog;

        public LinkedElementSlider slider = null;
        public GameObject sliderItem = null;
        public GameObject sliderList = null;

        /// <summary>
        /// Missing references are only logged here; Start still calls slider.Initialize, so slider
        /// has to be assigned on the prefab.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if ( selectButton != null)
            {
                selectButton.ButtonPressedEvent += OnSelectButtonPressed;
            }

            if (slider == null)
            {
                PSLog.LogError("Slider not initilized");
            }

            if (sliderItem == null)
            {
                PSLog.LogError("sliderItem not initilized");
            }
        }

        protected override void Start()
        {
            base.Start();

            List<SliderElementModel> friends = new List<SliderElementModel>();
            friends.Add(new SliderElementModel("1"));
            friends.Add(new SliderElementModel("2"));
            friends.Add(new SliderElementModel("3"));
            friends.Add(new SliderElementModel("4"));
            friends.Add(new SliderElementModel("5"));
            friends.Add(new SliderElementModel("6"));
            friends.Add(new SliderElementModel("7"));
            friends.Add(new SliderElementModel("8"));
            friends.Add(new SliderElementModel("9"));
            friends.Add(new SliderElementModel("10"));

            if (selectButton != null)
            {
                selectButton.SetButtonEnabled(false);
            }

            slider.Initialize(sliderItem, friends, sliderList, 5);
        }

        /// <summary>
        /// Each row moves pos down by 110 both before and after it is placed, so rows sit 220 apart
        /// starting at -110: three names land at -110, -330 and -550.
        /// </summary>
        protected void populateFiendList(List<string> friendList)
        {
            int pos = 0;
            foreach (string f in friendList)
            {
                GameObject friend = (GameObject)GameObject.Instantiate(sliderItem);
                if (friend != null)
                {
                    friend.transform.parent = sliderList.transform;
                    pos -= 110;
                    friend.transform.transform.localPosition = new Vector3(0, pos, 0);
                    friend.transform.localScale = Vector3.one;
                    pos -= 110;
                    friend.name = f;
                }
            }

            // Now we have the bounds we can setup our slideable cells.
            if (friendList.Count > 3 )
            {
                // Three rows fit without scrolling. Beyond that, the bound grows by 220 per extra
                // row, less 110; for example, 5 names give 220 * 2 - 110 = 330.
                slider.SetSlideable(true);
                slider.SetUIBounds(0, 0, 0, 220 * (friendList.Count - 3) - 110);
            }
            else
            {
                slider.SetSlideable(false);
            }

            // The start position is reset after the bounds are set, whether or not the list can
            // slide.
            slider.ResetUIPosToStart();
        }

        private void OnSliderButtonPressed()
        {
            if (selectButton != null)
            {
                selectButton.SetButtonEnabled(true);
            }
        }

        private void OnSelectButtonPressed(BaseButton button)
        {
            DialogManager.GetInstance().ShowDialog(confirmDialog, DialogManager.DialogTagEnum.None);
            DialogManager.GetInstance().DismissDialog();
        }
    }
}
