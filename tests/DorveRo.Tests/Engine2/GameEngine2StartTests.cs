using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GameEngine2;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Engine2
{
    /// <summary>
    /// A GameEngine2 game from the host's start: the games view's card of the shipped GoldenLanterns taken by the view
    /// controller's game transition into GE2GameManager.TransitionToGame, whose definition's strategies drive the view's
    /// spin and bet-max buttons, hand the answer's balances to the top bar and celebrate a win into its chip meter.
    /// </summary>
    public class GameEngine2StartTests : IDisposable
    {
        readonly Game game = new Game();
        readonly Thrown thrown = new Thrown();

        public void Dispose()
        {
            thrown.Dispose();
            game.Dispose();
        }

        /// <summary>
        /// Opens GoldenLanterns from the lobby's Home view, whose games view holds the card, and waits until the base-game
        /// stage's art is loaded, its strategies made from the definition and its state machine idle.
        /// </summary>
        StateMachine OpenToIdle()
        {
            game.ToHome();
            game.OpenGame("GoldenLanterns");
            StateMachine states = null;
            Assert.True(game.RunUntil(() => (states = UnityEngine.Object.FindObjectOfType<StateMachine>()) != null && states.CurrentState != null
                && states.CurrentState.StateName == "Idle"), "the game's view never came to its idle state");
            return states;
        }

        [Fact]
        public void GoldenLanterns_opened_from_the_lobby_spins_at_two_bets_through_its_buttons_and_totals_each_win()
        {
            StateMachine states = OpenToIdle();
            GameObject spin = TagComponent.GetObjectByTag("SpinButton"), betMax = TagComponent.GetObjectByTag("BetMaxButton");
            var results = new List<object>();
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.SPIN_RESULT_RECEIVED, d => results.Add(d));
            game.Server.State.Random = new System.Random(2);   // draws a line win on each of the two spins

            foreach (bool raise in new[] { false, true })
            {
                if (raise) Home.Press(betMax.GetComponent<BaseButton>());
                Assert.Equal(raise ? 500 : 1, WagerController.GetCurrentWagerPerLine());
                long wager = WagerController.GetCurrentWagerPerLine() * WagerController.GetCostToPlay();
                long experience = game.Player.Experience;
                int count = results.Count;
                Home.Press(spin.GetComponent<BaseButton>());
                Assert.True(game.RunUntil(() => results.Count > count && states.CurrentState.StateName == "Idle" && states.NextState == null), "no spin came back");
                Assert.Equal(wager, game.Player.Experience - experience);
                // The model's total of the answer's line wins (PLW) is the server's payout.
                long payout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);
                Assert.True(payout > 0);
                Assert.Equal((long)((JObject)results[count])["TotalPayout"], payout);
                // The answer's balances are the client's; the win's celebration, over when the game is idle, has
                // rolled the top bar's chip meter to them.
                Assert.Equal(game.Player.Credits, (long)PlayerProgressManager.GetInstance().creditsBalance);
                Assert.True(game.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == game.Player.Credits),
                    "the top bar's meter shows " + ChipMeter.instance.meterRollUp.displayedValue + ", not the server's " + game.Player.Credits);
            }
            Assert.Empty(thrown);
        }

        [Fact]
        public void GoldenLanterns_left_by_the_back_button_no_longer_answers_the_back_button()
        {
            OpenToIdle();
            BaseButton back = TopNavController.instance.transform.Find("BackButton/Button").GetComponent<BaseButton>();
            Home.Press(back);
            Assert.True(game.RunUntil(() => Home.Screen is GamesView && !ViewManager.GetInstance().GetViewController().isTransitioning), "the back button left the player in the game");

            // The games view's back press, to Home, is not the left game's: it asks no game to be left.
            bool leaveGame = false;
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.LEAVE_GAME, d => leaveGame = true);
            Home.Press(back);
            Assert.True(game.RunUntil(() => Home.Screen is HomeView && !ViewManager.GetInstance().GetViewController().isTransitioning), "the back button did not go Home");
            Assert.False(leaveGame);
            Assert.Empty(thrown);
        }

        [Fact]
        public void GoldenLanterns_whose_init_waits_half_a_second_comes_to_its_idle_state_with_nothing_thrown_on_a_comma_decimal_device()
        {
            // The shipped definition with a "wait Base Wait 0.5" before its init reports itself complete, on a device
            // whose locale writes 0,5.
            string definition = File.ReadAllText(Path.Combine(PlayerLoop.ResourcesPath, "Bundles", "definitions", "goldenlanterns.json"));
            PlayerLoop.AddResource("Bundles/definitions/goldenlanterns", new TextAsset(definition.Replace(
                "\"call Base InitializationComplete\"", "\"wait Base Wait 0.5\", \"call Base InitializationComplete\"")));
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                OpenToIdle();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Empty(thrown);
        }
    }
}
