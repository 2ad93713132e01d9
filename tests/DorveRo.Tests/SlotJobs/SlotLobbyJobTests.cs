using System;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.SlotJobs
{
    /// <summary>
    /// A game card's press in the lobby's games view (opened by the Home view's GAMES card) taken by the view controller
    /// into its game transition, whose loader's GameDataGrabber fetches the game's metadata.
    /// </summary>
    public class SlotLobbyJobTests : IDisposable
    {
        readonly Game lobby = new Game();

        public void Dispose()
        {
            lobby.Dispose();
        }

        [Fact]
        public void A_game_card_pressed_in_the_lobby_opens_the_game_with_its_metadata_from_the_server()
        {
            lobby.ToHome();
            ViewController views = ViewManager.GetInstance().GetViewController();
            Assert.Null(GameManager.GetInstance().GetMetaData());

            lobby.OpenGame("ChinaMystery");
            Assert.True(views.isTransitioning);
            Assert.True(lobby.RunUntil(() => GameManager.GetInstance().GetMetaData() != null), "no metadata");

            Assert.Equal("ChinaMystery", GameManager.GetInstance().GameID);
            Assert.NotNull(GameObject.Find("GameLoader").GetComponent<GameDataGrabber>());
            IGameModelsMetaData metaData = GameManager.GetInstance().GetMetaData();
            Assert.IsType<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels.MetaData>(metaData);
            Assert.Equal("Chinamystery_Slots", metaData.GameToLaunch);
        }

        [Fact]
        public void A_game_loader_started_with_only_the_game_name_takes_the_metadata_without_a_fault()
        {
            lobby.ToHome();
            // A game loader as the view manager makes it (its GameDataGrabber), with no transition.
            GameLoader loader = new GameObject("GameLoader").AddComponent<GameLoader>();
            loader.SetViewDataGrabber(ViewDataGrabber.Type.GAME);
            using (var thrown = new Thrown())
            {
                loader.StartLoader("ChinaMystery");
                Assert.True(lobby.RunUntil(() => GameManager.GetInstance().GetMetaData() != null), "no metadata");
                Assert.Empty(thrown);
            }
        }
    }
}
