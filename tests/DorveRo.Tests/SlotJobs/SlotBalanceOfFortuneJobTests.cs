using System;
using System.Collections.Generic;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// The Balance of Fortune bonus of each game that has it, offered by the server: the game's card in the lobby opens
    /// the game's balance view (its PrepareView builds it from the program's prefabs), whose choice's button pays the
    /// credit prize or takes the free spins, back to the game.
    /// </summary>
    public class SlotBalanceOfFortuneJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        // The game card's id, its balance view, and the balance view's button pressed: the credit prize; BullMystery's
        // other side is its super spins (SlotSuperSpinJobTests), so its free spins here.
        public static IEnumerable<object[]> Games()
        {
            yield return new object[] { "AdornedPeacock", typeof(AdornedPeacockBalanceSubView), "collectButton" };
            yield return new object[] { "BullMystery", typeof(BullMysteryBalanceSubView), "freeSpinsButton" };
            yield return new object[] { "ChinaMystery", typeof(ChinaMysteryBalanceSubView), "collectButton" };
            yield return new object[] { "ChinaShores", typeof(ChinaShoresBalanceSubView), "collectButton" };
            yield return new object[] { "LionFestival", typeof(LionFestivalBalanceSubView), "collectButton" };
            yield return new object[] { "LionFestivalProgressive", typeof(LionFestivalProgressiveBalanceSubView), "collectButton" };
            yield return new object[] { "MayanChief", typeof(MayanChiefBalanceSubView), "collectButton" };
            yield return new object[] { "SparklingNightlife", typeof(SparklingNightlifeBalanceSubView), "collectButton" };
        }

        /// <summary>The view the view controller shows once it is loaded and the condition holds.</summary>
        internal static T Shown<T>(Game lobby, Func<T, bool> condition, string what) where T : SubViewController
        {
            T view = null;
            Assert.True(lobby.RunUntil(() => (view = ViewManager.GetInstance().GetViewController().GetSubview() as T) != null && condition(view)), what);
            return view;
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void The_balance_bonus_is_entered_from_the_game_and_its_choice_taken_in_the_games_balance_view(string cardGameId, Type balanceType, string button)
        {
            // The server offers the bonus with the free-spin batch that won something: the game's state carries the offer, so
            // the game's card opens the game's balance view (its loader launches the bonus game).
            GameProgress progress = lobby.Player.Game(cardGameId.ToLowerInvariant());
            progress.BonusOffered = true;
            progress.BonusMinChips = 1000;
            progress.BonusMaxChips = 4000;
            progress.FreeSpinsRemaining = progress.FreeSpinsTotal = 1;
            progress.FreeSpinRequiredWager = 300;
            lobby.ToHome();
            EventManager.OnTransitionToGame(cardGameId, null, ViewTransition.Type.GAME);
            FieldInfo field = balanceType.GetField(button);
            SubViewController balance = Shown<SubViewController>(lobby, v => v.GetType() == balanceType && field.GetValue(v) != null
                && ((GameObject)field.GetValue(v)).GetComponent<ScalingButton>().IsEnabled, "the balance view's choice was never offered");

            long credits = lobby.Player.Credits;
            Home.Press(((GameObject)field.GetValue(balance)).GetComponent<ScalingButton>());
            Shown<SlotsSubView>(lobby, v => true, "the bonus never went back to the game");
            Assert.False(progress.BonusActive || progress.BonusOffered);
            if (button == "collectButton")
            {
                Assert.InRange(lobby.Player.Credits - credits, 1000, 4000);
                Assert.True(lobby.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits));
            }
            else
            {
                Assert.Equal(10, progress.FreeSpinsRemaining);
            }
        }
    }
}
