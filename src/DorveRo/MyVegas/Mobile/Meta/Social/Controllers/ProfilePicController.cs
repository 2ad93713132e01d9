/*
 * Drives a profile badge built from child objects: a photo plane that swaps with a default
 * silhouette, a level placard with its text and shadow, and a ring inlay tinted by level. Awake
 * looks the children up by path and starts with the silhouette and no level number. Callers then
 * either pass a user and level through SetPlayerFacebookInfo or only a friend's id through
 * SetFacebookFriendInfo. Both fetch a 200 by 200 picture from the Facebook Graph API. The download
 * result arrives later through the success and failure callbacks, which swap in the texture or
 * fall back to the silhouette. Clone copies another badge's level and texture without downloading
 * again.
 */
using System;
using UnityEngine;

using DorveRo.Social;
using DorveRo.MyVegas.Mobile.Meta.Extensions;

namespace DorveRo.MyVegas.Mobile.Meta.Social.Controllers
{
    public class ProfilePicController : MonoBehaviour
    {
        // TextMeshes for the level text objects
        private tk2dTextMesh levelText;
        private tk2dTextMesh levelTextShadow;
        private tk2dSprite levelPlacard;

        // This is the inlay on the frame that we color according to vip level
        private tk2dSprite coloredRingInlay;

        // This is the default player sillouete that shows when there is no image loaded
        private tk2dSprite defaultImage;

        // This is the plane that the player image gets put onto when it has finished loading
        private GameObject imagePlane;
        protected Texture2D loadedImage;

        public bool HasProfileImage { get; set; }

        private IFacebookUser playerInfo;
        private int playerLevel;
        private bool playerProfile = true;

        /// <summary>
        /// Setting the level recolors the badge and rewrites its text. Levels below 1 hide the
        /// level text, so the -1 set in Awake starts the badge without a number, while a level of 1
        /// or more shows the text again if it was hidden.
        /// </summary>
        public int PlayerLevel
        {
            get { return playerLevel; }
            set
            {
                playerLevel = value;
                SetLoyaltyValue(PlayerLevel);
                if (playerLevel < 1)
                {
                    ShowUserLevel(false);
                }
                else
                {
                    if (!IsUserLevelVisible())
                    {
                        ShowUserLevel(true);
                    }
                }
            }
        }

        /// <summary>
        /// Each child is optional: a missing path leaves its field null, and the show, hide and
        /// level methods check for that before touching it.
        /// </summary>
        protected virtual void Awake()
        {
            GameObject go = null;
            go = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "LevelPlacard/LevelText");
            if (go != null)
            {
                levelText = go.GetComponent<tk2dTextMesh>();
            }

            go = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "LevelPlacard/LevelText/Shadow");
            if (go != null)
            {
                levelTextShadow = go.GetComponent<tk2dTextMesh>();
            }

            go = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "LevelPlacard");
            if (go != null)
            {
                levelPlacard = go.GetComponent<tk2dSprite>();
            }

            go = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Ring/Inlay");
            if (go != null)
            {
                coloredRingInlay = go.GetComponent<tk2dSprite>();
            }

            go = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "DefaultImage");
            if (go != null)
            {
                defaultImage = go.GetComponent<tk2dSprite>();
            }

            imagePlane = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "ImagePlane");
            ShowDefaultUserImage();
            HasProfileImage = false;
            // Set last, after the children are found, because the PlayerLevel setter writes to
            // them.
            PlayerLevel = -1;
        }

        /// <summary>
        /// The ring inlay is tinted only while the badge shows a player profile;
        /// SetFacebookFriendInfo clears that flag, so a friend's badge keeps its inlay color. The
        /// placard and text are updated only when both exist, and the shadow only when present.
        /// </summary>
        private void SetLoyaltyValue(int level)
        {
            if (playerProfile)
            {
                coloredRingInlay.color = VIPColors.GetColorForLevel(level);
            }

            if (levelPlacard == null || levelText == null)
            {
                return;
            }

            tk2dTextMeshUtils.SetText(levelText, "" + level);
            if (levelTextShadow != null)
            {
                tk2dTextMeshUtils.SetText(levelTextShadow, "" + level);
            }
            levelPlacard.color = VIPColors.GetColorForLevel(level);
        }

        public void HideDefaultUserImage()
        {
            if (imagePlane != null)
            {
                imagePlane.SetActive(true);
            }
            if (defaultImage != null)
            {
                defaultImage.gameObject.SetActive(false);
            }
        }

        public void ShowDefaultUserImage()
        {
            if (imagePlane != null)
            {
                imagePlane.SetActive(false);
            }
            if (defaultImage != null)
            {
                defaultImage.gameObject.SetActive(true);
            }
        }

        public void ShowUserLevel(bool shouldShow)
        {
            if (levelText != null)
            {
                levelText.gameObject.SetActive(shouldShow);
            }

            if (levelTextShadow != null)
            {
                levelTextShadow.gameObject.SetActive(shouldShow);
            }
        }

        private bool IsUserLevelVisible()
        {
            if (levelText == null)
            {
                return false;
            }
            return levelText.gameObject.activeSelf;
        }

        /// <summary>
        /// Marks the badge as a player profile, so level changes tint the ring again. It shows the
        /// level only for levels of 1 or more, then starts the picture download for the user's id.
        /// </summary>
        public void SetPlayerFacebookInfo(IFacebookUser userInfo, int userLevel = 1)
        {
            ShowUserLevel(userLevel >= 1);

            playerProfile = true;

            playerInfo = userInfo;
            PlayerLevel = userLevel;
            SetLoyaltyValue(PlayerLevel);
 
            GetProfileImage(playerInfo.UserId.ToString(), 200, 200, imagePlane);
        }

        /// <summary>
        /// Loads only the picture; the level, texts and ring are left as they are.
        /// </summary>
        public void SetFacebookFriendInfo(string fbId)
        {
            // Invalidate the player profile so it does not overwrite the color inlay
            playerProfile = false;

            // Get our friend information and image
            GetProfileImage(fbId, 200, 200, imagePlane);
        }

        /// <summary>
        /// Fills the id and size into the Graph picture query and hands it to WWWImageGet together
        /// with the success and failure callbacks below.
        /// </summary>
        private void GetProfileImage(string facebookId, int width, int height, GameObject userImage)
        {
            string imageURL = string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}", facebookId, width, height);

            // it's important to unload any image now or we don't swap in
            loadedImage = null;

            WWWImageGet.GetDataForImageURL(imageURL, userImage, OnProfileImageLoadSuccess, OnProfileImageLoadFailed, false);
        }

        /// <summary>
        /// Copies level and image state from another badge. When the source has an image and both
        /// image planes exist, the source's main texture is shown here with no new download;
        /// otherwise the level is reset to 1 and the silhouette is shown.
        /// </summary>
        public void Clone(ProfilePicController cloneFrom)
        {
            if (cloneFrom != null)
            {
                PlayerLevel = cloneFrom.PlayerLevel;
                HasProfileImage = cloneFrom.HasProfileImage;

                if (levelText != null && cloneFrom.levelText != null)
                {
                    levelText.Clone(cloneFrom.levelText);
                }

                if (levelTextShadow != null && cloneFrom.levelTextShadow != null)
                {
                    levelTextShadow.Clone(cloneFrom.levelTextShadow);
                }

                if (imagePlane != null && cloneFrom.imagePlane != null && HasProfileImage)
                {
                    HideDefaultUserImage();
                    imagePlane.SetMaterialTexture(cloneFrom.imagePlane.GetMainTexture());
                    defaultImage.gameObject.SetActive(false);
                }
                else
                {
                    PlayerLevel = 1;
                    ShowDefaultUserImage();
                }
            }
        }
 
        /// <summary>
        /// Runs when the download finishes, possibly after the badge's object was destroyed;
        /// Unity's overloaded equality makes a destroyed component compare equal to null, which is
        /// why this is tested. The texture is put on the plane and kept as loadedImage for
        /// applyImage and isImageLoaded, and the downloaded data is loaded into it. Any exception
        /// is logged, not thrown.
        /// </summary>
        private void OnProfileImageLoadSuccess(WWW connection, string imageUrl, Texture2D texture)
        {
            try
            {
                if (this != null && texture != null && connection != null)
                {
                    HideDefaultUserImage();
                    if (imagePlane != null)
                    {
                        imagePlane.GetComponent<Renderer>().material.mainTexture = texture;
                    }

                    loadedImage = texture;
                    connection.LoadImageIntoTexture(texture);
                    HasProfileImage = true;
                }
                else if (this == null)
                {
                    PSLog.LogError("[ProfilePicController] - Error loading user profile image[" + imageUrl + "]: THIS == NULL! (user closed popup early)");
                }
            }
            catch (Exception e)
            {
                PSLog.LogError("[ProfilePicController] - Error loading user profile image[" + imageUrl + "]: " + e);
            }
        }

        /// <summary>
        /// On failure the badge falls back to the silhouette and takes the current level from the
        /// player progress manager. HasProfileImage is cleared even when the object is gone.
        /// </summary>
        private void OnProfileImageLoadFailed(string imageUrl, string error)
        {
            if (this != null)
            {
                PlayerLevel = PlayerProgressManagerBase.GetInstance().currentLevel;
                ShowDefaultUserImage();
            }
            PSLog.LogError("[ProfilePicController] - Error loading user profile image[" + imageUrl + "]: " + error);
            HasProfileImage = false;
        }

        /// <summary>
        /// Dropping the cached texture makes isImageLoaded return false and turns applyImage into a
        /// no-op until the next successful download.
        /// </summary>
        public void unloadImage()
        {
            loadedImage = null;
        }

        public bool isImageLoaded()
        {
            return loadedImage != null;
        }

        /// <summary>
        /// Puts the cached texture back on the plane without downloading; does nothing until a
        /// download has succeeded.
        /// </summary>
        public void applyImage()
        {
            if (imagePlane != null && loadedImage != null)
            {
                HideDefaultUserImage();
                imagePlane.GetComponent<Renderer>().material.mainTexture = loadedImage;
            }
        }
    }
}
