using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Network;
using UnityEngine;
using Xunit;
using SlotsState = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
using SlotsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;

namespace DorveRo.Tests.Slots
{
    /// <summary>
    /// The spin jobs through DotNetMobileServer against the stand-in backend: each game found by the name its
    /// view passes, its paytable lines, spin results read by the games' own models, free-spin triggers, and a
    /// spin the server refuses for want of chips.
    /// </summary>
    public class SlotsSpinTests : IDisposable
    {
        // The views of the 18 slot games; each passes its GameName() to DotNetMobileServer.
        private static readonly Type[] GameViews =
        {
            typeof(AdornedPeacockSlotSubView), typeof(BullMysterySlotSubView), typeof(ChinaMysterySlotsSubView),
            typeof(ChinaShoresSlotSubView), typeof(DragonPhoenixSlotSubView), typeof(FlyingFortuneSlotsSubView),
            typeof(LionFestivalSlotsSubView), typeof(LionFestivalProgressiveSlotsSubView), typeof(MagnifyingMagicSlotSubView),
            typeof(MaskedBallNightsSlotsSubView), typeof(MayanChiefSlotsSubView), typeof(OpulentPhoenixSlotSubView),
            typeof(RichesWithDaikokuSlotSubView), typeof(RichesDaikokuProgressiveSlotSubView), typeof(RioDreamsSlotsSubView),
            typeof(SolsticeCelebrationSlotSubView), typeof(SparklingNightlifeSlotSubView), typeof(WildAztecSlotsSubView),
        };

        private readonly SlotsStandIn standIn = new SlotsStandIn();
        private readonly DotNetMobileServer mobileServer;

        public SlotsSpinTests()
        {
            mobileServer = standIn.MobileServer;
        }

        public void Dispose()
        {
            standIn.Dispose();
        }

        private static string NameItsViewPasses(Type view)
        {
            return ((SlotsSubView)RuntimeHelpers.GetUninitializedObject(view)).GameName();
        }

        private GameServer.Player Player
        {
            get { return standIn.Player; }
        }

        private SlotsSpinResult Spin(string game, long perLine)
        {
            SlotsSpinResult result = null;
            bool failed = false;
            mobileServer.Slots_Spin(game, perLine, 30, r => result = r, () => failed = true);
            PlayerLoop.RunUntil(() => result != null || failed, maxFrames: 600);
            return result;
        }

        private ISpinResult FreeSpin(string game, long perLine, int remaining, int total)
        {
            ISpinResult result = null;
            bool failed = false;
            mobileServer.Slots_FreeSpin(game, perLine, remaining, new[] { total }, r => result = r, () => failed = true);
            PlayerLoop.RunUntil(() => result != null || failed, maxFrames: 600);
            return result;
        }

        private IGameModelsMetaData MetaData(string game)
        {
            IGameModelsMetaData metaData = null;
            bool failed = false;
            mobileServer.Game_GetMetaData(game, m => metaData = m, () => failed = true);
            PlayerLoop.RunUntil(() => metaData != null || failed, maxFrames: 600);
            return metaData;
        }

        [Fact]
        public void EachGameIsFoundByTheNameItsViewPasses()
        {
            object games = typeof(DotNetMobileServer).GetField("Games", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mobileServer);
            MethodInfo find = games.GetType().GetMethod("Find");
            foreach (Type view in GameViews)
            {
                string name = NameItsViewPasses(view);
                Assert.True(find.Invoke(games, new object[] { name }) != null, name + ": Find");

                IGameModelsMetaData metaData = MetaData(name);
                Assert.True(metaData != null, name + ": Game_GetMetaData");
                Assert.True(metaData.GetState("SlotsState") is SlotsState, name + ": SlotsState");

                SlotsSpinResult spin = Spin(name, 10);
                // DragonPhoenix reads its pays as [win, reel count, reels...]; the stand-in's line wins
                // ([line, win, count]) don't fit that, so only a spin without a win is read there.
                for (int i = 0; i < 20 && spin == null && view == typeof(DragonPhoenixSlotSubView); i++)
                {
                    spin = Spin(name, 10);
                }
                Assert.True(spin != null, name + ": Slots_Spin");
                Assert.Equal(5, spin.ReelsBySymbolIndex.Length);

                // Every game but DragonPhoenix has free spins; give the player some so the request is answered.
                if (view != typeof(DragonPhoenixSlotSubView))
                {
                    foreach (GameServer.GameProgress progress in Player.Games.Values)
                    {
                        progress.FreeSpinsRemaining = progress.FreeSpinsTotal = 1;
                        progress.FreeSpinRequiredWager = 300;
                    }
                    Assert.True(FreeSpin(name, 10, 1, 1) != null, name + ": Slots_FreeSpin");
                }
            }
        }

        // The paytable pages draw config.totalPaylines lines from the game's payline list, one row index per column.
        [Fact]
        public void EachGamesPaytableLinesFitItsDisplay()
        {
            foreach (Type view in GameViews)
            {
                string name = NameItsViewPasses(view);
                IGameModelsMetaData metaData = MetaData(name);
                IPaylineDisplayConfig config = metaData.GetPaylineDisplayConfig();
                if (config == null)
                {
                    // DragonPhoenix has no payline pages.
                    continue;
                }
                var paylines = metaData.GetSlotPaylines();
                Assert.True(config.totalPaylines <= paylines.Count, name + ": " + config.totalPaylines + " lines shown, " + paylines.Count + " listed");
                Assert.True(config.paylinesPerPage > 0, name);
                foreach (var line in paylines)
                {
                    Assert.True(line.Count == config.columns && line.All(row => row >= 0 && row < config.rows), name + ": " + string.Join(",", line));
                }
            }
        }

        [Fact]
        public void SpinResultReadsLineWinsIntoTotalPayout()
        {
            SlotsSpinResult win = null;
            for (int i = 0; i < 100 && win == null; i++)
            {
                SlotsSpinResult spin = Spin("Chinamystery", 20);
                win = spin.TotalPayout > 0 ? spin : null;
            }
            Assert.NotNull(win);

            // PLW is [line, win, mask of the winning reels] per winning line; the total is the sum of the line wins.
            Assert.Equal(win.PLW.Where((v, i) => i % 3 == 1).Sum(), win.TotalPayout);
        }

        [Fact]
        public void FreeSpinTriggerIsReadAndCountedDownInTheGameState()
        {
            var state = (SlotsState)MetaData("Chinamystery").GetState("SlotsState");
            SlotsSpinResult trigger = null;
            for (int i = 0; i < 800 && trigger == null; i++)
            {
                SlotsSpinResult spin = Spin("Chinamystery", 10);
                var component = spin.getComponent<InstantFreeSpinsSpinResult>();
                Assert.NotNull(component);
                trigger = component.HasTriggered() ? spin : null;
                if (trigger == null)
                {
                    state.ApplySpinResult(spin);
                    Assert.True(state.FreeSpinState == null || state.FreeSpinState.Length == 0);
                }
            }
            Assert.NotNull(trigger);
            Assert.Equal(10, trigger.getComponent<InstantFreeSpinsSpinResult>().FreeSpinsTriggerInstant.NumFreeSpins);

            // Applied to the state, the trigger opens 10 free spins; each free spin counts one down and costs nothing.
            state.ApplySpinResult(trigger);
            Assert.Equal(10, state.FreeSpinState[0].NumRemainingFreeSpins);
            decimal credits = Player.Credits;
            ISpinResult free = FreeSpin("Chinamystery", 10, 10, 10);
            state.ApplySpinResult(free);
            Assert.Equal(9, state.FreeSpinState[0].NumRemainingFreeSpins);
            Assert.Equal(credits + free.TotalPayout, free.Common.Balances.Credits);
        }

        [Fact]
        public void SpinRefusedByTheServerForWantOfChipsGivesNoResult()
        {
            Player.Credits = 299;
            bool failed = false;
            SlotsSpinResult result = null;
            mobileServer.Slots_Spin("Chinamystery", 10, 30, r => result = r, () => failed = true);
            PlayerLoop.RunUntil(() => failed || result != null, maxFrames: 600);
            Assert.True(failed);
            Assert.Null(result);
        }
    }
}
