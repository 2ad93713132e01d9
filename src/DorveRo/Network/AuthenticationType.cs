/*
 * Lists the ways a user can authenticate; None is zero, the default.
 */
namespace DorveRo.Network
{
    public enum AuthenticationType
    {
        None,
        Device,
        Email,
        Facebook,
        Token
    }
}
