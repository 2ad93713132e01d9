using System.Linq;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests
{
    /// <summary>The player's way from the start's first screen to the lobby's Home view, through the screens' own buttons.</summary>
    internal static class Home
    {
        public static SubViewController Screen
        {
            get { return ViewManager.GetInstance().GetViewController().GetSubview(); }
        }

        /// <summary>A button pressed as a touch presses it (its state handler fires its event or message).</summary>
        public static void Press(BaseButton button)
        {
            button.ChangeState(BaseButton.ButtonStateEnum.Up, false, false);
            button.ChangeState(BaseButton.ButtonStateEnum.Pressed);
        }

        public static BaseButton Button(Component within, string name)
        {
            return within.GetComponentsInChildren<BaseButton>(true).First(b => b.name == name);
        }

        /// <summary>
        /// Opens the Home view's side menu as a finger does (put on its grip, the slider's collider, and moved up past
        /// its pop threshold), then a finger on the menu's button of that name once the menu is open.
        /// </summary>
        public static void TapSideMenu(this Game game, string buttonName)
        {
            MainMenu menu = Object.FindObjectOfType<MainMenu>();
            DragUp(menu.slider, "the side menu's grip");
            // Open: moved up, and its slider free again (frozen while it opens or closes).
            Assert.True(game.RunUntil(() => menu.transform.localPosition.y > 0f && menu.slider.IsSlideable()), "the side menu never opened");
            BaseButton button = Button(menu, buttonName);
            OnScreen(button.GetComponent<Collider>(), "the side menu's " + buttonName);
            MetaJobs.StoreJobTests.Tap(game, button);
        }

        /// <summary>A finger put on the slider's grip (its collider, on screen), moved up and lifted.</summary>
        public static void DragUp(Slider slider, string what)
        {
            Vector2 at = OnScreen(slider.SliderCollider, what);
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                PlayerLoop.Touches.Add(new Touch { fingerId = 1, position = new Vector2(at.x, at.y + (phase == TouchPhase.Began ? 0f : 40f)), phase = phase });
                PlayerLoop.RunFrame();
                PlayerLoop.Touches.Clear();
            }
        }

        static Vector2 OnScreen(Collider collider, string what)
        {
            Vector2 at = CameraManager.GetInstance().ActiveCamera().WorldToScreenPoint(collider.bounds.center);
            Assert.True(at.x >= 0 && at.x <= UnityEngine.Screen.width && at.y >= 0 && at.y <= UnityEngine.Screen.height, what + " is off screen: " + at);
            return at;
        }

        /// <summary>
        /// Runs the start to its first screen; a due daily bonus's wheel is spun and its win collected (its spin and
        /// OK buttons), which takes the player Home. The blockers that the Home view opens with (a new player's Facebook
        /// benefits) are declined (their cancel button), and the Home view returned once its opening has finished;
        /// or, <paramref name="declineBlockers"/> false, returned as it opens. Called before the Home view opens.
        /// </summary>
        public static HomeView ToHome(this Game game, bool declineBlockers = true)
        {
            HomeView.homeViewStartingSequenceFinished = false;   // a static, of an earlier start's Home view
            Assert.True(game.RunUntil(() => Screen is HomeView || Screen is DailyBonusSubView), "the start opened no first screen");
            if (Screen is DailyBonusSubView daily)
            {
                SpinButton spin = null;
                Assert.True(game.RunUntil(() => (spin = daily.GetComponentInChildren<SpinButton>()) != null && spin.IsEnabled
                    && !ViewManager.GetInstance().GetViewController().isTransitioning), "the wheel's spin button was not given");
                Press(spin);
                BaseButton ok = Button(daily, "OkayBtn");
                Assert.True(game.RunUntil(() => ok.gameObject.activeInHierarchy && ok.IsEnabled), "the wheel's win was not shown");
                Press(ok);
            }
            Assert.True(game.RunUntil(() => Screen is HomeView && !ViewManager.GetInstance().GetViewController().isTransitioning), "the Home view did not open");
            if (!declineBlockers) return (HomeView)Screen;
            Assert.True(game.RunUntil(() => HomeView.homeViewStartingSequenceFinished), "the Home view's opening did not finish");
            // A blocker that the opening asked for shows once its bundle has loaded (a few frames, which the engine
            // stand-in counts alike on every run).
            Dialog blocker = null;
            while (PlayerLoop.RunUntil(() => (blocker = DialogManager.GetInstance().activeDialog) != null && blocker.cancelButton != null
                && blocker.cancelButton.activeInHierarchy && blocker.cancelButton.GetComponent<BaseButton>().IsAcceptingInput, 120))
            {
                Press(blocker.cancelButton.GetComponent<BaseButton>());
                Assert.True(game.RunUntil(() => DialogManager.GetInstance().activeDialog != blocker && Time.timeScale > 0));
            }
            return (HomeView)Screen;
        }

        /// <summary>
        /// Opens a game from the Home view as the player does: its GAMES card, then, in the games view, the side
        /// button until the game's card is on the page shown, and the card. Returns as the game's transition starts (a
        /// locked card's press shows its unlock level instead).
        /// </summary>
        public static void OpenGame(this Game game, string gameId)
        {
            Press(Screen.GetComponentsInChildren<HomeCardV2>().Single(c => c.transform.Find("Title").GetComponent<tk2dTextMesh>().text == "GAMES").GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => Screen is GamesView && !ViewManager.GetInstance().GetViewController().isTransitioning), "the games view did not open");
            GamesView games = (GamesView)Screen;
            SlotsGameCard card = null;
            Assert.True(game.RunUntil(() => (card = games.GetComponentsInChildren<SlotsGameCard>().FirstOrDefault(c => c.GetGameName() == gameId)) != null && card.prepared), "no card of " + gameId);
            ScalingButton button = card.GetComponent<ScalingButton>();
            BaseButton right = games.GetComponentsInChildren<Transform>(true).First(t => t.name == "RightButtonContainer").GetComponentInChildren<BaseButton>(true);
            for (int pages = 1; !games.GetActivePageCards().Contains(card.gameObject); pages++)
            {
                Assert.True(pages < GameManager.GetInstance().GameCardConfigs.Count, "the card of " + gameId + " was not paged to");
                Assert.True(game.RunUntil(() => games.GetActivePageCards().Any(c => c.GetComponent<ScalingButton>().IsAcceptingInput)), "the games view's page did not settle");
                Press(right);
            }
            Assert.True(game.RunUntil(() => button.IsAcceptingInput), "the card of " + gameId + " takes no press");
            Press(button);
        }
    }
}
