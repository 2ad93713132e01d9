using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DorveRo.Host;
using DorveRo.LiteConfig;
using FlatBuffers;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class CrossPromoJobTests : IDisposable
    {
        const string StoreUrl = "market://details?id=test.crosspromo";
        readonly Game game;

        public CrossPromoJobTests()
        {
            game = new Game(AssetsWithCrossPromo(), scene: () =>
            {
                // What the player build holds: the card's bundle (read from the resources) with its card data, and the
                // dialog of the "main" bundle, plain: a body with its url button.
                PlayerLoop.AddResource("Bundles/AssetManifest-Android", new TextAsset("{\"meta\":{},\"bundles\":{\"main\":{\"type\":\"resource\"},\"definitions\":{\"type\":\"resource\"},\"_menus/_crosspromo/blackjack\":{\"type\":\"resource\"}},\"configs\":{}}"));
                CrossPromoMenuCardData data = ScriptableObject.CreateInstance<CrossPromoMenuCardData>();
                data.AndroidURL = StoreUrl;
                PlayerLoop.AddResource("Bundles/_menus/_crosspromo/blackjack/crosspromomenucarddata", data);
                GameObject prefab = PlayerLoop.NewPrefab("CrossPromoDialog");
                var body = new GameObject("Body");
                body.transform.parent = prefab.transform;
                var url = new GameObject("urlButton");
                url.transform.parent = body.transform;
                url.AddComponent<ScalingButton>();
                prefab.AddComponent<CrossPromoDialog>();
                PlayerLoop.AddResource("Bundles/main/prefabs/Dialogs/CrossPromoDialog", prefab);
            });
        }

        public void Dispose()
        {
            game.Dispose();
        }

        /// <summary>The backend's assets with a lite config that names a shown cross-promo card and a hidden one.</summary>
        static string AssetsWithCrossPromo()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName());
            foreach (string file in Directory.GetFiles(Program.AssetFolder, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(folder, Path.GetRelativePath(Program.AssetFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            var builder = new FlatBufferBuilder(256);
            var cards = new[]
            {
                CrossPromoCardConfig.CreateCrossPromoCardConfig(builder, builder.CreateString("blackjack"), Availability.Available, 0, 1),
                CrossPromoCardConfig.CreateCrossPromoCardConfig(builder, builder.CreateString("poker"), Availability.Hidden, 0, 2),
            };
            VectorOffset cardVector = GarvetraDataModel.CreateCrossPromoCardsVector(builder, cards);
            GarvetraDataModel.StartGarvetraDataModel(builder);
            GarvetraDataModel.AddVersion(builder, 1);
            GarvetraDataModel.AddCrossPromoCards(builder, cardVector);
            GarvetraDataModel.FinishGarvetraDataModelBuffer(builder, GarvetraDataModel.EndGarvetraDataModel(builder));
            File.WriteAllBytes(Directory.GetFiles(folder, "config.bin", SearchOption.AllDirectories).Single(), builder.SizedByteArray());
            return folder;
        }

        [Fact]
        public void The_downloaded_configs_cross_promo_card_opens_its_dialog_whose_button_opens_the_games_store_page()
        {
            BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
            var viewObject = new GameObject("CrossPromoMenuView");
            viewObject.SetActive(false);
            CrossPromoMenuView view = viewObject.AddComponent<CrossPromoMenuView>();
            typeof(CrossPromoMenuView).GetMethod("SetupCardConfig", own).Invoke(view, null);
            var configs = (Dictionary<int, CardConfig>)typeof(CardSliderView).GetProperty("SpecificCardConfigs", own).GetValue(view);
            var config = (CrossPromoCardConfig)Assert.Single(configs.Values).ButtonTag;   // the hidden card is left out
            Assert.Equal("blackjack", config.GameId);

            // The card as the view spawns it (a prefab of the "main" bundle), its art read from the card's bundle.
            var cardObject = new GameObject("CrossPromoMenuCard");
            CrossPromoMenuCard card = cardObject.AddComponent<CrossPromoMenuCard>();
            ScalingButton button = cardObject.AddComponent<ScalingButton>();
            button.Tag = config;
            card.Init(config);
            Assert.True(game.RunUntil(() => card.cardData != null));

            typeof(CardSliderView).GetField("m_cardsActive", own).SetValue(view, true);
            view.CardPressed(button);
            CrossPromoDialog dialog = null;
            Assert.True(game.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<CrossPromoDialog>()) != null));
            Assert.Equal("blackjack", dialog.crossPromoName);
            typeof(CrossPromoDialog).GetMethod("OnUrlButtonPressed", own).Invoke(dialog, new object[] { null });
            Assert.Equal(StoreUrl, PlayerLoop.OpenedURLs.Last());
        }
    }
}
