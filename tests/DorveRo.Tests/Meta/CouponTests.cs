using System;
using System.Collections.Generic;
using System.IO;
using DorveRo.LiteConfig;
using FlatBuffers;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Meta
{
    /// <summary>Coupons: the client's code check and the lock after the configured number of failures.</summary>
    public class CouponTests : IDisposable
    {
        private readonly List<string> log = new List<string>();

        public CouponTests()
        {
            PlayerLoop.Reset();
            PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorvero-meta-coupon-" + Guid.NewGuid().ToString("N"));
            new GameObject("Managers").AddComponent<SlotsConfigManager>();   // as the scene holds it
            // The "main" bundle is read from the resources, as the host's manifest has it (no dialog prefabs here).
            PlayerLoop.AddResource("Bundles/AssetManifest-Android", new TextAsset("{\"meta\":{},\"bundles\":{\"main\":{\"type\":\"resource\"}},\"configs\":{}}"));
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            log.Add(condition);
        }

        /// <summary>The dialog the coupon button asks for (its prefab is missing here, so the request shows in the log).</summary>
        private string OpenedCouponDialog(CouponManager coupons)
        {
            log.Clear();
            coupons.OpenCouponDialog();
            PlayerLoop.RunFrames(3);
            return log.Exists(line => line.Contains("prefabs/Dialogs/GenericError]")) ? "GenericError"
                : log.Exists(line => line.Contains("prefabs/Dialogs/MobileCouponDialog]")) ? "MobileCouponDialog" : null;
        }

        private static GarvetraDataModel ConfigWithCouponErrorMax(short max)
        {
            var builder = new FlatBufferBuilder(64);
            builder.Finish(GarvetraDataModel.CreateGarvetraDataModel(builder, CouponErrorMax: max).Value);
            return GarvetraDataModel.GetRootAsGarvetraDataModel(builder.DataBuffer);
        }

        [Fact]
        public void Malformed_codes_fail_on_the_client_and_lock_the_dialog_at_the_configured_count()
        {
            CouponManager coupons = CouponManager.GetInstance();
            coupons.InitWithConfig(ConfigWithCouponErrorMax(3));
            PlayerLoop.RunFrame();
            Assert.Equal(0, coupons.CurrentCouponErrors);

            // No server is running: a code with other than letters and digits is refused at once, as a failure.
            coupons.RedeempCoupon("FREE-CHIPS");
            Assert.Equal(1, coupons.CurrentCouponErrors);
            coupons.RedeempCoupon("FREE CHIPS");
            Assert.False(coupons.TooMuchErrorTries);
            Assert.Equal("MobileCouponDialog", OpenedCouponDialog(coupons));

            coupons.RedeempCoupon("W3LC0ME!");
            Assert.Equal(3, coupons.CurrentCouponErrors);
            Assert.True(coupons.TooMuchErrorTries);
            Assert.Equal("GenericError", OpenedCouponDialog(coupons));

            coupons.ResetErrors();
            Assert.False(coupons.TooMuchErrorTries);
        }
    }
}
