using System;
using DorveRo.Tests.SlotJobs;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Bonus
{
    /// <summary>Level-up, loyalty meter, double XP and double MLM from a game's spins, opened from the lobby as a player opens it.</summary>
    public class LevelUpTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose() { lobby.Dispose(); }

        /// <summary>The game's spin button pressed; runs until the server has answered.</summary>
        void Spin(SlotGame game)
        {
            lobby.Server.State.Random = new System.Random(20261213);   // the server's draws, seeded: the same spin on every run
            ISpinResult before = game.View.mostRecentResult;
            game.Spin();
            Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != before), "no spin answer");
        }

        [Fact]
        public void A_spin_that_crosses_a_level_shows_the_level_up_dialog_whose_collect_pays_the_award_and_fills_the_loyalty_meter()
        {
            SlotGame game = SlotGame.Open(lobby, "ChinaShores");
            lobby.Player.Experience = GameServer.Player.ExperienceBegin(3) - 100;   // (level 2's dialog is turned off by the config)
            // The Popsicle's plus button up to the level's top line bet (500): a spin of 22500 with the side wager.
            while (!game.Popsicle.plusBetButton.locked) Home.Press(game.Popsicle.plusBetButton.GetComponent<BaseButton>());

            Spin(game);
            // The reels stop and the spin's end waits while the popups held during the spin show.
            LevelUpDialog dialog = null;
            Assert.True(lobby.RunUntil(() => (dialog = DialogManager.GetInstance().activeDialog as LevelUpDialog) != null
                && dialog.okButton.GetComponent<BaseButton>().IsAcceptingInput), "no level-up dialog");

            Assert.Equal(3, lobby.Player.Level);
            Assert.Equal(3, PlayerProgressManager.GetInstance().currentLevel);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Equal(lobby.Player.Loyalty, (long)PlayerProgressManager.GetInstance().loyaltyBalance);
            // The game's loyalty meter fills by the wager: 22500 of 50000.
            Assert.Equal(22500, lobby.Player.LoyaltyMeter);
            Assert.True(lobby.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoyaltyBarAccumulator>().CurrentAccumulation == 45), "the loyalty meter was not filled");
            Transform body = dialog.BodyObject.transform;
            Assert.Equal("3", body.Find("VIPIcon/LevelText").GetComponent<tk2dTextMesh>().text);
            Assert.Equal("30,000\nCHIPS", body.Find("InnerContentArea/ChipAward/ChipAmountText").GetComponent<tk2dTextMesh>().text);
            Assert.Equal("15\nLOYALTY", body.Find("InnerContentArea/LoyaltyAward/LoyaltyAmountText").GetComponent<tk2dTextMesh>().text);
            Assert.False(body.Find("InnerContentArea/TokenAward").gameObject.activeSelf);

            // Until it is collected, the award is held back from the top bar's meters.
            Assert.True(ChipMeter.instance.meterRollUp.GetRollupTarget() <= lobby.Player.Credits - 30000);
            Assert.Equal(lobby.Player.Loyalty - 15, LoyaltyMeter.instance.meterRollUp.GetRollupTarget());

            Home.Press(dialog.okButton.GetComponent<BaseButton>());
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog == null && game.SpinEnded), "the level-up dialog did not close and let the spin end");
            // The award's chips and loyalty fly to the top bar's meters, which then show the server's balances.
            Assert.True(lobby.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits
                && LoyaltyMeter.instance.meterRollUp.displayedValue == lobby.Player.Loyalty), "the award was not paid in");
        }

        [Fact]
        public void A_level_whose_dialog_the_config_turns_off_pays_its_award_into_the_chip_meter_and_spins_the_XP_meters_badge()
        {
            SlotGame game = SlotGame.Open(lobby, "ChinaShores");
            lobby.Player.Experience = GameServer.Player.ExperienceBegin(2) - 1;

            Spin(game);
            // No dialog: the XP meter's VIP badge spins, shows the level-up effect and the new level.
            Assert.True(lobby.RunUntil(() => XPMeter.instance.transform.Find("Level_Up_Effect(Clone)") != null), "no level-up effect at the XP meter");
            Assert.Null(DialogManager.GetInstance().activeDialog);
            Assert.Equal(2, lobby.Player.Level);
            Assert.Equal(2, PlayerProgressManager.GetInstance().currentLevel);
            Assert.True(lobby.RunUntil(() => game.SpinEnded && ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits), "the award was not paid in");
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

            SlotGame game = SlotGame.Open(lobby, "ChinaShores");
            long experience = lobby.Player.Experience;
            Spin(game);
            Assert.True(lobby.RunUntil(() => game.SpinEnded), "the spin never ended");
            Assert.Equal(experience + 2 * game.View.GetSpinCost(), lobby.Player.Experience);
            Assert.Equal(lobby.Player.Experience, (long)PlayerProgressManager.GetInstance().experienceBalance);

            // The top bar's running meter, tapped, shows the double XP message, which its OK closes.
            DoubleXPMeter meter = UnityEngine.Object.FindObjectOfType<DoubleXPMeter>();
            BaseButton running = meter.RunningBodyObject.GetComponent<BaseButton>();
            Assert.True(lobby.RunUntil(() => meter.RunningBodyObject.activeInHierarchy && running.IsAcceptingInput && GuiWidgetManager.GetInstance().IsInputEnabled()), "the running meter takes no tap");
            Home.Press(running);
            Dialog message = null;
            Assert.True(lobby.RunUntil(() => (message = DialogManager.GetInstance().activeDialog) != null && message.name.StartsWith("DoubleXPMessageDialog")
                && message.okButton.GetComponent<BaseButton>().IsAcceptingInput && GuiWidgetManager.GetInstance().IsInputEnabled()), "no double XP message");
            Home.Press(message.okButton.GetComponent<BaseButton>());
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog == null), "the double XP message did not close");
        }
    }
}
