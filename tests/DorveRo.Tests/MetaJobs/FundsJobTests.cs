using System;
using System.Collections.Generic;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class FundsJobTests : IDisposable
    {
        readonly SlotsLobby lobby = new SlotsLobby("funds");

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void A_spin_the_balance_cannot_pay_sends_no_spin_and_opens_the_stores_insufficient_funds_dialog()
        {
            SlotGame game = new SlotGame(lobby, "MayanChief", typeof(MayanChiefSlotsSubView), 30, 0);
            long cost = game.View.GetSpinCost();
            PlayerProgressManager.GetInstance().SetCreditsBalance(cost - 1);   // the player has lost down to less than a spin
            long experience = lobby.Player.Experience;
            long credits = lobby.Player.Credits;
            // The store's asset bundle only a Unity build holds: the dialog asked of it shows in its load error.
            var asked = new List<string>();
            EventManager.AssetBundleError += (bundle, path, log, show) => asked.Add(path);

            game.SpinController.SpinButtonPressed();
            Assert.True(lobby.RunUntil(() => asked.Exists(p => p.Contains("prefabs/Dialogs/InsufficientFundsDialog"))), "no funds dialog was asked for");
            PlayerLoop.RunFrames(60);
            Assert.Null(game.View.mostRecentResult);
            Assert.Equal(experience, lobby.Player.Experience);
            Assert.Equal(credits, lobby.Player.Credits);
            Assert.Equal(cost - 1, PlayerProgressManager.GetInstance().creditsBalance);
        }
    }
}
