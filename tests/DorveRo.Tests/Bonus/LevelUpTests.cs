using System;
using UnityEngine;
using Xunit;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;

namespace DorveRo.Tests.Bonus
{
    /// <summary>Level-up, loyalty meter, double XP and double MLM from the Common of the stand-in backend's answers.</summary>
    public class LevelUpTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose() { lobby.Dispose(); }

        /// <summary>A spin of 30 lines and the side wager (45 times the line bet), its Common handed on as a game's spin controller does.</summary>
        SpinResult Spin(long wagerPerLine)
        {
            SpinResult result = null;
            DotNetMobileServer.GetInstance().Slots_Spin("ChinaShores", wagerPerLine, 30, r => result = r, () => { });
            Assert.True(lobby.RunUntil(() => result != null));
            TriggerCommonDtoEvents.TriggerAllEvents(result.Common);
            return result;
        }

        [Fact]
        public void A_spin_that_crosses_a_level_levels_up_pays_the_award_queues_the_level_up_dialog_and_fills_the_loyalty_meter()
        {
            lobby.Player.Experience = GameServer.Player.ExperienceBegin(3) - 100;   // (level 2's dialog is turned off by the config)
            EventManager.OnSuppressPopup(true);   // popups held (as while a wheel is showing)

            Spin(500);

            Assert.Equal(3, lobby.Player.Level);
            Assert.Equal(3, PlayerProgressManager.GetInstance().currentLevel);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Equal(lobby.Player.Loyalty, (long)PlayerProgressManager.GetInstance().loyaltyBalance);
            Assert.True(GlobalEventManager.GetInstance().SupressedEventsPending());   // the level-up dialog waits its turn
            Assert.Equal(45m, PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance.BananaFillPercent);   // 22500 of 50000
        }

        [Fact]
        public void The_startups_double_XP_time_runs_the_double_XP_meter_and_gives_the_double_MLM_meter_no_priority_and_the_spin_earns_double()
        {
            Assert.Equal(DoubleXPController.ActiveStates.Disabled, DorveRo.Network.Singleton<DoubleXPController>.Instance.State);
            lobby.Player.ExperienceMultiplierUntil = DateTime.UtcNow.AddHours(1);
            lobby.Player.Promos.Add(new { Id = "DoubleXP", Group = "on", Until = DateTime.UtcNow.AddDays(1) });
            lobby.Player.Promos.Add(new { Id = "DoubleLevelUpReward", Group = "on", Until = DateTime.UtcNow.AddDays(1) });

            lobby.Restart();
            Assert.Equal(DoubleXPController.ActiveStates.Running, DorveRo.Network.Singleton<DoubleXPController>.Instance.State);
            Assert.Equal(DoubleMLMController.ActiveStates.Running, DorveRo.Network.Singleton<DoubleMLMController>.Instance.State);
            Assert.False(DorveRo.Network.Singleton<DoubleMLMController>.Instance.MeterHasPriority);

            long experience = lobby.Player.Experience;
            Spin(100);
            Assert.Equal(experience + 2 * 4500, lobby.Player.Experience);
            Assert.Equal(lobby.Player.Experience, (long)PlayerProgressManager.GetInstance().experienceBalance);
        }
    }
}
