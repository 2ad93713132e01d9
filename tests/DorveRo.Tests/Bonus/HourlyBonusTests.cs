using System;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Bonus
{
    /// <summary>The hourly bonus widget's collect, from the lobby, against the stand-in backend.</summary>
    public class HourlyBonusTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose() { lobby.Dispose(); }

        /// <summary>The HourlyBonus widget as its prefab holds it (the HUD builds it from the main bundle).</summary>
        static HourlyBonusTickerController Widget()
        {
            GameObject root = new GameObject("HourlyBonus");
            root.SetActive(false);
            GameObject readout = Child(root, "TimeReadout");
            foreach (string text in new[] { "HoursText", "MinutesText", "SecondsText" }) Child(readout, text).AddComponent<tk2dTextMesh>();
            HourlyBonusTickerController ticker = root.AddComponent<HourlyBonusTickerController>();
            ticker.chipStack = Child(root, "ChipStack");
            ticker.collectButton = Child(root, "CollectButton");
            ScalingButton button = ticker.collectButton.AddComponent<ScalingButton>();
            button.targetObject = root;
            button.messageName = "OnCollect";
            ticker.notReadyButton = Child(root, "NotReadyButton");
            root.SetActive(true);
            return ticker;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        [Fact]
        public void Collecting_pays_the_servers_chips_into_the_balance_and_starts_the_next_hour()
        {
            Assert.True(lobby.RunUntil(() => TimedBonusManager.GetInstance().CanShowHourly()));   // the server's clock counts in whole seconds
            HourlyBonusTickerController ticker = Widget();
            PlayerLoop.RunFrames(2);
            Assert.True(ticker.CanAwardBonus());
            long before = lobby.Player.Credits;

            ticker.OnCollect();
            Assert.True(lobby.RunUntil(() => TimedBonusManager.GetInstance().SecondsToHourlyBonus() > 0));
            PlayerLoop.RunFrames(2);

            Assert.True(lobby.Player.Credits > before);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.InRange(TimedBonusManager.GetInstance().SecondsToHourlyBonus(), 3590, 3610);
            Assert.False(ticker.CanAwardBonus());
            Assert.False(ticker.collectButton.activeSelf);
        }

        [Fact]
        public void A_collect_the_server_refuses_gives_the_button_back_and_a_second_tap_within_eight_seconds_sends_nothing()
        {
            Assert.True(lobby.RunUntil(() => TimedBonusManager.GetInstance().CanShowHourly()));
            HourlyBonusTickerController ticker = Widget();
            PlayerLoop.RunFrames(2);
            lobby.Player.NextHourlyBonusAt = DateTime.UtcNow.AddHours(1);   // collected meanwhile on another device
            long credits = lobby.Player.Credits;

            ticker.OnCollect();
            Assert.False(ticker.CanAwardBonus());
            Assert.True(lobby.RunUntil(() => ticker.CanAwardBonus()));
            Assert.True(ticker.collectButton.activeSelf);

            lobby.Player.NextHourlyBonusAt = DateTime.UtcNow;
            ticker.OnCollect();   // within 8 s of the last tap
            PlayerLoop.RunFrames(30);
            Assert.Equal(credits, lobby.Player.Credits);
            Assert.True(ticker.CanAwardBonus());
        }
    }
}
