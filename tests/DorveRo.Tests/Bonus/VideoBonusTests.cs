using System;
using DorveRo.Ads;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Bonus
{
    /// <summary>The video bonus: the lobby's video button, its dialog, the ad stand-in's rewarded video, the server's collect.</summary>
    public class VideoBonusTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose() { lobby.Dispose(); }

        [Fact]
        public void A_watched_video_collects_the_servers_video_bonus_and_shows_its_chips_in_the_balance()
        {
            lobby.ToHome();
            lobby.Player.NextHourlyBonusAt = DateTime.UtcNow.AddHours(1);   // the hourly bonus collected: the Home view shows the video button in its place
            lobby.Restart();
            lobby.ToHome();
            VideoAdButtonController button = null;
            Assert.True(lobby.RunUntil(() => UniversalAdManager.Instance.CanShowVideoAd() && (button = UnityEngine.Object.FindObjectOfType<VideoAdButtonController>()) != null));
            long credits = lobby.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;

            Home.Press(button.GetComponent<BaseButton>());   // the Home view's video button
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog is VideoBonusDialog));
            PlayerLoop.RunFrames(2);
            Home.Press(DialogManager.GetInstance().activeDialog.okButton.GetComponent<BaseButton>());
            Assert.True(lobby.RunUntil(() => lobby.Player.Credits > credits));
            PlayerLoop.RunFrames(2);

            Assert.Equal(credits + 1000L * lobby.Player.Level, lobby.Player.Credits);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Equal(clientCredits + UniversalAdManager.Instance.RewardingChipAmount, PlayerProgressManager.GetInstance().creditsBalance);
            Assert.False(UniversalAdManager.Instance.CanShowVideoAd());   // the next video waits for the server's timer
            Assert.InRange(TimedBonusManager.GetInstance().SecondsToVideoAdBonus(), 29 * 60, 30 * 60 + 10);
            // The bonus celebration's chips fly to the top bar's meter.
            Assert.True(lobby.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits), "the top bar's meter does not show the server's chips");
        }
    }
}
