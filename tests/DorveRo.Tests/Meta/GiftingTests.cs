using System;
using System.IO;
using System.Linq;
using DorveRo.MyVegas.Mobile.Meta.Events;
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;
using DorveRo.Network;
using DorveRo.Social;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Meta
{
    /// <summary>Gifting: the gift dialog's events answered through Facebook app requests.</summary>
    public class GiftingTests : IDisposable
    {
        private readonly string dataDir;

        public GiftingTests()
        {
            dataDir = Fresh.Player("meta-gift");
            EventController.RemoveAllEvents();
            Environment.SetEnvironmentVariable("DORVERO_FB_FRIENDS", "1001:Ann Lee,1002:Bob Ray");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DORVERO_FB_FRIENDS", null);
            EventController.RemoveAllEvents();
            FB.LogOut();
        }

        [Fact]
        public void Suggested_friends_come_from_Facebook_and_a_gift_goes_out_as_an_app_request()
        {
            MetaControllers meta = new GameObject("MetaControllers").AddComponent<MetaControllers>();
            PlayerLoop.RunFrame();
            Assert.NotNull(meta.GiftController);

            IFacebookManager facebook = DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance;
            facebook.Initialize();
            Assert.True(PlayerLoop.RunUntil(() => FB.IsInitialized, 600));
            facebook.Login();
            Assert.True(PlayerLoop.RunUntil(() => facebook.CurrentUser != null, 600));

            GiftingFriends suggested = null;
            EventController.OnEvent<GiftingFriends>("SuggestedFriendsReceived", friends => suggested = friends);
            EventController.TriggerEvent("GetSuggestedFriends");
            Assert.True(PlayerLoop.RunUntil(() => suggested != null, 600));
            Assert.Equal(new long[] { 1001, 1002 }, suggested.Friends.Select(f => f.FacebookId).OrderBy(id => id));

            FacebookUserInfo sentTo = null;
            int sentChips = 0, sentLevel = 0;
            EventController.OnEvent<FacebookUserInfo, int, int>("SendGiftSuccess", (friend, chips, level) =>
            {
                sentTo = friend; sentChips = chips; sentLevel = level;
            });
            var bob = new FacebookUserInfo(1002, "Bob Ray", null, true);
            EventController.TriggerEvent("SendGiftAppRequest", new GiftingDataInfo("token-1", 5000m), bob, null, 7);
            Assert.True(PlayerLoop.RunUntil(() => sentTo != null, 600));

            Assert.Same(bob, sentTo);
            Assert.Equal(5000, sentChips);
            Assert.Equal(7, sentLevel);
            string requests = File.ReadAllText(Path.Combine(dataDir, "vendor-records", "Facebook.log"));
            Assert.Contains("AppRequest", requests);
            Assert.Contains("to=1002", requests);
            Assert.Contains("token-1", requests);
        }
    }
}
