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

        internal SlotGame(SlotsSubView view)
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
        public static SlotGame Open(Game lobby, string cardGameId, Type keep, bool fromGamesView = false)
        {
            AdventureQuestController adventure = SlotsMetaControllers.GetInstance().AdventureController;
            BingoController bingo = SlotsMetaControllers.GetInstance().BingoCtrl;
            bool bingoHelp = bingo == null || !bingo.IsBingoEventActiveForGame(cardGameId) || PlayerPrefs.GetInt("BINGO_HELP_FTUE") == 1;
            SlotGame game = Load(lobby, cardGameId, fromGamesView);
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

        /// <summary>The game's view loaded by its card's transition, or, <paramref name="fromGamesView"/>, by its card pressed in the games view.</summary>
        static SlotGame Load(Game lobby, string cardGameId, bool fromGamesView)
        {
            lobby.ToHome();
            SlotsSubView view = null;
            EventManager.SubViewLoadedHandler loaded = subView => view = subView as SlotsSubView;
            EventManager.SubViewLoaded += loaded;
            if (fromGamesView) lobby.OpenGame(cardGameId);
            else EventManager.OnTransitionToGame(cardGameId, null, ViewTransition.Type.GAME);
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

        /// <summary>
        /// The Popsicle opened by a finger: put down on its grip (its slider's collider, where the main camera shows it
        /// on screen), moved up and lifted.
        /// </summary>
        public void DragPopsicleOpen(Game lobby)
        {
            Home.DragUp(Popsicle.slider, "the grip");
            Assert.True(lobby.RunUntil(() => Popsicle.IsOpen()), "the Popsicle never opened");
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

        public static GameObject Child(GameObject parent, string path)
        {
            return DorveRo.Host.Prefabs.Prefab.Child(parent, path);
        }
    }
}
