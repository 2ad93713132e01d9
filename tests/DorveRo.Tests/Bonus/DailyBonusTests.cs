using System;
using UnityEngine;
using Xunit;
using DailyBonus = DorveRo.MyVegas.Mobile.Network.Models.DailyBonus;

namespace DorveRo.Tests.Bonus
{
    /// <summary>The daily bonus wheel that the start spins when it is due, against the stand-in backend.</summary>
    public class DailyBonusTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test runs its own Game; no ToHome call
        /// is made, and the tests wait on what the start shows by itself.
        /// </summary>
        readonly Game lobby = new Game();

        public void Dispose() { lobby.Dispose(); }

        [Fact]
        public void The_wheel_a_new_players_start_spins_stops_on_the_servers_wedge_and_the_claim_pays_it()
        {
            // The start's first screen: the wheel, its spin button given once it has opened.
            SpinButton spin = null;
            // The assignment inside the lambda keeps the button found on the frame the condition
            // first holds, so the cast and press below use that wheel's enabled button.
            Assert.True(lobby.RunUntil(() => Home.Screen is DailyBonusSubView && (spin = Home.Screen.GetComponentInChildren<SpinButton>()) != null && spin.IsEnabled));
            var view = (DailyBonusSubView)Home.Screen;
            // Before any spin, the view's private state already names the server's wedge.
            var state = (DailyBonus)SlotJobs.SlotGame.Field(view, "state").GetValue(view);
            GameServer.DailyWheelResult result = lobby.Player.UnclaimedDailyBonus;
            Assert.Equal(result.WedgeIndex, state.BonusWheel.SelectedWedgeIndex);
            // The next bonus is due 82,800 to 86,410 seconds ahead: about a day, with ten seconds
            // of slack above 24 hours.
            Assert.InRange(TimedBonusManager.GetInstance().SecondsToDailyBonus(), 23 * 3600, 24 * 3600 + 10);

            long creditsBefore = lobby.Player.Credits, loyaltyBefore = lobby.Player.Loyalty;
            Home.Press(spin);
            // Spinning is checked on the press's own frame, before any frame runs.
            Assert.True(view.wheelCore.IsSpinning());
            Assert.True(lobby.RunUntil(() => !view.wheelCore.IsSpinning()));

            Assert.Null(lobby.Player.UnclaimedDailyBonus);
            // Only the wallet named by result.Type grows: Type "Credits" with Total 5000 adds 5000
            // to Credits and leaves Loyalty as it was.
            Assert.Equal(creditsBefore + (result.Type == "Credits" ? result.Total : 0), lobby.Player.Credits);
            Assert.Equal(loyaltyBefore + (result.Type == "Loyalty" ? result.Total : 0), lobby.Player.Loyalty);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            // The view marks the server's wedge as the one won.
            Assert.True(lobby.RunUntil(() => view.wheelCore.GetWedge(result.WedgeIndex).transform.Find("Winning_Wedge_01(Clone)") != null));
        }

        [Fact]
        public void The_rundown_after_the_spin_totals_the_wheels_prize_and_the_days_in_a_row_bonus()
        {
            SpinButton spin = null;
            Assert.True(lobby.RunUntil(() => Home.Screen is DailyBonusSubView && (spin = Home.Screen.GetComponentInChildren<SpinButton>()) != null && spin.IsEnabled));
            var view = (DailyBonusSubView)Home.Screen;
            GameServer.DailyWheelResult result = lobby.Player.UnclaimedDailyBonus;
            Home.Press(spin);

            // The tally counts the days-in-a-row bonus onto the wheel's prize in the rundown's total.
            var total = (tk2dTextMesh)SlotJobs.SlotGame.Field(view, "TotalText").GetValue(view);
            // The format groups thousands: Value 1000 plus DaysInARowValue 500 gives "1,500" under
            // an English culture.
            string expected = (result.Value + result.DaysInARowValue).ToString("#,##0");
            Assert.True(lobby.RunUntil(() => total.text == expected), "the total shows " + total.text + ", not " + expected);
        }

        [Fact]
        public void A_wheel_spun_but_not_claimed_before_the_game_quit_is_claimed_through_the_recovery_dialog_after_the_restart()
        {
            Assert.True(lobby.RunUntil(() => lobby.Player.UnclaimedDailyBonus != null));   // the start spun it
            // The three wallets are summed below, since the test does not pick which one the
            // recovered prize lands in.
            long total = lobby.Player.UnclaimedDailyBonus.Total, credits = lobby.Player.Credits, loyalty = lobby.Player.Loyalty, premium = lobby.Player.Premium;

            lobby.Restart();
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog != null));
            // The restarted client holds no result of its own, so only the server's record brings
            // the prize back.
            Assert.False(TimedBonusManager.GetInstance().hasUnclaimedDailyBonusResult);
            Assert.True(lobby.RunUntil(() => lobby.Player.UnclaimedDailyBonus == null));   // the dialog confirms itself after 5 s
            PlayerLoop.RunFrames(2);

            // For example credits 1000, loyalty 50, premium 0 and total 200 must give 1250
            // whichever wallet took the 200.
            Assert.Equal(credits + loyalty + premium + total, lobby.Player.Credits + lobby.Player.Loyalty + lobby.Player.Premium);
            Assert.Equal(lobby.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
            Assert.Equal(lobby.Player.Loyalty, (long)PlayerProgressManager.GetInstance().loyaltyBalance);
        }
    }
}
