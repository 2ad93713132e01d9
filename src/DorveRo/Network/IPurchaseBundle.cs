using System;


using UnityEngine;

namespace DorveRo.Network
{
	public interface IPurchaseBundle
	{
		string AnalyticsId { get; }

		IapProductProductTypes Type { get; set; }

		/// <summary>
		/// Id is a short. Do not use it as a parameter for event tracking.
		/// </summary>
		short Id { get; } //Make sure not to use Id as a parameter for event tracking

		long CreditsTotal	{ get; }
		long BaseCredits { get; }
		short BonusCreditsPercent { get; }

		int Loyalty { get; }

		short DecorationType { get; }

		string ProductId { get; }

		decimal USDAmount { get; }

		string OGUrl { get; }

		decimal USDOriginalValue { get; }

		bool SpinEnabled { get; }

		/// <summary>
		/// Null when the bundle grants no experience multiplier.
		/// </summary>
		TimeSpan? ExperienceMultiplierDuration { get; }
	}
}
