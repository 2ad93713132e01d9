/*
 * Shows one Facebook friend in a horizontal slider. Initialize hands the friend and level from a
 * FacebookFriendSliderModel to the cell's ProfilePicController and writes a shortened name.
 * Pressing the cell's ScalingButton toggles the model's isSelected flag and calls
 * processSelectedElement; the cell itself draws no selection highlight. FacebookFriendSliderModel
 * carries the user and the level, and its third constructor looks the user up by player id.
 */
using System;
using DorveRo.MyVegas.Mobile.Meta.Events;
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;
using DorveRo.MyVegas.Mobile.Meta;
using DorveRo.Social;
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Views
{
    public class ChooseFriendsHorizCell : SliderElementView
    {
        public tk2dTextMesh textMeshPlayerName;
        public tk2dTextMesh textMeshPlayerLevel;
        public ProfilePicController profilePicController;

        private bool isInitialized = false;

        /// <summary>
        /// Other model types only get base initialization and selection; the picture and name are
        /// filled only for a FacebookFriendSliderModel.
        /// </summary>
        public override bool Initialize(SliderElementModel model, LinkedElementSlider slider = null)
        {
            if (!isInitialized)
            {
                oneTimeInitilization();
            }
            base.Initialize(model, slider);

            if (model is FacebookFriendSliderModel)
            {
                FacebookFriendSliderModel fbModel = model as FacebookFriendSliderModel;
                if (fbModel != null)
                {
                    profilePicController.SetPlayerFacebookInfo(fbModel.fbUser as FacebookUserInfo, fbModel.FacebookPlayerLevel);
                    tk2dTextMeshUtils.SetText(textMeshPlayerName, processFriendName(fbModel.fbUser.Name));
                }
            }

            setSelected(model.isSelected);

            return true;
        }

        /// <summary>
        /// Adds the press handler and sets the flag that stops Initialize from adding it again.
        /// </summary>
        virtual public void oneTimeInitilization()
        {
            ScalingButton button = this.gameObject.transform.GetComponent<ScalingButton>();
            if (button != null)
            {
                button.ButtonPressedEvent += OnSelectButtonPressed;
            }
            isInitialized = true;
        }

        private void OnSelectButtonPressed(BaseButton button)
        {
            setSelected(!model.isSelected);
            processSelectedElement();
        }

        public override void setSelected(bool isNowSelected)
        {
            if (isNowSelected)
            {
                model.isSelected = true;
            }
            else
            {
                model.isSelected = false;
            }
        }

        /// <summary>
        /// Keeps every word but the last and reduces the last to its initial and a period, so "Ana
        /// Maria Lopez" becomes "Ana Maria L.". A single word, or a name made only of spaces, comes
        /// back unchanged.
        /// </summary>
        public string processFriendName(string name)
        {
            string processedName = string.Empty;
            char[] cSeparator = { ' ' };
            string[] frindNames = name.Split(cSeparator, StringSplitOptions.RemoveEmptyEntries);
            if (frindNames.Length > 1)
            {
                foreach (string n in frindNames)
                {
                    if (n != frindNames[frindNames.Length - 1])
                    {
                        processedName += n + " ";
                    }
                    else
                    {
                        // Empty words are dropped by the split, so the last word has a first letter.
                        processedName += n[0] + ".";
                    }
                }
            }
            else
            {
                processedName = name;
            }

            return processedName;
        }
    }

    public class FacebookFriendSliderModel : SliderElementModel
    {
        public FacebookFriendSliderModel()
        {
            isSelected = false;
        }

        public FacebookFriendSliderModel(FacebookUserInfo fbUser)
        {
            this.fbUser = fbUser;
            isSelected = false;
        }

        /// <summary>
        /// Looks the user up by id through the FacebookManager singleton; with the other
        /// constructors FacebookPlayerLevel stays 0.
        /// </summary>
        public FacebookFriendSliderModel(long playerID, int playerLevel)
        {
            fbUser = Singleton<IFacebookManager, FacebookManager>.Instance.GetFacebookUser(playerID);
            FacebookPlayerLevel = playerLevel;
        }

        public int FacebookPlayerLevel { get; private set; }

        public IFacebookUser fbUser { get; private set; }
    }
}
