/*
 * One game's availability record read from JSON; [JsonProperty] lets the serializer fill the
 * private setters, so other code can only read the values.
 */
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class GameAvailability
	{
		[JsonProperty]
		public string Availability { get; private set; }

		[JsonProperty]
		public int DisplayOrder { get; private set; }

		[JsonProperty]
		public string GameId { get; private set; }

		[JsonProperty]
		public bool LevelLocked { get; private set; }

		[JsonProperty]
		public int UnlockLevel { get; private set; }
	}
}
