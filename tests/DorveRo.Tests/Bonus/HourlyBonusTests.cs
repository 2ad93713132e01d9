using System;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Bonus
{
    /// <summary>The hourly bonus widget's collect, from the lobby, against the stand-in backend.</summary>
    public class HourlyBonusTests : IDisposable
    {
        readonly Lobby lobby = new Lobby();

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
            lobby.Enter();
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
    }
}
