using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using SlotsState = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// A slot game opened from the lobby as the game loader opens it (its GameDataGrabber fetches the game's
    /// metadata and state), and its view with the parts that the game's prefab holds (spin button, Popsicle),
    /// built in code: the reels, symbols and art of the prefab are the Unity scene's. The view's own
    /// InitializeSpinControllers makes the game's spin controllers and spin-complete handler.
    /// </summary>
    public sealed class SlotGame
    {
        public readonly SlotsSubView View;
        public readonly IGameModelsMetaData MetaData;
        public string LaunchedGame { get; private set; }

        public SlotGame(Game lobby, string cardGameId, Type viewType, int lines, int sideWager, Action<SlotGame> buildReels = null)
        {
            // GameLoader.StartLoader: the grabber asks for the base game's data; its answer names the game to launch.
            string launched = null;
            GameDataGrabber grabber = new GameObject("GameLoader").AddComponent<GameDataGrabber>();
            grabber.GetViewData(ConfigManager.Config.GetBaseGameName(cardGameId), (name, state) => launched = name);
            Assert.True(lobby.RunUntil(() => launched != null), cardGameId + ": the game's data never came");
            LaunchedGame = launched;
            MetaData = GameManager.GetInstance().GetMetaData();

            GameObject root = new GameObject(cardGameId);
            root.SetActive(false);
            View = (SlotsSubView)root.AddComponent(viewType);
            View.metaData = MetaData;
            View.GameID = cardGameId;
            // What the view's PrepareView sets before it builds the reels from the game's art.
            View.NUMBER_OF_PAYLINES = lines;
            View.SideWager = sideWager;
            View.mpf = Child(root, "mpf");
            View.coroutainer = View.mpf.AddComponent<FxCoroutainer>();
            Child(View.mpf, "Normal");
            Child(View.mpf, "FreeSpins").SetActive(false);
            View.spinButton = Child(root, "SpinButton").AddComponent<SpinButton>();
            View.spinButton.typeText = Child(root, "SpinButton/typeText").AddComponent<tk2dTextMesh>();
            View.spinButton.spinText = Child(root, "SpinButton/spinText").AddComponent<tk2dTextMesh>();
            View.spinButton.amountText = Child(root, "SpinButton/amountText").AddComponent<tk2dTextMesh>();
            Child(root, "SpinButton").AddComponent<HUDItem>();
            Child(root, "SpinButton/Fill").AddComponent<tk2dSprite>();
            Popsicle popsicle = BuildPopsicle(root);
            popsicle.parentView = View;
            Set(View, "popsicle", popsicle);
            Set(View, "slotReels", new SlotReel[0]);
            // What BuildMPF / BuildSlotReels make from the art that a spin start reads: DragonPhoenix's fireball
            // toss (under the MPF), OpulentPhoenix's topper per reel (none, as there are no reels here).
            DragonPhoenixSlotSubView dragonPhoenix = View as DragonPhoenixSlotSubView;
            if (dragonPhoenix != null)
            {
                dragonPhoenix.FireballToss = Child(View.mpf, "FireballToss");
            }
            OpulentPhoenixSlotSubView opulentPhoenix = View as OpulentPhoenixSlotSubView;
            if (opulentPhoenix != null)
            {
                opulentPhoenix.toppers = new GameObject[0];
            }
            root.SetActive(true);
            PlayerLoop.RunFrames(1);

            // What the view's PrepareView and BuildGameView do before and after they lay out the reels from the art.
            SlotsState state = (SlotsState)MetaData.GetState("SlotsState");
            typeof(SlotsSubView).GetMethod("SetupAvailableSymbolsPerReel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(View, null);
            typeof(SlotsSubView).GetMethod("SetInitialState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(View, new object[] { state });
            // The game's Reelstrips config (a JSON of its bundle): here the strips that the server's state lists.
            string[][] strips = state.ReelsBySymbolIndex.Select(reel => reel.Select(i => state.SymbolsAtIndexPosition[i]).ToArray()).ToArray();
            var reels = new Dictionary<string, object> { { "Reels", strips } };
            Set(View, "ReelStrips", new ReelStripContainer(new Dictionary<string, object>
                { { "MPFReels", reels }, { "FSReels", reels }, { "ReplaceSymbols", new Dictionary<string, string>() } }, state.SymbolsAtIndexPosition));
            WildAztecSlotsSubView wildAztec = View as WildAztecSlotsSubView;
            if (wildAztec != null)
            {
                // WildAztec's BuildSlotReels: five reels and the copy-paste reel (reel 4's twin on reel 4's strip), each
                // laid out by CreateReel from the SlotSymbol prefab (a child per symbol; the spin start sets the game's
                // spinning symbols) and framed by CreateFrame from the frame prefab of the game's bundle (its four
                // effects), which Resources serves here.
                typeof(SlotsSubView).GetMethod("FindSymbolGroupIndices", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(View, new object[] { state });
                View.viewAnchors = Child(root, "ViewAnchors").AddComponent<NinePointAnchor>();
                GameObject symbol = PlayerLoop.NewPrefab("SlotSymbol");
                foreach (string name in state.SymbolsAtIndexPosition) Child(symbol, name);
                symbol.AddComponent<SlotSymbolController>();
                GameObject frame = PlayerLoop.NewPrefab("BonusFrame");
                foreach (string effect in new[] { "NormalModeIdle", "NormalModeCopyPaste", "FreeSpinModeIdle", "FreeSpinModeCopyPaste" }) Child(frame, "FrameEffects/" + effect);
                PlayerLoop.AddResource("Bundles/main/WildAztec/BonusFrame", frame);
                WildAztecSlotReel[] aztecReels = Enumerable.Range(0, 6).Select(i => Child(root, "SlotReel-" + i).AddComponent<WildAztecSlotReel>()).ToArray();
                for (int i = 0; i < aztecReels.Length; i++)
                {
                    int reel = Math.Min(i, 4);
                    aztecReels[i].CreateReel(View, symbol, state.SymbolsAtIndexPosition.ToList(), View.getVisibleSymbolsPerReel(), reel, View.SymbolHeight(),
                        state.SymbolsAtIndexPosition.ToArray(), state.ReelsBySymbolIndex[reel]);
                    View.StartCoroutine(aztecReels[i].CreateFrame("main", "WildAztec/BonusFrame", Vector3.zero));
                }
                Assert.True(lobby.RunUntil(() => aztecReels.All(r => r.GetComponentsInChildren<Transform>(true).Any(t => t.name == "FrameEffects"))));
                PlayerLoop.RemoveResource("Bundles/main/WildAztec/BonusFrame");
                Set(View, "slotReels", aztecReels.Take(5).ToArray<SlotReel>());
                View.AssignReelStrips(ReelStripType.MPF_REELS);
                wildAztec.copyPasteReel = aztecReels[5];
                wildAztec.copyPasteReel.SetReelStrip(aztecReels[4].reelStrip);
            }
            // BuildGameView's reels (a test that gives the game its art builds them here), before the spin controllers.
            if (buildReels != null) buildReels(this);
            View.InitializeSpinControllers(state);
            View.ActivateSpinControllers();
            View.SubSymbolAllocator = root.AddComponent<SlotSubSymbolAllocator>();
            View.sidebarController = root.AddComponent<GameSidebarController>();
            View.sidebarController.Initialize(View, -355f);
            View.metaSideBarController = root.AddComponent<MetaSidebarController>();
            View.metaSideBarController.Initialize(View, -355f, 275f);
            popsicle.RestoreBetline();
        }

        SlotGame(SlotsSubView view)
        {
            View = view;
            MetaData = view.metaData;
            LaunchedGame = MetaData.GameToLaunch;
        }

        /// <summary>
        /// The game opened as its lobby card opens it (the card press's transition to the game): the view controller's
        /// game transition loads the game's view from the program's prefabs, whose PrepareView builds it; run until
        /// the game can spin (its opening has ended).
        /// </summary>
        public static SlotGame Open(Game lobby, string cardGameId)
        {
            return Open(lobby, cardGameId, null);
        }

        /// <summary>
        /// The game opened from its card, with the introductions that a new player's first game shows (the adventure's
        /// progress dialog, the bingo help) closed through their own close buttons as they come, except a dialog of
        /// the type <paramref name="keep"/>, which is left open for the caller once it is shown; run until the game's
        /// opening has ended.
        /// </summary>
        public static SlotGame Open(Game lobby, string cardGameId, Type keep)
        {
            AdventureQuestController adventure = SlotsMetaControllers.GetInstance().AdventureController;
            BingoController bingo = SlotsMetaControllers.GetInstance().BingoCtrl;
            bool bingoHelp = bingo == null || !bingo.IsBingoEventActiveForGame(cardGameId) || PlayerPrefs.GetInt("BINGO_HELP_FTUE") == 1;
            SlotGame game = Load(lobby, cardGameId);
            Assert.True(lobby.RunUntil(() =>
            {
                Dialog dialog = DialogManager.GetInstance().activeDialog;
                BingoProgressDialog bingoDialog = dialog as BingoProgressDialog;
                if (dialog != null && keep != null && keep.IsInstanceOfType(dialog)) return true;
                if (bingoDialog != null)
                {
                    // The bingo dialog shows the help (a later dialog may take its place before the help is out); the
                    // help, once all its pages are out, closes through its own close button, then the dialog.
                    bingoHelp = true;
                    if (bingoDialog.HelpDialog == null) return false;
                    if (bingoDialog.HelpDialog.gameObject.activeSelf)
                    {
                        if (bingoDialog.HelpDialog.cards.All(page => page.activeSelf)) Home.Press(bingoDialog.HelpCloseButton);
                        return false;
                    }
                }
                if (dialog != null && dialog.closeButton != null && dialog.closeButton.activeInHierarchy && dialog.closeButton.GetComponent<BaseButton>().IsAcceptingInput)
                    Home.Press(dialog.closeButton.GetComponent<BaseButton>());
                // The game's opening sets the bet (RestoreBetline), shows the spin button and ends by unlocking the Popsicle.
                return dialog == null && Time.timeScale > 0 && bingoHelp && game.SpinEnded && game.View.spinButton.GetComponent<HUDItem>().isShown()
                    && game.Popsicle.gameObject.activeInHierarchy && !game.Popsicle.isLocked
                    && (adventure == null || adventure.CurrentAdventure == null || adventure.CurrentAdventure.HasSeenIntroDialog || adventure.CurrentAdventureTimeLeft().TotalSeconds <= 0);
            }), cardGameId + ": the new player's introductions never came and closed");
            return game;
        }

        static SlotGame Load(Game lobby, string cardGameId)
        {
            lobby.ToHome();
            SlotsSubView view = null;
            EventManager.SubViewLoadedHandler loaded = subView => view = subView as SlotsSubView;
            EventManager.SubViewLoaded += loaded;
            EventManager.OnTransitionToGame(cardGameId, null, ViewTransition.Type.GAME);
            Assert.True(lobby.RunUntil(() => view != null), cardGameId + ": the game's view never loaded");
            EventManager.SubViewLoaded -= loaded;
            SlotGame game = new SlotGame(view);
            Assert.True(lobby.RunUntil(() => game.SpinEnded), cardGameId + ": the game never got ready to spin " + game.SpinController.IsReadyToSpin() + " " + view.spinButton.messageName + " " + view.spinButton.spinText.text);
            return game;
        }

        /// <summary>A new player's first game shows the adventure's introduction (its progress dialog): closed by its close button.</summary>
        public static void CloseAdventureIntroduction(Game lobby, string cardGameId)
        {
            AdventureQuest quest = SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure;
            if (quest == null || quest.IsComplete || quest.HasSeenIntroDialog) return;
            Dialog intro = null;
            Assert.True(lobby.RunUntil(() => (intro = DialogManager.GetInstance().activeDialog as AdventureQuestProgressDialog) != null
                && intro.closeButton.activeInHierarchy && intro.closeButton.GetComponent<BaseButton>().IsAcceptingInput), cardGameId + ": no adventure introduction");
            Home.Press(intro.closeButton.GetComponent<BaseButton>());
            Assert.True(lobby.RunUntil(() => DialogManager.GetInstance().activeDialog == null), cardGameId + ": the adventure introduction did not close");
        }

        /// <summary>The spin button's press.</summary>
        public void Spin()
        {
            Home.Press(View.spinButton);
        }

        /// <summary>No spin under way: the spin controller takes a new spin and the spin button is back.</summary>
        public bool SpinEnded
        {
            get { return SpinController.IsReadyToSpin() && View.spinButton.messageName == "SpinButtonPressed" && View.spinButton.spinText.text == "SPIN"; }
        }

        public Popsicle Popsicle
        {
            get { return View.GetPopsicle(); }
        }

        public SlotsSpinController SpinController
        {
            get { return (SlotsSpinController)View.CurrentSpinController; }
        }

        /// <summary>A field of the object's class or its bases, as a prefab or the view's own building sets it.</summary>
        internal static FieldInfo Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        internal static void Set(object target, string field, object value)
        {
            Field(target, field).SetValue(target, value);
        }

        public static GameObject Child(GameObject parent, string path)
        {
            return DorveRo.Host.Prefabs.Prefab.Child(parent, path);
        }

        static PopsicleButton Button(GameObject parent, string path)
        {
            GameObject go = Child(parent, path);
            go.AddComponent<ScalingButton>();
            Child(go, "label").AddComponent<tk2dTextMesh>();
            PopsicleButton button = go.AddComponent<PopsicleButton>();
            button.gradient = Child(go, "Base/Fill").AddComponent<GradientController>();
            return button;
        }

        /// <summary>The Popsicle prefab (prefabs/popsicle/Popsicle of the main bundle): slider, bet box, bet max, auto-spin, plus and minus.</summary>
        static Popsicle BuildPopsicle(GameObject parent)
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
            popsicle.buttons = Enumerable.Range(0, 5).Select(i => Button(root, "Slider/anchor/ui/AutoSpin/Auto" + i)).ToArray();
            popsicle.plusBetButton = Button(betting, "Plus");
            popsicle.minusBetButton = Button(betting, "Minus");
            popsicle.activeColor = new[] { Color.green, Color.green };
            popsicle.lockedColor = new[] { Color.gray, Color.gray };
            popsicle.unlockedColor = new[] { Color.white, Color.white };
            popsicle.LockFill = new GradientController[0];
            return popsicle;
        }
    }
}
