namespace DorveRo.Social
{
    /// <summary>
    /// The profile picture slot of a Facebook user (IFacebookUser.ProfilePicture); nothing fills
    /// it yet, the views load pictures through ProfilePicController.
    /// </summary>
    public class ProfilePictureComponent
    {
    }
}
