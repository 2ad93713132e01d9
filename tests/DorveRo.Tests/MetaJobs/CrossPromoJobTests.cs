/*
 * Starts a game whose lite config is replaced by a FlatBuffers model naming two cross-promo cards,
 * one available and one hidden. The server places the player in the cross-promo lobby group. The
 * test points the build's PopSlots card data at a store URL, then walks Home, MORE GAMES, the
 * card, its dialog and the dialog's URL button. It checks that only the available card shows and
 * that the URL opened last is the store URL.
 */
using System;
using System.IO;
using System.Linq;
using DorveRo.Host;
using DorveRo.LiteConfig;
using FlatBuffers;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class CrossPromoJobTests : IDisposable
    {
        /// <summary>
        /// The value the test writes into the card data and then expects as the last opened URL.
        /// </summary>
        const string StoreUrl = "market://details?id=test.crosspromo";
        readonly Game game;

        public CrossPromoJobTests()
        {
            // A player in the cross-promo lobby group: the Home view's MORE GAMES card opens the cross-promo view.
            game = new Game(AssetsWithCrossPromo(), server => server.State.Promos.Add(new { Id = "CrossPromoMenuCard", Group = "CrossPromoLobby" }));
        }

        public void Dispose()
        {
            game.Dispose();
        }

        /// <summary>The backend's assets with a lite config that names a shown cross-promo card (a cross-promo bundle of the build) and a hidden one.</summary>
        static string AssetsWithCrossPromo()
        {
            // Each construction copies the assets into a new random folder, so rewriting
            // config.bin never touches Program.AssetFolder.
            string folder = Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName());
            foreach (string file in Directory.GetFiles(Program.AssetFolder, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(folder, Path.GetRelativePath(Program.AssetFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // 256 is only the starting buffer size; the builder grows it as needed.
            var builder = new FlatBufferBuilder(256);
            // FlatBuffers requires strings and the card tables to be built before
            // StartGarvetraDataModel opens the root table, hence this order.
            var cards = new[]
            {
                CrossPromoCardConfig.CreateCrossPromoCardConfig(builder, builder.CreateString("PopSlots"), Availability.Available, 0, 0),
                CrossPromoCardConfig.CreateCrossPromoCardConfig(builder, builder.CreateString("MyVegas"), Availability.Hidden, 0, 1),
            };
            VectorOffset cardVector = GarvetraDataModel.CreateCrossPromoCardsVector(builder, cards);
            GarvetraDataModel.StartGarvetraDataModel(builder);
            GarvetraDataModel.AddVersion(builder, 1);
            GarvetraDataModel.AddCrossPromoCards(builder, cardVector);
            GarvetraDataModel.FinishGarvetraDataModelBuffer(builder, GarvetraDataModel.EndGarvetraDataModel(builder));
            // Single requires exactly one config.bin in the copy. SizedByteArray returns only the
            // bytes written, not the whole buffer.
            File.WriteAllBytes(Directory.GetFiles(folder, "config.bin", SearchOption.AllDirectories).Single(), builder.SizedByteArray());
            return folder;
        }

        [Fact]
        public void The_downloaded_configs_cross_promo_card_opens_its_dialog_whose_button_opens_the_games_store_page()
        {
            var data = (CrossPromoMenuCardData)Resources.Load("Bundles/_menus/_crosspromo/PopSlots/crosspromomenucarddata");
            data.AndroidURL = StoreUrl;   // the card data the build holds for the game

            // The cross-promo view opened by the Home view's MORE GAMES card: one card (the hidden one is left out), its
            // art read from the card's bundle.
            HomeView home = game.ToHome();
            // Single fails unless exactly one Home card carries the MORE GAMES title.
            Home.Press(home.GetComponentsInChildren<HomeCardV2>().Single(c => c.transform.Find("Title").GetComponent<tk2dTextMesh>().text == "MORE GAMES").GetComponent<BaseButton>());
            CrossPromoMenuCard card = null;
            Assert.True(game.RunUntil(() => (card = UnityEngine.Object.FindObjectOfType<CrossPromoMenuCard>()) != null && card.cardData != null));
            // One card, not two: the hidden entry must be left out.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CrossPromoMenuCard>());
            Assert.Equal("PopSlots", ((CrossPromoCardConfig)card.GetComponent<ScalingButton>().Tag).GameId);

            CrossPromoDialog dialog = null;
            // The press is made only once the card reports itself launchable and GUI input is on.
            Assert.True(game.RunUntil(() => card.IsLaunchable() && GuiWidgetManager.GetInstance().IsInputEnabled()));
            card.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Pressed);
            Assert.True(game.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<CrossPromoDialog>()) != null && GuiWidgetManager.GetInstance().IsInputEnabled()));
            Assert.Equal("PopSlots", dialog.crossPromoName);
            dialog.transform.Find("Body/urlButton").GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Pressed);
            // The URL button is expected to open StoreUrl, taken from the card data set above.
            Assert.Equal(StoreUrl, PlayerLoop.OpenedURLs.Last());
        }
    }
}
