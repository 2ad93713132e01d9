using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// Free spins of each game opened from the lobby and spun through its spin button until the server triggers them:
    /// the game's spin-complete handler takes the trigger into its free-spin controller (in the games with a Balance of
    /// Fortune, through their balance view's free-spins button), which plays the whole batch at no cost.
    /// </summary>
    public class SlotBonusJobTests : IDisposable
    {
        readonly Game lobby = new Game();
        readonly Thrown thrown = new Thrown();

        public void Dispose()
        {
            thrown.Dispose();
            lobby.Dispose();
        }

        public static IEnumerable<object[]> Games()
        {
            foreach (string game in new[] { "MagnifyingMagic", "MaskedBallNights", "OpulentPhoenix", "RichesDaikokuProgressive", "RichesWithDaikoku", "RioDreams", "SolsticeCelebration", "WildAztec" })
                yield return new object[] { game };
        }

        [Theory]
        [MemberData(nameof(Games))]
        public void A_free_spin_trigger_plays_its_whole_batch_in_the_games_free_spin_controller_at_no_cost(string cardGameId)
        {
            SlotGame game = SlotGame.Open(lobby, cardGameId);
            GameProgress progress = Trigger(game);
            long experience = lobby.Player.Experience;

            // The reels stop and the game's own choreography takes it into its free-spin controller.
            Type freeSpinController = FreeSpinController(game);
            Assert.True(lobby.RunUntil(() => CloseAdventureProgress() && freeSpinController.IsInstanceOfType(game.View.CurrentSpinController)), "no free spins");
            PlaysTheBatch(game, progress, experience);
        }

        /// <summary>The games whose trigger offers the batch or a credit prize in their balance view (the choice's button).</summary>
        public static IEnumerable<object[]> BalanceGames()
        {
            yield return new object[] { "AdornedPeacock", typeof(AdornedPeacockBalanceSubView) };
            yield return new object[] { "BullMystery", typeof(BullMysteryBalanceSubView) };
            yield return new object[] { "ChinaMystery", typeof(ChinaMysteryBalanceSubView) };
            yield return new object[] { "ChinaShores", typeof(ChinaShoresBalanceSubView) };
            yield return new object[] { "LionFestival", typeof(LionFestivalBalanceSubView) };
            yield return new object[] { "LionFestivalProgressive", typeof(LionFestivalProgressiveBalanceSubView) };
            yield return new object[] { "MayanChief", typeof(MayanChiefBalanceSubView) };
            yield return new object[] { "SparklingNightlife", typeof(SparklingNightlifeBalanceSubView) };
        }

        [Theory]
        [MemberData(nameof(BalanceGames))]
        public void A_free_spin_trigger_offers_the_batch_in_the_balance_view_whose_free_spins_button_plays_it_in_the_game(string cardGameId, Type balanceType)
        {
            SlotGame game = SlotGame.Open(lobby, cardGameId);
            Type freeSpinController = FreeSpinController(game);
            GameProgress progress = Trigger(game);
            long experience = lobby.Player.Experience;

            // The reels stop and the game's choreography takes the trigger to its balance view, whose free-spins button
            // takes the batch back to the game, into its free-spin controller.
            SubViewController balance = SlotBalanceOfFortuneJobTests.Shown<SubViewController>(lobby, v => CloseAdventureProgress() && v.GetType() == balanceType
                && ((GameObject)balanceType.GetField("freeSpinsButton").GetValue(v)) != null
                && ((GameObject)balanceType.GetField("freeSpinsButton").GetValue(v)).GetComponent<ScalingButton>().IsEnabled, "the balance view never offered the free spins");
            Home.Press(((GameObject)balanceType.GetField("freeSpinsButton").GetValue(balance)).GetComponent<ScalingButton>());
            SlotsSubView view = SlotBalanceOfFortuneJobTests.Shown<SlotsSubView>(lobby, v => freeSpinController.IsInstanceOfType(v.CurrentSpinController), "no free spins");
            Assert.False(progress.BonusOffered);
            PlaysTheBatch(new SlotGame(view), progress, experience);
        }

        static Type FreeSpinController(SlotGame game)
        {
            return game.View.GetType().Assembly.GetType(game.View.GetType().Name.Replace("SlotsSubView", "").Replace("SlotSubView", "") + "FreeSpinController");
        }

        /// <summary>Paid spins through the spin button until the server (seeded) awards free spins: the game's batch.</summary>
        GameProgress Trigger(SlotGame game)
        {
            lobby.Server.State.Random = new System.Random(2);
            GameProgress progress = null;
            for (int i = 0; i < 100 && progress == null; i++)
            {
                ISpinResult before = game.View.mostRecentResult;
                game.Spin();
                Assert.True(lobby.RunUntil(() => game.View.mostRecentResult != before), "no spin answer");
                progress = lobby.Player.Games.Values.SingleOrDefault(g => g.FreeSpinsTotal > 0);
                if (progress == null) Assert.True(lobby.RunUntil(() => CloseAdventureProgress() && game.SpinEnded), "spin " + i + " never ended");
            }
            Assert.NotNull(progress);
            return progress;
        }

        /// <summary>
        /// The progress dialog that the adventure opens when a spin completes one of its nodes (the spin after it, and a
        /// trigger's way to its free spins, wait for it), closed by its close button once it takes a press; true when it is not up.
        /// </summary>
        static bool CloseAdventureProgress()
        {
            Dialog dialog = DialogManager.GetInstance().activeDialog;
            if (dialog is AdventureQuestProgressDialog progress && progress.closeButton.activeInHierarchy && progress.closeButton.GetComponent<BaseButton>().IsAcceptingInput)
                Home.Press(progress.closeButton.GetComponent<BaseButton>());
            return !(dialog is AdventureQuestProgressDialog);
        }

        /// <summary>
        /// The free-spin controller plays the batch through Slots_FreeSpin at no cost and hands back to the spin controller;
        /// the top bar's meter ends on the server's balance, and nothing threw on the way.
        /// </summary>
        void PlaysTheBatch(SlotGame game, GameProgress progress, long experience)
        {
            Assert.True(PlayerLoop.RunUntil(() => progress.FreeSpinsRemaining == 0 && game.View.CurrentSpinController is SlotsSpinController && game.SpinEnded, 30000),
                "the free spins stopped with " + progress.FreeSpinsRemaining + " left");
            Assert.Equal(experience, lobby.Player.Experience);
            Assert.True(lobby.RunUntil(() => ChipMeter.instance.meterRollUp.displayedValue == lobby.Player.Credits),
                "the top bar's meter shows " + ChipMeter.instance.meterRollUp.displayedValue + ", not the server's " + lobby.Player.Credits);
            Assert.Empty(thrown);
        }
    }
}
