/*
 * Holds the balances and level of one account's progress, read from JSON.
 */
using Newtonsoft.Json;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class CredentialsPreviewProgress : ICredentialsPreviewProgress
	{
		public CredentialsPreviewProgress()
		{
		}

		/// <summary>
		/// Explicit interface member that returns the same Balances as the public property.
		/// </summary>
		Balances ICredentialsPreviewProgress.Balances
		{
			get { return Balances; }
		}

		[JsonProperty]
		public Balances Balances { get; private set; }

		[JsonProperty]
		public int Level { get; private set; }
	}
}
