/*
 * Settable form of the gifting friends list that stores Facebook ids as strings rather than longs.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models
{
    public class GiftingFriends
    {
        public ICollection<Friend> Friends { get; set; }

        public class Friend
        {
            public string FacebookId { get; set; }

            public int Level { get; set; }
        }
    }
}
