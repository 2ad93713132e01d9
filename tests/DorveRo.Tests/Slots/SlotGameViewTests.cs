using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using SlotsState = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
using SlotsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;

namespace DorveRo.Tests.Slots
{
    /// <summary>
    /// A game view records the win celebration that it picks (the celebration itself is art and sound).
    /// </summary>
    public class CelebrationProbeView : ChinaMysterySlotsSubView
    {
        public string Celebration;

        public IEnumerator WinFlyoff(long totalWinnings)
        {
            return ShowWinFlyoff(totalWinnings);
        }

        protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
        {
            Celebration = level;
            yield break;
        }
    }

    /// <summary>
    /// Bet steps, bet max, the chips a spin needs, the big-win tier and the free-spin trigger, through the
    /// Popsicle (the bet panel), the game view, its spin controller and spin-complete handler, built as the
    /// Popsicle prefab and a game scene hold them, on a player logged in at the stand-in.
    /// </summary>
    public class SlotGameViewTests : IDisposable
    {
        private readonly SlotsStandIn standIn = new SlotsStandIn();
        private readonly CelebrationProbeView view;
        private readonly Popsicle popsicle;

        public SlotGameViewTests()
        {
            // What the start does with the startup answer that the bet panel reads: unlocks, level, balances.
            DorveRo.Network.Models.StartUpInfo s = standIn.StartUp;
            GameManager.GetInstance().SetUnlockables(s.Unlockables);
            PlayerProgressManager progress = PlayerProgressManager.GetInstance();
            progress.Init(s.SessionId, s.AccountId, s.AccountSupportCode, 0, new System.Collections.Generic.List<IPromo>(), s.RatingBonusCollected, s.LevelInfo, s.VipValue, s.MaximumLevel);
            progress.SetBalances(s.Common.Balances.Credits, s.Common.Balances.Loyalty, s.Common.Balances.Experience, s.Common.Balances.Premium);
            EventManager.OnUpdatedUserLevel(s.LevelInfo.Level);

            // The tooltip prefab that tells at which level a locked bet opens.
            GameObject tooltipPrefab = PlayerLoop.NewPrefab("Tooltip");
            Tooltip tooltip = tooltipPrefab.AddComponent<Tooltip>();
            tooltip.body = Child(tooltipPrefab, "Body").transform;
            tooltip.background = Child(tooltipPrefab, "Body/Background").AddComponent<tk2dSlicedSprite>();
            tooltip.text = Child(tooltipPrefab, "Body/Text").AddComponent<tk2dTextMesh>();
            tooltip.upPointer = Child(tooltipPrefab, "Body/UpPointer");
            tooltip.downPointer = Child(tooltipPrefab, "Body/DownPointer");
            PlayerLoop.AddResource("Prefabs/Widgets/Tooltip", tooltipPrefab);

            // Opening the game reads its state (GameManager keeps it as the current game's metadata).
            IGameModelsMetaData metaData = null;
            standIn.MobileServer.Game_GetMetaData("Chinamystery", m => metaData = m, () => { });
            PlayerLoop.RunUntil(() => metaData != null, maxFrames: 600);

            GameObject viewObject = new GameObject("Chinamystery");
            viewObject.SetActive(false);
            view = viewObject.AddComponent<CelebrationProbeView>();
            view.metaData = metaData;
            view.spinButton = Child(viewObject, "SpinButton").AddComponent<SpinButton>();
            view.spinButton.typeText = Child(view.spinButton.gameObject, "typeText").AddComponent<tk2dTextMesh>();
            view.spinButton.spinText = Child(view.spinButton.gameObject, "spinText").AddComponent<tk2dTextMesh>();
            view.spinButton.amountText = Child(view.spinButton.gameObject, "amountText").AddComponent<tk2dTextMesh>();

            popsicle = BuildPopsicle(viewObject);
            popsicle.parentView = view;
            typeof(SlotsSubView).GetField("popsicle", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, popsicle);
            viewObject.SetActive(true);
            PlayerLoop.RunFrames(1);
        }

        public void Dispose()
        {
            standIn.Dispose();
        }

        private static GameObject Child(GameObject parent, string path)
        {
            return DorveRo.Host.Prefabs.Prefab.Child(parent, path);
        }

        private static PopsicleButton Button(GameObject parent, string path)
        {
            GameObject go = Child(parent, path);
            go.AddComponent<ScalingButton>();
            Child(go, "label").AddComponent<tk2dTextMesh>();
            PopsicleButton button = go.AddComponent<PopsicleButton>();
            button.gradient = Child(go, "Base/Fill").AddComponent<GradientController>();
            return button;
        }

        /// <summary>The Popsicle prefab: slider, bet box, bet max button, autospin buttons, plus and minus.</summary>
        private static Popsicle BuildPopsicle(GameObject parent)
        {
            GameObject root = Child(parent, "Popsicle");
            Child(root, "Slider").AddComponent<Slider>();
            GameObject betting = Child(root, "Slider/anchor/ui/Betting");
            GameObject betMax = Child(betting, "NP-betMaxButton");
            Child(betMax, "Base/Fill").AddComponent<GradientController>();
            Child(betMax, "offText").AddComponent<tk2dTextMesh>();
            Child(betMax, "onText").AddComponent<tk2dTextMesh>();
            betMax.AddComponent<ScalingButton>();
            Child(betting, "BetBox/Text").AddComponent<tk2dTextMesh>();

            Popsicle popsicle = root.AddComponent<Popsicle>();
            popsicle.gripSprite = Child(root, "Grip").AddComponent<tk2dSprite>();
            popsicle.message = Child(root, "Slider/anchor/ui/Message").AddComponent<tk2dTextMesh>();
            popsicle.betLineText = Child(betting, "BetBox/Amount").AddComponent<tk2dTextMesh>();
            popsicle.slideSymbol = Child(root, "SlideSymbol").transform;
            popsicle.buttons = new PopsicleButton[5];
            for (int i = 0; i < popsicle.buttons.Length; i++)
            {
                popsicle.buttons[i] = Button(root, "Slider/anchor/ui/AutoSpin/Auto" + i);
            }
            popsicle.plusBetButton = Button(betting, "Plus");
            popsicle.minusBetButton = Button(betting, "Minus");
            popsicle.activeColor = new[] { Color.green, Color.green };
            popsicle.lockedColor = new[] { Color.gray, Color.gray };
            popsicle.unlockedColor = new[] { Color.white, Color.white };
            popsicle.LockFill = new GradientController[0];
            return popsicle;
        }

        // The stand-in's line bets at level 1: 1, 2, 5, 10, 20, 50, 100, 200, 500 (index 8) are unlocked; the
        // game's state gives 1 as the smallest valid line wager.
        [Fact]
        public void BetStepsStayBetweenTheServerMinimumAndTheLevelCap()
        {
            popsicle.RestoreBetline();
            Assert.Equal(0, popsicle.GetCurrentBetLineIndex());
            Assert.Equal(1, popsicle.GetWagerPerLine());
            Assert.True(popsicle.minusBetButton.locked);

            popsicle.OnBetLineMinus();
            Assert.Equal(0, popsicle.GetCurrentBetLineIndex());

            popsicle.OnBetLinePlus();
            Assert.Equal(2, popsicle.GetWagerPerLine());
            Assert.Equal(60, view.GetSpinCost());
            Assert.Equal("60", view.spinButton.amountText.text);
            Assert.False(popsicle.minusBetButton.locked);

            for (int i = 0; i < 7; i++)
            {
                popsicle.OnBetLinePlus();
            }
            Assert.Equal(8, popsicle.GetCurrentBetLineIndex());
            Assert.True(popsicle.plusBetButton.locked);
            // A press at the cap keeps the bet and tells the level that opens the next one (1000 at level 2).
            popsicle.OnBetLinePlus();
            Assert.Equal(500, popsicle.GetWagerPerLine());
            PlayerLoop.RunFrames(3);
            Assert.Equal("UNLOCKS AT LEVEL 2", UnityEngine.Object.FindObjectOfType<Tooltip>().text.text);

            popsicle.OnBetLineMinus();
            Assert.Equal(200, popsicle.GetWagerPerLine());
            // The bet is kept for the next visit.
            Assert.Equal(7, PlayerPrefs.GetInt(Popsicle.LASTBETKEY));
        }

        /// <summary>The base game's spin controller and spin-complete handler, as the game view sets them up.</summary>
        private SlotsSpinController SpinController()
        {
            // The scene's view manager, its menus not loaded (the spin controller sets the screen's sleep mode on it).
            Child(new GameObject("Viewport"), "Views");
            PlayerLoop.AddResource("Prefabs/Views/ViewController", PlayerLoop.NewPrefab("ViewController").AddComponent<ViewController>().gameObject);
            GameObject viewManager = new GameObject("ViewManager");
            viewManager.SetActive(false);
            viewManager.transform.parent = GameObject.Find("Managers").transform;
            viewManager.AddComponent<ViewManager>();

            var handler = view.gameObject.AddComponent<ChinaMysterySpinCompleteHandler>();
            view.SpinCompleteHandler = handler;
            var controller = view.gameObject.AddComponent<SlotsSpinController>();
            controller.Initialize(view, (SlotsState)view.metaData.GetState("SlotsState"));
            controller.Activate();
            view.CurrentSpinController = controller;
            handler.Initialize(view);
            return controller;
        }

        [Fact]
        public void BetMaxSpinsAtTheLevelCap()
        {
            SpinController();
            popsicle.RestoreBetline();
            long credits = standIn.Player.Credits;

            popsicle.OnBetMax();
            PlayerLoop.RunUntil(() => view.mostRecentResult != null, maxFrames: 600);

            Assert.Equal(500, popsicle.GetWagerPerLine());
            Assert.NotNull(view.mostRecentResult);
            Assert.Equal(credits - 30 * 500 + view.mostRecentResult.TotalPayout, standIn.Player.Credits);
        }

        // The game's state gives the tiers as multiples of the spin's wager: Win_NN up to NN times, Win_24 above;
        // a win above every tier's top takes the last tier.
        [Fact]
        public void BigWinTierIsChosenByTheWinAsAMultipleOfTheWager()
        {
            popsicle.RestoreBetline();
            for (int i = 0; i < 3; i++)
            {
                popsicle.OnBetLinePlus();
            }
            Assert.Equal(300, view.GetSpinCost());

            foreach (var win in new[] { Tuple.Create(300L, "Win_02"), Tuple.Create(900L, "Win_04"), Tuple.Create(3000L, "Win_11"), Tuple.Create(9000L, "Win_24"), Tuple.Create(400000000000L, "Win_24") })
            {
                view.Celebration = null;
                view.StartCoroutine(view.WinFlyoff(win.Item1));
                PlayerLoop.RunFrames(2);
                Assert.Equal(win.Item2, view.Celebration);
            }
        }

        [Fact]
        public void FreeSpinTriggerTakesTheBaseGameIntoTheBonusAndRetriggersDuringFreeSpins()
        {
            SlotsSpinController controller = SpinController();
            SpinCompleteHandler handler = view.SpinCompleteHandler;
            SlotsSpinResult plain = null;
            SlotsSpinResult trigger = null;
            for (int i = 0; i < 800 && (trigger == null || plain == null); i++)
            {
                SlotsSpinResult spin = null;
                standIn.MobileServer.Slots_Spin(view.GameName(), 1, 30, r => spin = r, () => { });
                PlayerLoop.RunUntil(() => spin != null, maxFrames: 600);
                if (view.CheckBlockingBonusEvents(spin.BonusComponents))
                {
                    trigger = trigger ?? spin;
                }
                else
                {
                    plain = plain ?? spin;
                }
            }
            Assert.NotNull(trigger);
            Assert.NotNull(plain);

            view.StartCoroutine(handler.HandleBonusEvents(plain));
            Assert.False(handler.willEnterBonusGame);
            Assert.True(controller.IsReadyToSpin());

            // In the base game a trigger enters the bonus, and no new spin starts before it.
            view.StartCoroutine(handler.HandleBonusEvents(trigger));
            Assert.True(handler.willEnterBonusGame);
            Assert.False(controller.IsReadyToSpin());
            Assert.False(view.Retriggering);

            // During free spins the same trigger is a retrigger, for the free-spin controller to add.
            handler.willEnterBonusGame = false;
            handler.CurrentSpinState = SpinCompleteHandler.SpinState.FREESPIN;
            view.StartCoroutine(handler.HandleBonusEvents(trigger));
            Assert.True(view.Retriggering);
            Assert.False(handler.willEnterBonusGame);
        }
    }
}
