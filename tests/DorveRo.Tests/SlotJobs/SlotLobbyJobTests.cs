using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// A game card's press in the lobby (EventManager.OnTransitionToGame, as GamesView.CardPressed raises it) taken by
    /// the view controller into its game transition, whose loader's GameDataGrabber fetches the game's metadata.
    /// </summary>
    public class SlotLobbyJobTests : IDisposable
    {
        readonly Game lobby = new Game(scene: () =>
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
            lobby.Dispose();
        }

        [Fact]
        public void A_game_card_pressed_in_the_lobby_opens_the_game_with_its_metadata_from_the_server()
        {
            ViewController views = ViewManager.GetInstance().GetViewController();
            Assert.NotNull(views);
            // The lobby's menu on the view stack, as the menu loader pushes it once the Home view's prefab has loaded.
            var stack = (Stack)typeof(TieredController).GetField("subViewStack", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(views);
            if (stack.Count == 0)
                typeof(TieredController).GetMethod("PushSubView", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(views, new object[] { new MenuViewStackData("main", MessyUtilNeedsCleanup.GetPrefabPathForView("Home")), true, "" });
            Assert.Null(GameManager.GetInstance().GetMetaData());

            EventManager.OnTransitionToGame("ChinaMystery", null, ViewTransition.Type.GAME);
            Assert.True(views.isTransitioning);
            Assert.True(lobby.RunUntil(() => GameManager.GetInstance().GetMetaData() != null), "no metadata");

            Assert.Equal("ChinaMystery", GameManager.GetInstance().GameID);
            Assert.NotNull(GameObject.Find("GameLoader").GetComponent<GameDataGrabber>());
            IGameModelsMetaData metaData = GameManager.GetInstance().GetMetaData();
            Assert.IsType<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels.MetaData>(metaData);
            Assert.Equal("Chinamystery_Slots", metaData.GameToLaunch);
        }
    }
}
