/*
 * Drives the in-process start through its first screens. One test claims a new player's
 * daily-bonus wheel, then restarts with changed balances and checks that the Home view's meters
 * show them. The other presses the Home view's GAMES card and records the menu transition it asks
 * for. xUnit makes a new instance, and so a fresh Game, for each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Start
{
    /// <summary>The start to the lobby's Home view, in-process, through the first screens' own buttons.</summary>
    public class HomeTests : System.IDisposable
    {
        readonly Game game = new Game();

        public void Dispose() { game.Dispose(); }

        [Fact]
        public void A_new_players_wheel_claimed_takes_him_home_and_a_returning_player_starts_home_with_the_servers_balances()
        {
            // A new player has a daily bonus due, so the first screen is the wheel rather than
            // Home.
            Assert.IsType<DailyBonusSubView>(Home.Screen);
            game.ToHome();
            Assert.Null(game.Player.UnclaimedDailyBonus);
            Assert.True(game.Player.LastDailyBonusAt.HasValue);

            game.Player.Credits = 765432;
            game.Player.Loyalty = 321;
            // The balances are set before the restart, so the meters can show them only if the new
            // start reads them back.
            game.Restart();
            Assert.True(game.RunUntil(() => Home.Screen is HomeView && !ViewManager.GetInstance().GetViewController().isTransitioning));
            Assert.True(game.RunUntil(() => ChipMeter.instance != null && ChipMeter.instance.meterRollUp.displayedValue == 765432));
            Assert.True(game.RunUntil(() => LoyaltyMeter.instance.meterRollUp.displayedValue == 321));
            Assert.NotEmpty(Home.Screen.GetComponentsInChildren<HomeCardV2>());
        }

        [Fact]
        public void The_Home_views_games_card_takes_the_player_to_the_games_view()
        {
            HomeView home = game.ToHome();
            string asked = null;
            // The handler is added just before the press and removed right after it, so it records
            // only the card's request and leaves nothing on the static event.
            EventManager.TransitionToMenuHandler seen = (menu, clear) => asked = menu;
            EventManager.TransitionToMenu += seen;
            HomeCardV2 card = home.GetComponentsInChildren<HomeCardV2>().Single(c => c.transform.Find("Title").GetComponent<tk2dTextMesh>().text == "GAMES");
            // A new player's tutorial points at the card (its shroud and the card's effect) once he idles.
            Assert.True(game.RunUntil(() => card.transform.Find("TutorialCardEffect(Clone)") != null), "the tutorial did not point at the games card");
            Home.Press(card.GetComponent<BaseButton>());
            EventManager.TransitionToMenu -= seen;

            Assert.Equal("Games", asked);
            // The press only starts the transition; the test does not wait for the games view to
            // open.
            Assert.True(ViewManager.GetInstance().GetViewController().isTransitioning);
        }
    }
}
