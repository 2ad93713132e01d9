/*
 * Caches a user's friends and other known users, fed by Graph responses. RetrieveFacebookFriends
 * requests /me/friends and passes the response, together with ParseFacebookFriends, to the
 * caller's handler, which calls the parser with the deserialized data. Parsing runs through
 * ThreadManager.RunAsync: it builds new collections, indexes name words in a search tree, swaps
 * the collections in and then sets facebookFriendsReady. Lookups read the friend dictionary and a
 * separate cache of users added one by one, which parsing never clears.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Facebook.Unity;

namespace DorveRo.Social
{
    public partial class FriendController
    {

        /// <summary>
        /// Created on the first populate and then reused, so words from earlier friend lists stay
        /// in it after a refetch.
        /// </summary>
        private TernaryTreeSearch<long> friendTreeSearch;
        /// <summary>
        /// Filled only by AddFacebookUser and checked before facebookFriends in GetFacebookUser.
        /// </summary>
        private Dictionary<long, IFacebookUser> facebookUsers;
        private Dictionary<long, IFacebookUser> facebookFriends;
        private List<IFacebookUser> facebookFriendsPlayingApp;
        private List<IFacebookUser> sortedFacebookFriends;
        /// <summary>
        /// Set to true only after all three collections have been replaced.
        /// </summary>
        public bool facebookFriendsReady;

        private const string friendsEndPoint = @"/me/friends";
        /// <summary>
        /// Splits a name into runs of word characters: "Ana-Maria Lee" yields "Ana", "Maria" and
        /// "Lee", each mapped to the same user id in the tree.
        /// </summary>
        Regex friendMatchExpression = new Regex(@"\w+");

        public FriendController()
        {
            facebookFriends = new Dictionary<long, IFacebookUser>();
            facebookUsers = new Dictionary<long, IFacebookUser>();
            facebookFriendsPlayingApp = new List<IFacebookUser>();
            sortedFacebookFriends = new List<IFacebookUser>();
        }

        public List<IFacebookUser> FacebookFriendsPlayingApp
        {
            get { return facebookFriendsPlayingApp; }
            private set { facebookFriendsPlayingApp = value; }
        }

        public List<IFacebookUser> SortedFacebookFriends
        {
            get { return sortedFacebookFriends; }
            private set { sortedFacebookFriends = value; }
        }

        /// <summary>
        /// Clears the lists in place, so any list already handed out through the properties is
        /// emptied too.
        /// </summary>
        private void ClearControllerData()
        {
            facebookFriends.Clear();
            facebookFriendsPlayingApp.Clear();
            sortedFacebookFriends.Clear();
        }

        /// <summary>
        /// Runs on another thread; the lists are built aside and swapped in when complete.
        /// Check facebookFriendsReady before use.
        /// </summary>
        private void ParseFacebookFriends(IDictionary<string, object> facebookData)
        {
            // Kick off this data to be parsed in a parallel thread, shouldnt be required unless a user has over 1000 friends  //
            Action callback = () =>
            {
                // New collections are built so a repeated fetch replaces the friend list
                // rather than adding to it.
                Dictionary<long, IFacebookUser> parsedFriends = new Dictionary<long, IFacebookUser>();
                List<IFacebookUser> parsedFriendsPlayingApp = new List<IFacebookUser>();

                // Without "data" nothing is swapped and facebookFriendsReady keeps its earlier
                // value.
                if (facebookData.ContainsKey("data"))// PARSE FRIENDS
                {
                    List<object> friendsInfo = facebookData["data"] as List<object>;

                    foreach (Object friendInfo in friendsInfo)
                    {
                        IFacebookUser friend = new FacebookUserInfo(friendInfo);

                        // A repeated UserId makes Add throw before the swap, so the previous
                        // collections stay in place.
                        parsedFriends.Add(friend.UserId, friend);

                        parsedFriendsPlayingApp.Add(friend);
                    }

                    parsedFriendsPlayingApp.Sort((userA, userB) =>
                    {
                        // A culture-sensitive comparison of names; a null Name sorts first.
                        return string.Compare(userA.Name, userB.Name);
                    });

                    // Indexed while the old collections are still the ones in use.
                    PopulateFriendSearchTree(parsedFriendsPlayingApp);

                    facebookFriends = parsedFriends;
                    facebookFriendsPlayingApp = parsedFriendsPlayingApp;
                    // Both properties now point to the same list, so the sort above also orders
                    // FacebookFriendsPlayingApp.
                    sortedFacebookFriends = parsedFriendsPlayingApp;

                    facebookFriendsReady = true;
                }
            }; // end callback  //

            ThreadManager.RunAsync(callback);
        }


        private void PopulateFriendSearchTree(IEnumerable<IFacebookUser> friendList)
        {
            if (friendTreeSearch == null)
            {
                friendTreeSearch = new TernaryTreeSearch<long>();
            }

            string word = string.Empty;
            long person = -1;

            foreach (var item in friendList)
            {
                if (item == null)
                {
                    continue;
                }

                word = item.Name;
                person = item.UserId;

                foreach (Match m in friendMatchExpression.Matches(word))
                {
                    if (!m.Success)
                    {
                        continue;
                    }

                    friendTreeSearch.Add(m.Value, person);
                }
            }

        }


        /// <summary>
        /// Without a session no request is sent and parseResult is never called.
        /// </summary>
        public void RetrieveFacebookFriends(Action<IGraphResult, Action<IDictionary<string, object>>> parseResult)
        {
            if (FB.IsLoggedIn)
            {
                FB.API(friendsEndPoint, Facebook.Unity.HttpMethod.GET, (graphResult) =>
                       {
                           parseResult(graphResult, ParseFacebookFriends);
                       }, new Dictionary<string, string>() { { "access_token", AccessToken.CurrentAccessToken.TokenString } });
            }
        }


        /// <summary>
        /// Up to howMany distinct friends picked at random, in random order; fewer when there are
        /// not that many friends.
        /// </summary>
        public List<IFacebookUser> GetRandomFacebookFriendForInvite(int howMany)
        {
            // Copies the friends, then removes each one as it is picked, so there are no repeats.
            // Example: 5 friends and howMany 3 give three draws from lists of 5, 4 and 3; howMany
            // 0 or less returns an empty list.
            List<IFacebookUser> candidates = new List<IFacebookUser>(facebookFriends.Values);
            List<IFacebookUser> picked = new List<IFacebookUser>();
            System.Random random = new System.Random();

            while (picked.Count < howMany && candidates.Count > 0)
            {
                int index = random.Next(candidates.Count);
                picked.Add(candidates[index]);
                candidates.RemoveAt(index);
            }

            return picked;
        }

        /// <summary>
        /// Only searches the parsed friend list, not the users added through AddFacebookUser.
        /// </summary>
        public IFacebookUser GetFacebookFriend(long fbUserId)
        {
            if (facebookFriends.ContainsKey(fbUserId))
            {
                return facebookFriends[fbUserId];
            }

            return null;
        }

        public IFacebookUser GetFacebookUser(long fbUserId)
        {
            if (facebookUsers.ContainsKey(fbUserId))
            {
                return facebookUsers[fbUserId];
            }
            else if (facebookFriends.ContainsKey(fbUserId))
            {
                return facebookFriends[fbUserId];
            }
            return null;
        }


        public void AddFacebookUser(IFacebookUser user)
        {
            // The first object stored for an id is kept, and later ones with the same id are
            // ignored.
            if (!facebookUsers.ContainsKey(user.UserId))
            {
                facebookUsers.Add(user.UserId, user);
            }
        }

    }
}
