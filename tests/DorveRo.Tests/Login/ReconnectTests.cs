/*
 * Checks how the client recovers when its calls to the in-process game server fail. Each test sets
 * up the failure first: it queues one with game.Server.FailNext, stops the server, or raises the
 * server's minimum client version. It then makes a request and steps the game with RunUntil until
 * the expected dialog, resend or new login appears. A new startup shows as a change in the
 * player's AccessToken. A change of account shows in the support code, "SI-" plus the server's
 * AccountId. Shown and Title read the open dialog and its title text, and most checks match that
 * text exactly in upper case.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Login
{
    /// <summary>Account reset and the reconnects after a network error, a forced upgrade and play elsewhere.</summary>
    public class ReconnectTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own Game; lobby: false
        /// leaves reaching the lobby to the test, which lets the reset test fail the startup
        /// instead of calling ToLobby.
        /// </summary>
        readonly Game game = new Game(lobby: false);

        public void Dispose()
        {
            game.Dispose();
        }

        /// <summary>
        /// Null while no dialog is open, which the resend test asserts.
        /// </summary>
        static Dialog Shown
        {
            get { return DialogManager.GetInstance().activeDialog; }
        }

        /// <summary>A request of the player's (the balances), failing as the server answers it.</summary>
        static void Request()
        {
            // The callback drops the answer; the tests that use this look only at the dialog the
            // failure brings.
            DotNetMobileServer.GetInstance().GetBalances(balances => { });
        }

        static string Title(Dialog dialog)
        {
            return dialog.titleText.GetComponent<tk2dTextMesh>().text;
        }

        [Fact]
        public void A_startup_that_asks_for_a_new_account_resets_it_and_logs_in_as_a_new_device_user()
        {
            // The 401's body sets ShouldCreateNewAccount, and the test expects the account reset
            // dialog from it.
            game.Server.FailNext("startup", 401, new { Message = "Account gone", ShouldCreateNewAccount = true });
            Assert.True(game.RunUntil(() => Shown is AccountResetDialog), "no account reset dialog");
            GameServer.Player first = game.Player;
            // A stray key set before the reset, so the later check can prove that the reset
            // cleared PlayerPrefs.
            PlayerPrefs.SetString("SOMETHING_KEPT", "x");

            // The reset takes two presses: the reset button, then the confirmation dialog's OK.
            Home.Press(Home.Button(Shown, "ResetAccountButton"));
            Assert.True(game.RunUntil(() => Shown != null && Title(Shown) == "RESET ACCOUNT?"));
            Home.Press(Shown.okButton.GetComponent<BaseButton>());   // "Reset"
            Assert.False(PlayerPrefs.HasKey("SOMETHING_KEPT"));
            game.ToLobby();

            // The first player stays on the server and the startup after the reset adds a second
            // one, which the client is now logged in as.
            Assert.Equal(2, game.Server.State.Players.Count);
            GameServer.Player second = game.Server.State.Players.Last();
            Assert.NotSame(first, second);
            Assert.Equal("SI-" + second.AccountId, PlayerProgressManager.GetInstance().GetAccountSupportCode());
        }

        [Fact]
        public void A_request_that_fails_once_is_sent_again_after_a_new_startup_without_a_dialog()
        {
            game.ToLobby();
            GameServer.Player player = game.Player;
            string token = player.AccessToken;
            player.Credits = 777777;
            // Only the next balances call fails; the credits set above identify the answer of the
            // resent call.
            game.Server.FailNext("balances", 500);
            DorveRo.Network.Models.Balances balances = null;
            DotNetMobileServer.GetInstance().GetBalances(b => balances = b);

            Assert.True(game.RunUntil(() => balances != null), "the request was not sent again");
            Assert.Equal(777777, balances.Credits);
            // The changed token shows the resend came after a new startup, and the null Shown that
            // no dialog was raised.
            Assert.NotEqual(token, player.AccessToken);
            Assert.Null(Shown);
        }

        [Fact]
        public void After_a_server_error_the_connection_error_dialog_logs_in_again()
        {
            game.ToLobby();
            GameServer.Player player = game.Player;
            string token = player.AccessToken;
            game.Server.FailNext("balances", 500);
            game.Server.FailNext("startup", 500);   // the recovery's new startup fails too
            Request();
            // The dialog comes only because both calls failed; the token is unchanged since no
            // startup got through.
            Assert.True(game.RunUntil(() => Shown != null && Title(Shown) == "CONNECTION ERROR"), "no connection error dialog");
            Assert.Equal(token, player.AccessToken);

            Home.Press(Shown.cancelButton.GetComponent<BaseButton>());   // its one button ("OK") is the cancel button
            // The press leads to a new login: a new token for the same server player.
            Assert.True(game.RunUntil(() => player.AccessToken != token), "no new startup");
            Assert.Same(player, game.Player);
        }

        [Fact]
        public void A_lost_connection_shows_the_connection_error_dialog_whose_OK_sends_the_request_again_once_the_server_answers()
        {
            game.ToLobby();
            game.Player.Credits = 654321;
            game.Server.Stop();
            DorveRo.Network.Models.Balances balances = null;
            DotNetMobileServer.GetInstance().GetBalances(b => balances = b);
            // With the server stopped, the balances call cannot reach it; the callback stays unset
            // while the dialog is up.
            Assert.True(game.RunUntil(() => Shown is ConnectionErrorDialog && Shown.okButton.GetComponent<BaseButton>().IsEnabled), "no connection error dialog");
            Assert.Null(balances);

            // The network is back (the stand-in listens again, on a new port).
            game.Server.Start();
            // Without pointing the client's root URL at the server's new base URL, the resend
            // would still go to the old address.
            DorveRo.Network.NetworkManager.Instance.RootUrl = new Uri(game.Server.BaseUrl);
            Home.Press(Shown.okButton.GetComponent<BaseButton>());   // "OK": try again
            Assert.True(game.RunUntil(() => balances != null), "the request was not sent again");
            Assert.Equal(654321, balances.Credits);
            // Once the resend succeeds, the connection error dialog goes away.
            Assert.True(game.RunUntil(() => !(Shown is ConnectionErrorDialog)), "the dialog stayed");
        }

        [Fact]
        public void A_session_taken_elsewhere_blocks_play_until_the_player_takes_it_back()
        {
            game.ToLobby();
            GameServer.Player player = game.Player;
            string token = player.AccessToken;
            // A 409 whose body sets SessionAcquiredElsewhere brings the NEW SESSION dialog; the
            // token stays as it was until the player presses Play.
            game.Server.FailNext("balances", 409, new { Message = "Session acquired elsewhere", SessionAcquiredElsewhere = true });
            Request();
            Assert.True(game.RunUntil(() => Shown != null && Title(Shown) == "NEW SESSION"), "no new session dialog");
            Assert.Equal(token, player.AccessToken);

            Home.Press(Shown.cancelButton.GetComponent<BaseButton>());   // "Play"
            Assert.True(game.RunUntil(() => player.AccessToken != token), "no new startup");
        }

        [Fact]
        public void An_older_client_than_the_server_takes_is_told_to_upgrade()
        {
            game.ToLobby();
            // A minimum of 999.0 is above the client's version, so the next request brings the NEW
            // VERSION dialog.
            game.Server.MinimumClientVersion = "999.0";
            Request();
            Assert.True(game.RunUntil(() => Shown != null && Title(Shown) == "NEW VERSION"), "no upgrade dialog");
            // Only prints the URLs the game opened, for reading in the test output; nothing is
            // asserted on them.
            Console.WriteLine("opened " + string.Join(",", PlayerLoop.OpenedURLs));
        }
    }
}
