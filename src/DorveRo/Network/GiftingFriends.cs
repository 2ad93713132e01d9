/*
 * List of giftable friends, each with a numeric Facebook id and a level, filled by Json.NET
 * through private setters and printed one friend per line.
 */
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorveRo.Network
{
	public class GiftingFriends
	{
		[JsonProperty]
		public ICollection<Friend> Friends { get;  private set; }

		public override string ToString()
		{
			// A null list and an empty list both give this fixed message instead of an empty
			// string.
			if (Friends == null || Friends.Count == 0)
			{
				return "No giftable friends have been found on the server!";
			}

			var stringBuilder = new StringBuilder();
			foreach (var friend in Friends)
			{
				stringBuilder.AppendLine(friend.ToString());
			}
			return stringBuilder.ToString();
		}

		public class Friend
		{
			private const string toStringFormat = "GiftingFriend.cs FacebookID is : {0}, level is: {1}";

			[JsonProperty]
			public long FacebookId { get;  private set; }

			[JsonProperty]
			public int Level { get;  private set; }

			public override string ToString()
			{
				return string.Format(toStringFormat, FacebookId, Level);
			}
		}
	}
}
