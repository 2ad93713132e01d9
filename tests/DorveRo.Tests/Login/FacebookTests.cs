using System;
using System.Linq;
using DorveRo.Social;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    public class FacebookTests : IDisposable
    {
        readonly Game game = new Game();

        public void Dispose()
        {
            game.Dispose();
        }

        static IFacebookManager Facebook
        {
            get { return DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance; }
        }

        [Fact]
        public void Connecting_Facebook_links_the_device_player_who_is_the_same_after_a_restart_and_log_out_logs_in_again_as_a_new_device_user()
        {
            game.ToHome(declineBlockers: false);
            GameServer.Player player = game.Player;
            string token = player.AccessToken;
            long credits = player.Credits;

            // A new player's Home view offers Facebook's benefits; its OK connects.
            BaseButton login = null;
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog != null && DialogManager.GetInstance().activeDialog.name.StartsWith("FacebookBenefitsDialog")
                && (login = Home.Button(DialogManager.GetInstance().activeDialog, "NP-okButton")).IsAcceptingInput && login.targetObject != null), "no benefits dialog");
            Home.Press(login);
            // preview, link (the server pays 50000 for the first link), then a new startup; the client holds the
            // award back from its meter (for the synced dialog to show)
            Assert.True(game.RunUntil(() => player.AccessToken != token && DialogManager.GetInstance().activeDialog != null
                && DialogManager.GetInstance().activeDialog.name.StartsWith("FacebookDeviceSyncedDialog")), "no synced dialog after the link");
            Assert.Equal(credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Same(player, game.Player);   // the new startup found the linked player by its Facebook token
            Assert.Equal(Facebook.AccessToken, player.FacebookToken);
            Assert.Equal(credits + 50000, player.Credits);
            // A finger taps its OK once its opening has grown it to its size (game time paused).
            Assert.True(game.RunUntil(() => Time.timeScale == 0));
            MetaJobs.StoreJobTests.Tap(game, DialogManager.GetInstance().activeDialog.okButton.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog == null));
            // The synced dialog pays the award in: the top bar's meter shows the server's chips.
            Assert.True(game.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == player.Credits
                && PlayerProgressManager.GetInstance().creditsBalance == player.Credits), "the top bar's meter does not show the server's chips");

            // The next start on the device is the linked player's, by the Facebook session the device kept.
            token = player.AccessToken;
            game.Restart();
            Assert.Same(player, game.Player);
            Assert.NotEqual(token, player.AccessToken);
            Assert.Equal("SI-" + player.AccountId, PlayerProgressManager.GetInstance().GetAccountSupportCode());

            // Log out: the device's own credentials went with the link, so the game starts again as a new device user.
            Facebook.Logout();
            Assert.True(game.RunUntil(() => game.Server.State.Players.Count == 2), "no new startup after the log out");
            GameServer.Player guest = game.Server.State.Players.Last();
            Assert.Null(guest.FacebookToken);
            Assert.True(game.RunUntil(() => PlayerProgressManager.GetInstance().GetAccountSupportCode() == "SI-" + guest.AccountId));
        }
    }
}
