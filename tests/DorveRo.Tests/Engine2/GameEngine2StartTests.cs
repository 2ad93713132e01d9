using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DorveRo.Tests.MetaJobs;
using GameEngine2;
using GameServer;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Engine2
{
    /// <summary>
    /// A GameEngine2 game from the host's start: the lobby's game card (EventManager.OnTransitionToGame) taken by the
    /// view controller's game transition into GE2GameManager.TransitionToGame for the shipped GoldenLanterns.
    /// </summary>
    public class GameEngine2StartTests : IDisposable
    {
        readonly Game game = new Game(before: s => s.AddGame("GoldenLanterns"), scene: () =>
        {
            // Prefabs of the player build that the view manager and the loaders instantiate.
            PlayerLoop.AddResource("Prefabs/Views/ViewController", Prefab("ViewController", typeof(ViewController)));
            PlayerLoop.AddResource("Prefabs/Transitions/Menu/BackgroundV2", Prefab("BackgroundV2", null));
            PlayerLoop.AddResource("Prefabs/Transitions/Menu/MenuTransition", Prefab("MenuTransition", typeof(MenuTransition)));
            PlayerLoop.AddResource("Prefabs/Transitions/Game/GameTransition", Prefab("GameTransition", typeof(GameTransition)));
        });

        static GameObject Prefab(string name, Type component)
        {
            GameObject prefab = PlayerLoop.NewPrefab(name);
            if (component != null) prefab.AddComponent(component);
            return prefab;
        }

        public void Dispose()
        {
            game.Dispose();
        }

        [Fact]
        public void A_GE2_game_card_opens_GoldenLanterns_to_model_ready_and_spins_the_wager_controllers_bet()
        {
            ViewController views = ViewManager.GetInstance().GetViewController();
            var stack = (Stack)typeof(TieredController).GetField("subViewStack", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(views);
            if (stack.Count == 0)
                typeof(TieredController).GetMethod("PushSubView", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(views, new object[] { new MenuViewStackData("main", MessyUtilNeedsCleanup.GetPrefabPathForView("Home")), true, "" });
            int modelReady = 0;
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.MODEL_READY, d => modelReady++);

            EventManager.OnTransitionToGame("GoldenLanterns", null, ViewTransition.Type.GAME);
            Assert.True(game.RunUntil(() => modelReady > 0), "MODEL_READY never came");
            Assert.Equal("GoldenLanterns", GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey);

            Player player = game.Player;
            long xpBefore = player.Experience;
            GE2Transaction result = null;
            bool failed = false;
            NetworkController network = NetworkController.GetInstance();
            network.StartCoroutine(network.processRequest("SpinNetworkStrategy", "SendSpinRequest", null, t => result = t, () => failed = true));
            Assert.True(game.RunUntil(() => result != null || failed));
            Assert.False(failed);
            // The server staked the wager controller's total (the experience grows by the wager).
            Assert.True(player.Experience > xpBefore);
            Assert.Equal(WagerController.GetCurrentWagerPerLine() * WagerController.GetCostToPlay(), player.Experience - xpBefore);
        }
    }
}
