using System;
using System.Linq;
using DorveRo.Social;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    public class FacebookTests : IDisposable
    {
        readonly LoginGame game = new LoginGame();

        public void Dispose()
        {
            game.Dispose();
        }

        static IFacebookManager Facebook
        {
            get { return DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance; }
        }

        [Fact]
        public void Connecting_Facebook_links_the_device_player_and_logs_in_again_and_log_out_logs_in_again()
        {
            game.StartToLobby();
            GameServer.Player player = game.Player;
            string token = player.AccessToken;
            long credits = player.Credits;

            Facebook.Login();
            Assert.True(game.RunUntil(() => player.AccessToken != token && PlayerProgressManager.GetInstance().creditsBalance == credits), "no new startup after the link");
            Console.WriteLine("FB token " + player.FacebookToken + " credits " + player.Credits + " client " + PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Equal(Facebook.AccessToken, player.FacebookToken);
            Assert.Equal(credits + 50000, player.Credits);
            PlayerLoop.RunFrames(30);

            token = player.AccessToken;
            Facebook.Logout();
            Assert.True(game.RunUntil(() => game.Server.State.Players.Count > 1 || player.AccessToken != token), "no new startup after the log out");
            PlayerLoop.RunFrames(30);
            Console.WriteLine("players " + game.Server.State.Players.Count);
        }
    }
}
