using UnityEngine;
using DorveRo.MyVegas.Mobile.Meta;
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;
using DorveRo.Social;

/// <summary>
/// This view goes on the Main menu and allows players to login to Facebook via a button input.
/// </summary>
public class FacebookMainMenuButton : MonoBehaviour
{
    private GameObject loginButton;
    private ProfilePicController profilePic;

    private bool isLoggedIn;

    #region Monobehaviours
    protected virtual void Awake()
    {
        loginButton = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "LoginButton");
        profilePic = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "ProfilePicture").GetComponent<ProfilePicController>();
    }

    protected virtual void Start()
    {
        // Always starts in the logged-out view; Update switches it when the login state differs.
        ShowLoginToFacebookButton();
    }

    protected virtual void Update()
    {
        // Polled every frame; only a change in login state triggers a refresh.
        if (FacebookManager.Instance.IsLoggedIn != isLoggedIn)
            ShowFacebookStatus();
    }
    #endregion

    /// <summary>
    /// Displays the login screen or the logged in profile based on login status. 
    /// </summary>
    public void ShowFacebookStatus()
    {
        // A login with no user loaded yet still counts as logged out, so this is retried each
        // frame until the user arrives.
        if (FacebookManager.Instance.IsLoggedIn && FacebookManager.Instance.CurrentUser != null)
        {
            isLoggedIn = true;

            ShowProfilePicture();
            profilePic.SetPlayerFacebookInfo(FacebookManager.Instance.CurrentUser, PlayerProgressManagerBase.GetInstance().currentLevel);
        }
        else
        {
            ShowLoginToFacebookButton();
            isLoggedIn = false;
        }
    }

    #region Show Screens
    /// <summary>
    /// Shows the login screen
    /// </summary>
    private void ShowLoginToFacebookButton()
    {
        loginButton.SetActive(true);
        profilePic.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the profile picture
    /// </summary>
    private void ShowProfilePicture()
    {
        loginButton.SetActive(false);
        profilePic.gameObject.SetActive(true);
    }
    #endregion
}
