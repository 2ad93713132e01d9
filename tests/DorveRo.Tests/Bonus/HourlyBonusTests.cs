using System;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Bonus
{
    /// <summary>The hourly bonus widget's collect button, in the lobby, against the stand-in backend.</summary>
    public class HourlyBonusTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose() { lobby.Dispose(); }

        /// <summary>The Home view's hourly bonus widget (the HUD builds it from the main bundle), its collect button.</summary>
        HourlyBonusTickerController Widget()
        {
            lobby.ToHome();
            return TimedBonusManager.GetInstance().GetHourlyBonus().GetComponent<HourlyBonusTickerController>();
        }

        static void Collect(HourlyBonusTickerController ticker)
        {
            Home.Press(ticker.collectButton.GetComponent<BaseButton>());
        }

        [Fact]
        public void Collecting_pays_the_servers_chips_into_the_balance_and_starts_the_next_hour()
        {
            Assert.True(lobby.RunUntil(() => TimedBonusManager.GetInstance().CanShowHourly()));   // the server's clock counts in whole seconds
            HourlyBonusTickerController ticker = Widget();
            PlayerLoop.RunFrames(2);
            Assert.True(ticker.CanAwardBonus());
            long before = lobby.Player.Credits;

            Collect(ticker);
            Assert.True(lobby.RunUntil(() => TimedBonusManager.GetInstance().SecondsToHourlyBonus() > 0));
            PlayerLoop.RunFrames(2);

            Assert.True(lobby.Player.Credits > before);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.InRange(TimedBonusManager.GetInstance().SecondsToHourlyBonus(), 3590, 3610);
            Assert.False(ticker.CanAwardBonus());
            Assert.False(ticker.collectButton.activeSelf);
            // The widget's chip effect carries the collected chips to the top bar's meter.
            Assert.True(lobby.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits), "the top bar's meter does not show the server's chips");
        }

        [Fact]
        public void A_collect_the_server_refuses_gives_the_button_back_and_a_second_tap_within_eight_seconds_sends_nothing()
        {
            Assert.True(lobby.RunUntil(() => TimedBonusManager.GetInstance().CanShowHourly()));
            HourlyBonusTickerController ticker = Widget();
            PlayerLoop.RunFrames(2);
            lobby.Player.NextHourlyBonusAt = DateTime.UtcNow.AddHours(1);   // collected meanwhile on another device
            long credits = lobby.Player.Credits;

            Collect(ticker);
            Assert.False(ticker.CanAwardBonus());
            Assert.True(lobby.RunUntil(() => ticker.CanAwardBonus()));
            Assert.True(ticker.collectButton.activeSelf);

            lobby.Player.NextHourlyBonusAt = DateTime.UtcNow;
            Collect(ticker);   // within 8 s of the last tap
            PlayerLoop.RunFrames(30);
            Assert.Equal(credits, lobby.Player.Credits);
            Assert.True(ticker.CanAwardBonus());
        }
    }
}
