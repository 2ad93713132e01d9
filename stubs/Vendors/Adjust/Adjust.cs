// Stand-in for the Adjust SDK (com.adjust.sdk): events are logged as records (VendorStandIns.VendorLog, "Adjust").
// start() reports an organic install to the attribution delegate on the next frame. The enums
// AdjustEnvironment and AdjustLogLevel are the game's own files (src/com/adjust/sdk), so this
// assembly, which the game references, takes them as System.Enum.
using System;
using System.Globalization;
using VendorStandIns;

namespace com.adjust.sdk
{
    public class Adjust
    {
        public static void start(AdjustConfig adjustConfig)
        {
            // A null config throws ArgumentNullException in this stub, unlike the Adjust Unity
            // SDK, which logs that the config is missing and returns.
            if (adjustConfig == null)
                throw new ArgumentNullException("adjustConfig");
            VendorLog.Record("Adjust", "start app=" + adjustConfig.AppToken + " environment=" + adjustConfig.Environment);
            Action<AdjustAttribution> callback = adjustConfig.AttributionChangedDelegate;
            if (callback != null)
            {
                VendorDispatcher.Post(() => callback(new AdjustAttribution
                {
                    trackerName = "Organic",
                    network = "Organic",
                }));
            }
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null)
                return;
            VendorLog.Record("Adjust", "event " + adjustEvent.EventToken
                + (adjustEvent.Revenue.HasValue ? " revenue=" + adjustEvent.Revenue.Value.ToString(CultureInfo.InvariantCulture) + " " + adjustEvent.Currency : ""));
        }
    }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, Enum environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; private set; }
        public Enum Environment { get; private set; }
        public Enum LogLevel { get; private set; }
        internal Action<AdjustAttribution> AttributionChangedDelegate { get; private set; }

        public void setLogLevel(Enum logLevel)
        {
            LogLevel = logLevel;
        }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            // The sceneName argument is ignored here, while the Adjust SDK uses it to name the
            // GameObject that receives the native attribution callback.
            AttributionChangedDelegate = attributionChangedDelegate;
        }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        public string EventToken { get; private set; }
        public double? Revenue { get; private set; }
        public string Currency { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            Revenue = amount;
            Currency = currency;
        }
    }

    public class AdjustAttribution
    {
        public string trackerToken { get; set; }
        public string trackerName { get; set; }
        public string network { get; set; }
        public string campaign { get; set; }
        public string adgroup { get; set; }
        public string creative { get; set; }
        public string clickLabel { get; set; }
    }
}
