/*
 * Facebook user data: a read-only id, name and email, plus a settable permissions component,
 * install flag and profile picture.
 */
namespace DorveRo.Social
{
    public interface IFacebookUser
    {
        long UserId { get; }
        string Name { get; }
        string Email { get; }
        PermissionsComponent Permissions { get; set; }
        bool AppInstalled { get; set; }
        ProfilePictureComponent ProfilePicture { get; set; }
    }
}
