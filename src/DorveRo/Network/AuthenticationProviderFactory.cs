/*
 * Keeps a static list of provider factories in registration order and asks them in that order,
 * returning the first non-null provider, or null if none yields one.
 */
using System.Collections.Generic;

namespace DorveRo.Network
{
	public static class AuthenticationProviderFactory
	{
		private static IList<IAuthenticationProviderFactory> providers = new List<IAuthenticationProviderFactory>();

		public static void RegisterProvider(IAuthenticationProviderFactory provider)
		{
			providers.Add(provider);
		}

		public static IAuthenticationProvider GetRegisteredProvider()
		{
			foreach(IAuthenticationProviderFactory factory in providers)
			{
				IAuthenticationProvider provider = factory.CreateRegistered();
				if(provider != null)
				{
					return provider;
				}
			}

			return null;
		}

		public static IUserRegistrationProvider GetRegistrationProvider()
		{
			foreach(IAuthenticationProviderFactory factory in providers)
			{
				// Only factories that themselves implement IUserRegistrationProvider are asked;
				// others are skipped even if they could create one.
				IUserRegistrationProvider userRegistrationProvider = factory as IUserRegistrationProvider;

				if(userRegistrationProvider != null)
				{
					IUserRegistrationProvider provider = factory.CreateRegistrationProvider();

					if(provider != null)
					{
						return provider;
					}
				}
			}

			return null;
		}
	}
}
