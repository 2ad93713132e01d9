using System;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>BullMystery's bonus choice taken as super spins, which the game then plays through Slots_SuperFreeSpin.</summary>
    public class SlotSuperSpinJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void Super_spins_chosen_in_the_balance_bonus_are_played_through_the_free_spin_controller_at_no_cost()
        {
            // Seed 18: the third super spin wins 140 and the last 900 (30 times the batch's wager of 30), whose top-tier
            // celebration (Win_24) plays about 62 s before it rolls the win into the top bar's meter.
            lobby.Server.State.Random = new System.Random(18);
            // The server offers the choice with the free-spin batch that won something; the game's card opens its balance view.
            GameProgress progress = lobby.Player.Game("bullmystery");
            progress.BonusOffered = true;
            progress.FreeSpinsRemaining = progress.FreeSpinsTotal = 1;
            lobby.ToHome();
            EventManager.OnTransitionToGame("BullMystery", null, ViewTransition.Type.GAME);
            BullMysteryBalanceSubView balance = SlotBalanceOfFortuneJobTests.Shown<BullMysteryBalanceSubView>(lobby,
                v => v.superSpinButton != null && v.superSpinButton.GetComponent<ScalingButton>().IsEnabled, "the super spins were never offered");

            long experience = lobby.Player.Experience;
            Home.Press(balance.superSpinButton.GetComponent<ScalingButton>());
            // Back in the game, the view's state makes the free-spin controller current; its opening plays the super spins.
            BullMysterySlotSubView game = SlotBalanceOfFortuneJobTests.Shown<BullMysterySlotSubView>(lobby, v => true, "the bonus never went back to the game");
            SlotGame.CloseAdventureIntroduction(lobby, "BullMystery");
            Assert.True(lobby.RunUntil(() => progress.SuperSpinsRemaining > 0 && progress.SuperSpinsRemaining < 5), "no super spin was played");
            Assert.IsType<BullMysteryFreeSpinController>(game.CurrentSpinController);
            Assert.True(PlayerLoop.RunUntil(() => progress.SuperSpinsRemaining == 0, 30000), "the super spins stopped with " + progress.SuperSpinsRemaining + " left");
            Assert.Equal(experience, lobby.Player.Experience);
            // A win's celebration claims its chips for the meter when it ends (a top-tier one after about a minute).
            Assert.True(PlayerLoop.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits, 30000),
                "the top bar's meter shows " + ChipMeter.instance.meterRollUp.displayedValue + ", not the server's " + lobby.Player.Credits);
        }
    }
}
