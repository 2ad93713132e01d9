using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	/// <summary>
	/// Result of the bonus wheel offered with a purchase. It carries the new balances, the wheel
	/// shown and the outcome of the spin.
	/// </summary>
	public class PurchasePackageSpin
	{
		public PurchasePackageSpin()
		{
		}

		[JsonProperty]
		public Balances Balances { get; set; }

		[JsonProperty]
		public Wheel PurchaseWheel { get; set; }

		[JsonProperty]
		public Result PurchaseWheelResult { get; set; }

		[JsonProperty]
		public bool IsPreviousResult { get; set; } //sometimes the server will return a previous result ie - a user is trying to make a purchase, but has already earned a spin result that hasn't been used up, so the server just gives it to them. Because a user is allowed to earn spin results apart from making a purchase.

		/// <summary>
		/// Outcome of one purchase wheel spin. The credit amounts are decimal, to match the server
		/// payload.
		/// </summary>
		public class Result
		{
			public Result()
			{

			}

			[JsonProperty]
			public int SpinMultiplier { get; set; }

			[JsonProperty]
			public decimal TotalCreditsGained { get; set; }

			[JsonProperty]
			public decimal SpinCreditsGained { get; set; }

		}

	}
}
