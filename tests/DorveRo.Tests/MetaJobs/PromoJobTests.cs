using System;
using System.IO;
using System.Linq;
using DorveRo.Host;
using DorveRo.Analytics;
using DorveRo.LiteConfig;
using DorveRo.Tests.SlotJobs;
using FlatBuffers;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.MetaJobs
{
    public class PromoJobTests : IDisposable
    {
        readonly Game game;

        public PromoJobTests()
        {
            game = new Game(AssetsWithPromos(), server => server.State.Promos.Add(new { Id = "SALE", Group = "B", Duration = "02:00:00", Enabled = "true" }));
        }

        public void Dispose()
        {
            game.Dispose();
        }

        /// <summary>
        /// The backend's assets with a lite config that names an event blocker (its call to action the rewards, shown
        /// once a day), a timed promotion and a bottom banner for promo SALE, and the art of the banner and the blocker
        /// in its content folder; and game card group B (its promo card at level 3 in slot 1) for a GameCardConfig promo.
        /// </summary>
        static string AssetsWithPromos()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dorvero-tests", Path.GetRandomFileName());
            foreach (string file in Directory.GetFiles(Program.AssetFolder, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(folder, Path.GetRelativePath(Program.AssetFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            var builder = new FlatBufferBuilder(256);
            var timedGroups = new[]
            {
                PromotionGroup.CreatePromotionGroup(builder, builder.CreateString("A"), builder.CreateString("store_a")),
                PromotionGroup.CreatePromotionGroup(builder, builder.CreateString("B"), builder.CreateString("store_sale")),
            };
            var timed = TimedPromotion.CreateTimedPromotion(builder, builder.CreateString("SALE"), TimedPromotion.CreateGroupsVector(builder, timedGroups));
            var bannerGroup = BottomBannerGroup.CreateBottomBannerGroup(builder, builder.CreateString("B"), builder.CreateString("banner_sale"), 0, builder.CreateString("banner_sale_asset"));
            var banner = BottomBanner.CreateBottomBanner(builder, builder.CreateString("SALE"), BottomBanner.CreateGroupsVector(builder, new[] { bannerGroup }));
            var eventGroup = EventGroup.CreateEventGroup(builder, builder.CreateString("B"), builder.CreateString("event_sale"), builder.CreateString("Big sale"),
                builder.CreateString("Today only"), builder.CreateString("See rewards"), CallToActionId.Rewards, default(StringOffset), 24, builder.CreateString("event_sale_art"));
            var blocker = EventBlocker.CreateEventBlocker(builder, builder.CreateString("SALE"), 1, EventBlocker.CreateGroupsVector(builder, new[] { eventGroup }));
            var cards = new[] { "ChinaMystery", "ChinaShores", "LionFestival", "AdornedPeacock" }
                .Select((id, i) => GameCardConfig.CreateGameCardConfig(builder, builder.CreateString(id), DisplayOrder: i, ReleaseDate: builder.CreateString(""))).ToArray();
            var segment = GameCardSegment.CreateGameCardSegment(builder, builder.CreateString("B"), GameCardSegment.CreateGameCardListVector(builder, cards), 3, 1, 1);
            VectorOffset segmentVector = GarvetraDataModel.CreateGameCardSegmentsVector(builder, new[] { segment });
            VectorOffset blockerVector = GarvetraDataModel.CreateEventBlockersVector(builder, new[] { blocker });
            VectorOffset timedVector = GarvetraDataModel.CreateTimedPromotionsVector(builder, new[] { timed });
            VectorOffset bannerVector = GarvetraDataModel.CreateBottomBannersVector(builder, new[] { banner });
            GarvetraDataModel.StartGarvetraDataModel(builder);
            GarvetraDataModel.AddVersion(builder, 1);
            GarvetraDataModel.AddEventBlockers(builder, blockerVector);
            GarvetraDataModel.AddTimedPromotions(builder, timedVector);
            GarvetraDataModel.AddBottomBanners(builder, bannerVector);
            GarvetraDataModel.AddGameCardSegments(builder, segmentVector);
            GarvetraDataModel.FinishGarvetraDataModelBuffer(builder, GarvetraDataModel.EndGarvetraDataModel(builder));
            string config = Directory.GetFiles(folder, "config.bin", SearchOption.AllDirectories).Single();
            File.WriteAllBytes(config, builder.SizedByteArray());
            // A blank 3x2 PNG as each promo's art.
            string content = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(config)), "content")).FullName;
            foreach (string art in new[] { "banner_sale_asset", "event_sale_art" })
                File.WriteAllBytes(Path.Combine(content, art), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAYAAACddGYaAAAAC0lEQVR4nGNgwAUAABoAAbw84EEAAAAASUVORK5CYII="));
            return folder;
        }

        /// <summary>The button takes a finger's press: shown, its own input on and the screen's input not held.</summary>
        static bool Pressable(Transform button)
        {
            return button.gameObject.activeInHierarchy && button.GetComponent<BaseButton>().IsAcceptingInput && GuiWidgetManager.GetInstance().IsInputEnabled();
        }

        [Fact]
        public void The_players_promo_group_shows_the_bottom_banner_with_its_art_the_event_blocker_whose_button_opens_the_rewards_and_the_sales_countdown_on_the_way_to_the_store()
        {
            Assert.Equal(ConfigManager.Config.GetBundleForStore("store_sale"), PromoManager.GetInstance().timedPromoController.GetBundle());

            // The Home view's bottom banner shows the served art in its store view; its store button asks for the store.
            game.ToHome();
            PromoBanner banner = null;
            Transform art = null;
            Assert.True(game.RunUntil(() => (banner = UnityEngine.Object.FindObjectOfType<PromoBanner>()) != null
                && (art = banner.transform.Find("StoreView/BannerPromoImage")) != null && art.gameObject.activeInHierarchy), "the banner shows no art");
            Assert.Equal(3, art.GetComponent<Renderer>().material.mainTexture.width);
            Transform store = banner.transform.Find("StoreView/StoreBtn");
            Assert.True(game.RunUntil(() => Pressable(store)), "the banner's store button takes no press");
            AnalyticsConfig.LastStoreViewSource = null;
            Home.Press(store.GetComponent<BaseButton>());
            Assert.Equal("Home_PromoBanner", AnalyticsConfig.LastStoreViewSource);

            // The next start's Home view (its Facebook blocker declined before) opens with the event blocker: the
            // group's texts and art; its button takes the player to the rewards.
            game.Player.Credits = 1;   // the player has lost his chips
            game.Restart();
            game.ToHome(declineBlockers: false);
            EventBlockerDialog blocker = null;
            Assert.True(game.RunUntil(() => (blocker = DialogManager.GetInstance().activeDialog as EventBlockerDialog) != null
                && Pressable(blocker.BodyObject.transform.Find("CallToActionButton"))), "no event blocker");
            Transform body = blocker.BodyObject.transform;
            Assert.Equal("BIG SALE", body.Find("DialogTitle").GetComponent<tk2dTextMesh>().text);
            Assert.Equal("TODAY ONLY", body.Find("DialogSubtitle").GetComponent<tk2dTextMesh>().text);
            Assert.Equal("See rewards", body.Find("CallToActionButton/Text").GetComponent<tk2dTextMesh>().text);
            Transform image = body.Find("InnerTextBackground/eventBlockerPromoImage");
            Assert.True(image.gameObject.activeInHierarchy);
            Assert.Equal(2, image.GetComponent<Renderer>().material.mainTexture.height);
            Home.Press(body.Find("CallToActionButton").GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => Home.Screen is SlotsRewardsView && !ViewManager.GetInstance().GetViewController().isTransitioning), "the blocker's button did not open the rewards");
            Assert.Null(DialogManager.GetInstance().activeDialog);

            // The timed sale, on the next start (the blocker not again within its day): a spin the balance can't pay
            // opens the insufficient funds dialog, whose store button shows the sale's time left (two hours from the
            // start) and closes it for the store.
            game.Restart();
            SlotGame slot = SlotGame.Open(game, "ChinaShores");
            slot.Spin();
            InsufficientFundsDialog funds = null;
            Assert.True(game.RunUntil(() => (funds = DialogManager.GetInstance().activeDialog as InsufficientFundsDialog) != null), "no funds dialog");
            Transform visitStore = funds.BodyObject.transform.Find("Base/NP-visitStoreButton");
            Transform countdown = visitStore.Find("TimerAlertBanner/AlertCountText");
            Assert.True(game.RunUntil(() => countdown.gameObject.activeInHierarchy && countdown.GetComponent<tk2dTextMesh>().text.StartsWith("01:5") && Pressable(visitStore)), "the sale's countdown is not shown");
            Home.Press(visitStore.GetComponent<BaseButton>());
            Assert.True(game.RunUntil(() => funds == null), "the store button did not close the dialog for the store");
            Assert.Equal(1, game.Player.Credits);
        }

        [Fact]
        public void A_game_card_promo_puts_the_groups_last_card_in_its_promo_slot_at_its_promo_level()
        {
            game.Server.State.Promos.Add(new { Id = "GameCardConfig", Group = "B" });
            game.Restart();
            Assert.Equal(new[] { "ChinaMystery", "AdornedPeacock", "ChinaShores", "LionFestival" }, GameManager.GetInstance().GameCardConfigs.Select(c => c.GameId));
            Assert.Equal(3, GameManager.GetInstance().GetGameCard("AdornedPeacock").UnlockLevel);
        }
    }
}
