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
            Assert.True(lobby.RunUntil(() => UniversalAdManager.Instance.CanShowVideoAd()));
            long credits = lobby.Player.Credits;
            decimal clientCredits = PlayerProgressManager.GetInstance().creditsBalance;

            GameObject button = new GameObject("VideoAdBonusButton");
            button.AddComponent<VideoAdButtonController>();
            button.SendMessage("OnPress");   // as its button does
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog is VideoBonusDialog));
            PlayerLoop.RunFrames(2);
            DialogManager.GetInstance().activeDialog.okButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Pressed);
            Assert.True(lobby.RunUntil(() => lobby.Player.Credits > credits));
            PlayerLoop.RunFrames(2);

            Assert.Equal(credits + 1000L * lobby.Player.Level, lobby.Player.Credits);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Equal(clientCredits + UniversalAdManager.Instance.RewardingChipAmount, PlayerProgressManager.GetInstance().creditsBalance);
            Assert.False(UniversalAdManager.Instance.CanShowVideoAd());   // the next video waits for the server's timer
            Assert.InRange(TimedBonusManager.GetInstance().SecondsToVideoAdBonus(), 29 * 60, 30 * 60 + 10);
        }
    }
}
