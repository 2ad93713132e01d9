using System;
using GameServer;
using UnityEngine;
using Xunit;
using SlotsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;
using SlotsState = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>Free spins, in a game whose spin-complete handler takes a trigger straight into its free-spin controller.</summary>
    public class SlotBonusJobTests : IDisposable
    {
        readonly SlotsLobby lobby = new SlotsLobby("slot-bonus");
        readonly SlotGame game;

        public SlotBonusJobTests()
        {
            game = new SlotGame(lobby, "MaskedBallNights", typeof(MaskedBallNightsSlotsSubView), 30, 15);
        }

        public void Dispose()
        {
            lobby.Dispose();
        }

        GameProgress Progress
        {
            get { return lobby.Player.Game("maskedballnights"); }
        }

        [Fact]
        public void A_free_spin_trigger_takes_the_game_into_its_free_spin_controller_whose_spins_cost_nothing()
        {
            // A paid spin as the game's spin controller sends it, until the server awards free spins.
            SlotsSpinResult trigger = null;
            for (int i = 0; i < 400 && trigger == null; i++)
            {
                SlotsSpinResult result = null;
                DotNetMobileServer.GetInstance().Slots_Spin(game.View.GameName(), 1, game.View.NUMBER_OF_PAYLINES, r => result = r, () => { }, game.View.GameID);
                Assert.True(PlayerLoop.RunUntil(() => result != null, 600), "no spin answer");
                if (Progress.FreeSpinsTotal > 0) trigger = result;
            }
            Assert.NotNull(trigger);
            ((SlotsState)game.MetaData.GetState("SlotsState")).ApplySpinResult(trigger);
            long experience = lobby.Player.Experience;

            // What the spin controller's bonus choreography does once the reels stop: the spin-complete handler takes
            // the trigger, then the (new) current controller handles the bonus result and plays the free spins.
            game.View.StartCoroutine(game.View.SpinCompleteHandler.HandleBonusEvents(trigger));
            Assert.IsType<MaskedBallNightsFreeSpinController>(game.View.CurrentSpinController);
            game.View.StartCoroutine(game.View.CurrentSpinController.HandleBonusResult(trigger));

            Assert.True(PlayerLoop.RunUntil(() => Progress.FreeSpinsRemaining < Progress.FreeSpinsTotal, 2000), "no free spin was played");
            Assert.Equal(experience, lobby.Player.Experience);
            Assert.True(PlayerLoop.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits, 3000));
        }
    }
}
