/*
 * Creates the provider for registered users and the user-registration provider.
 */
namespace DorveRo.Network
{
    public interface IAuthenticationProviderFactory
    {
        IAuthenticationProvider CreateRegistered();
        IUserRegistrationProvider CreateRegistrationProvider();
    }
}
