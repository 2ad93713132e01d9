using System;
using System.IO;
using System.Linq;
using DorveRo.Host;
using DorveRo.LiteConfig;
using FlatBuffers;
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

        /// <summary>The backend's assets with a lite config that names an event blocker, a timed promotion and a bottom banner for promo SALE.</summary>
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
            var eventGroup = EventGroup.CreateEventGroup(builder, builder.CreateString("B"), builder.CreateString("event_sale"));
            var blocker = EventBlocker.CreateEventBlocker(builder, builder.CreateString("SALE"), 1, EventBlocker.CreateGroupsVector(builder, new[] { eventGroup }));
            VectorOffset blockerVector = GarvetraDataModel.CreateEventBlockersVector(builder, new[] { blocker });
            VectorOffset timedVector = GarvetraDataModel.CreateTimedPromotionsVector(builder, new[] { timed });
            VectorOffset bannerVector = GarvetraDataModel.CreateBottomBannersVector(builder, new[] { banner });
            GarvetraDataModel.StartGarvetraDataModel(builder);
            GarvetraDataModel.AddVersion(builder, 1);
            GarvetraDataModel.AddEventBlockers(builder, blockerVector);
            GarvetraDataModel.AddTimedPromotions(builder, timedVector);
            GarvetraDataModel.AddBottomBanners(builder, bannerVector);
            GarvetraDataModel.FinishGarvetraDataModelBuffer(builder, GarvetraDataModel.EndGarvetraDataModel(builder));
            string config = Directory.GetFiles(folder, "config.bin", SearchOption.AllDirectories).Single();
            File.WriteAllBytes(config, builder.SizedByteArray());
            return folder;
        }

        [Fact]
        public void The_downloaded_config_and_the_players_promo_group_start_the_event_and_timed_promos_and_the_bottom_banner()
        {
            PromoManager promos = PromoManager.GetInstance();
            PromotionGroup group = promos.timedPromoController.GetActiveTimedPromoGroup();
            Assert.Equal("store_sale", group.BundleId);
            Assert.InRange(promos.timedPromoController.GetTimeRemainingInPromotion().TotalMinutes, 115, 120);
            Assert.Equal(ConfigManager.Config.GetBundleForStore("store_sale"), promos.timedPromoController.GetBundle());
            Assert.Equal("banner_sale_asset", promos.bottomBannerController.CurrentPromoBanner);
            Assert.Equal("B", Assert.Single(promos.eventPromoController.GetActiveEventPromotion()).Group.GroupId);
            Assert.Equal(ConfigManager.Config.GetBundleForPromoBlocker("event_sale"), promos.eventPromoController.GetBundle());
        }
    }
}
