/*
 * String constants for social and friend-list events. In several cases the string value differs
 * from the constant's name, such as getAllFriendsEvent.
 */
namespace DorveRo.MyVegas.Mobile.Meta.Events
{
	public class SocialEvents
	{
		public const string getAllFriendsEvent = "GetFriends";
		public const string getFriendEvent = "RetrieveFriend";
		public const string handleFacebookResult = "HandleFacebookResult";
		public const string handleFacebookFriendsListParsed = "FacebookResultsParsed";
		public const string getSuggestedFriends = "GetSuggestedFriends";
		public const string onSuggestedFriendsReceived = "SuggestedFriendsReceived";
	}
}
