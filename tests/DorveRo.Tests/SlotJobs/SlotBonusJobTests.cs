using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using SlotsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;
using SlotsState = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>Free spins of each game whose spins can trigger them: its spin-complete handler takes it into its free-spin controller.</summary>
    public class SlotBonusJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        // The spin-job games less DragonPhoenix and FlyingFortune, whose spins carry no free-spin trigger.
        public static IEnumerable<object[]> Games()
        {
            yield return new object[] { "AdornedPeacock", typeof(AdornedPeacockSlotSubView), 30, 15 };
            yield return new object[] { "BullMystery", typeof(BullMysterySlotSubView), 30, 0 };
            yield return new object[] { "ChinaMystery", typeof(ChinaMysterySlotsSubView), 30, 0 };
            yield return new object[] { "ChinaShores", typeof(ChinaShoresSlotSubView), 30, 15 };
            yield return new object[] { "LionFestival", typeof(LionFestivalSlotsSubView), 30, 15 };
            yield return new object[] { "LionFestivalProgressive", typeof(LionFestivalProgressiveSlotsSubView), 30, 15 };
            yield return new object[] { "MagnifyingMagic", typeof(MagnifyingMagicSlotSubView), 50, 0 };
            yield return new object[] { "MaskedBallNights", typeof(MaskedBallNightsSlotsSubView), 30, 15 };
            yield return new object[] { "MayanChief", typeof(MayanChiefSlotsSubView), 30, 0 };
            yield return new object[] { "RichesWithDaikoku", typeof(RichesWithDaikokuSlotSubView), 45, 0 };
            yield return new object[] { "RichesDaikokuProgressive", typeof(RichesDaikokuProgressiveSlotSubView), 45, 0 };
            yield return new object[] { "RioDreams", typeof(RioDreamsSlotsSubView), 30, 15 };
            yield return new object[] { "SolsticeCelebration", typeof(SolsticeCelebrationSlotSubView), 45, 0 };
            yield return new object[] { "SparklingNightlife", typeof(SparklingNightlifeSlotSubView), 30, 0 };
            yield return new object[] { "OpulentPhoenix", typeof(OpulentPhoenixSlotSubView), 30, 0 };
            yield return new object[] { "WildAztec", typeof(WildAztecSlotsSubView), 30, 15 };
        }

        // What the views' BuildMPF and BuildGameView load from their bundles that their free spins use: MagnifyingMagic's
        // topper of vanishing symbols, BullMystery's balance button, multiplier and super-spin background.
        static void FreeSpinArt(SlotGame game)
        {
            if (game.View is MagnifyingMagicSlotSubView)
            {
                foreach (string symbol in new[] { "9", "10", "J", "Q", "K", "A", "BOTTLE", "LOCKANDKEY", "BOOK", "WANDANDGLOVES", "POCKETWATCH", "WOMAN" })
                {
                    SlotGame.Child(game.View.mpf, "FreeSpins/Topper/" + symbol + "/BlackSquare");
                    SlotGame.Child(game.View.mpf, "FreeSpins/Topper/" + symbol + "/Active");
                }
            }
            BullMysterySlotSubView bull = game.View as BullMysterySlotSubView;
            if (bull != null)
            {
                bull.balanceOfFortuneButton = SlotGame.Child(bull.gameObject, "BalanceButton");
                bull.balanceOfFortuneButton.AddComponent<HUDItem>();
                bull.balanceOfFortuneMultiplier = SlotGame.Child(bull.gameObject, "Multiplier");
                bull.balanceOfFortuneMultiplier.AddComponent<FreeSpinHUDItem>();
                SlotGame.Child(bull.mpf, "SuperFreeSpins");
            }
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void A_free_spin_trigger_takes_the_game_into_its_free_spin_controller_whose_spins_cost_nothing(string cardGameId, Type viewType, int lines, int sideWager)
        {
            SlotGame game = new SlotGame(lobby, cardGameId, viewType, lines, sideWager, FreeSpinArt);
            Type freeSpinController = viewType.Assembly.GetType(cardGameId + "FreeSpinController");
            // A paid spin as the game's spin controller sends it, until the server awards free spins.
            lobby.Server.State.Random = new System.Random(2);
            SlotsSpinResult trigger = null;
            for (int i = 0; i < 400 && trigger == null; i++)
            {
                SlotsSpinResult result = null;
                DotNetMobileServer.GetInstance().Slots_Spin(game.View.GameName(), 1, lines, r => result = r, () => { }, cardGameId);
                Assert.True(lobby.RunUntil(() => result != null), "no spin answer");
                if (lobby.Player.Games.Values.Any(g => g.FreeSpinsTotal > 0)) trigger = result;
            }
            Assert.NotNull(trigger);
            // The game's progress on the server (RichesWithDaikoku plays at games/richesdaikoku).
            GameProgress progress = lobby.Player.Games.Values.Single(g => g.FreeSpinsTotal > 0);
            ((SlotsState)game.MetaData.GetState("SlotsState")).ApplySpinResult(trigger);
            long experience = lobby.Player.Experience;

            // What the spin controller's bonus choreography does once the reels stop: the spin-complete handler takes
            // the trigger, then the (new) current controller handles the bonus result and plays the free spins.
            SpinCompleteHandler handler = game.View.SpinCompleteHandler;
            game.View.StartCoroutine(handler.HandleBonusEvents(trigger));
            if (!freeSpinController.IsInstanceOfType(game.View.CurrentSpinController))
            {
                // A game with a second-screen bonus shows the award (from its art), then its spin controller takes
                // it to the balance bonus; the game comes back with the server's state, in which the view makes its
                // free-spin controller current, whose opening plays the free spins.
                Assert.True(handler.willEnterBonusGame);
                string bonusGame = null;
                EventManager.TransitionToBonusGameHandler toBonus = (name, state, type) => bonusGame = name;
                EventManager.TransitionToBonusGame += toBonus;
                handler.TransitionToSecondScreenBonusGame();
                Assert.True(lobby.RunUntil(() => bonusGame != null), "the game never went to its bonus");
                EventManager.TransitionToBonusGame -= toBonus;
                Assert.Equal(cardGameId + "_BalanceOfFortunes", bonusGame, StringComparer.OrdinalIgnoreCase);
                UnityEngine.Object.Destroy(game.View.gameObject);
                game = new SlotGame(lobby, cardGameId, viewType, lines, sideWager, FreeSpinArt);
                Assert.IsType(freeSpinController, game.View.CurrentSpinController);
                game.View.StartCoroutine(game.View.CurrentSpinController.PlayOpeningAnimation());
            }
            else
            {
                game.View.StartCoroutine(game.View.CurrentSpinController.HandleBonusResult(trigger));
            }

            // The free spins play through Slots_FreeSpin at no cost; the client's balance is the last answer's.
            Assert.True(PlayerLoop.RunUntil(() => progress.FreeSpinsRemaining < progress.FreeSpinsTotal, 2000), "no free spin was played");
            Assert.Equal(experience, lobby.Player.Experience);
            Assert.True(lobby.RunUntil(() => PlayerProgressManager.GetInstance().creditsBalance == lobby.Player.Credits));
        }
    }
}
