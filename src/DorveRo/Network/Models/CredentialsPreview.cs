/*
 * Holds a credentials preview: whether more accounts can be associated, plus the level and
 * balances of the anonymous and the Facebook progress, each in the nested Progress type.
 */
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
	public class CredentialsPreview : CredentialsPreviewBase
	{
		public CredentialsPreview()
		{
		}

		public bool CanAssociateAdditionalAccounts { get; set; }
		public Progress AnonymousProgress { get; set; }
		public Progress FacebookProgress { get; set; }

		public class Progress
		{
			public Progress()
			{
			}

			public Balances Balances { get; set; }
			public int Level { get; set; }
		}
	}
}
