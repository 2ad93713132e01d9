/*
 * Sends tracking events to up to four analytics backends (Kinesis, Kontagent, OtherLevels and
 * Adjust) and stores Adjust install attribution in PlayerPrefs. Init decides which backends are on
 * and must run first; until then the event logging methods drop events. Each event goes to every
 * backend that is switched on and whose use flag the event carries, with Kinesis following the
 * event's Kontagent flag. Values from SetCommonParam and Kontagent_SetParam are shared by all
 * later events and merged into each event's parameters on the way out. Adjust reports attribution
 * through a callback that saves each field and then raises InstallAttributionAvailable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DorveRo.Kinesis;
using com.adjust.sdk;

namespace DorveRo.Analytics
{
    public class UniversalAnalyticsManager : Singleton<UniversalAnalyticsManager>, IUniversalAnalyticsManager
    {
        private const string DEBUG_LOG_CLR = "lime";

        /// <summary>
        /// Parameter key read by LogEventWithParameters. Its value replaces the event name as the
        /// second value given to OtherLevels.
        /// </summary>
        public const string OTHER_LEVELS = "otherLevels";

        /// <summary>
        /// Separators for the string overload of LogEvent: ';' splits the text into pairs and ':'
        /// splits each pair into key and value.
        /// </summary>
        private static readonly char[] parametersSplitChars = new char[] { ';' };
        private static readonly char[] parameterSplitChars = new char[] { ':' };

        /// <summary>
        /// Set as the last step of Init. LogEvent(ITrackingEvent) and LogEventWithParameters ignore
        /// events while it is false.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Added to an event's own parameter dictionary by AppendDataParams, and sent as a separate
        /// set in Kinesis records from LogEvent.
        /// </summary>
        private IDictionary<string, string> commonParams = new Dictionary<string, string>();
        private IDictionary<string, string> debugParams = new Dictionary<string, string>();
        /// <summary>
        /// Shared JSON-side values, added after the event's jsonParameters into the dictionary that
        /// AppendDataParams serializes under "data".
        /// </summary>
        private IDictionary<string, string> commonKontagentParams = new Dictionary<string, string>();

        private string appVersion;
        private Func<object, string> jsonSerializer;

        private bool isKinesisEnabled;

        private bool isKontagentEnabled;
        private string kontagentApiKey;

        private bool isOtherLevelsEnabled;

        private bool isAdjustEnabled;
        private string adjustAppToken;
        /// <summary>
        /// Maps event ids to Adjust event tokens. An event whose id has no entry is not sent to
        /// Adjust.
        /// </summary>
        private IDictionary<TrackingCommon, string> adjustTokens;

        public delegate void InstallAttributionAvailableHandler();
        /// <summary>
        /// Starts with an empty handler, so invoking it with no subscribers does nothing instead of
        /// throwing.
        /// </summary>
        public static event InstallAttributionAvailableHandler InstallAttributionAvailable = () => { };

        // ENUMERATIONS
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_AVAILABLE = "PlayerPefs_AdjustAttributionAvailable";
        /// <summary>
        /// Each name is appended to "PlayerPrefs_AdjustAttribution" to build the storage key used
        /// by Adjust_SetAttributionValue and Adjust_GetAttributionValue.
        /// </summary>
        public enum AdjustAttributions
        {
            TrackerName, 
            TrackerToken, 
            Network, 
            Campaign, 
            AdGroup,
            Creative,
            ClickLabel
        }
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_TRACKERNAME = "PlayerPefs_AdjustAttributionTrackerName";
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_TRACKERTOKEN = "PlayerPefs_AdjustAttributionTrackerToken";
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_NETWORK = "PlayerPefs_AdjustAttributionNetwork";
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_CAMPAIGN = "PlayerPefs_AdjustAttributionCampaign";
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_ADGROUP = "PlayerPefs_AdjustAttributionAdGroup";
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_CREATIVE = "PlayerPefs_AdjustAttributionCreative";
        public const string PLAYER_PREFS_ADJUST_ATTRIBUTION_CLICKLABEL = "PlayerPefs_AdjustAttributionClickLabel";

        public void Init(string appVersion, bool isKinesisEnabled, bool isOtherLevelsEnabled, string kontagentApiKey
            , string adjustAppToken, IDictionary<TrackingCommon, string> adjustTokens, Func<object, string> jsonSerializer)
        {
            this.appVersion = appVersion;
            this.jsonSerializer = jsonSerializer;

            this.isKinesisEnabled = isKinesisEnabled;
            this.isOtherLevelsEnabled = isOtherLevelsEnabled;

            // A backend is on only with a non-empty key or token. For example, kontagentApiKey ""
            // and adjustAppToken "abc" turn Kontagent off and leave its key unstored, while the
            // token and adjustTokens are stored before Adjust_Init runs.
            this.isKontagentEnabled = !string.IsNullOrEmpty(kontagentApiKey);
            this.isAdjustEnabled = !string.IsNullOrEmpty(adjustAppToken);

            if (this.isKontagentEnabled)
            {
                this.kontagentApiKey = kontagentApiKey;
                Kontagent_SetSessionStatus(true);
            }
            if (this.isAdjustEnabled)
            {
                this.adjustAppToken = adjustAppToken;
                // Must not be null while Adjust is on, because Adjust_Init and Adjust_SendEvent
                // look events up in it.
                this.adjustTokens = adjustTokens;
                Adjust_Init();
            }

            this.initialized = true;
        }

        protected void OnApplicationQuit()
        {
            // Runs the session hook only when Init turned Kontagent on.
            if (this.isKontagentEnabled)
            {
                Kontagent_SetSessionStatus(false);
            }
        }

        /// <summary>
        /// Inserts or replaces, so repeated calls with one key keep the last value for all later
        /// events.
        /// </summary>
        public void SetCommonParam(string key, string value)
        {
            if (this.commonParams.ContainsKey(key))
            {
                this.commonParams[key] = value;
            }
            else
            {
                this.commonParams.Add(key, value);
            }
        }

        public void SetDebugParam(string key, string value)
        {
            if (this.debugParams.ContainsKey(key))
            {
                this.debugParams[key] = value;
            }
            else
            {
                this.debugParams.Add(key, value);
            }
        }
        
        /// <summary>
        /// Adds commonParams into dataParams itself, changing the caller's dictionary, and returns
        /// that same object. The event's JSON values and then commonKontagentParams go into a new
        /// dictionary that is serialized under "data". For example, jsonParameters {a:1} and common
        /// {b:2} give data = serializer({a:1, b:2}). Dictionary.Add throws ArgumentException when a
        /// key is in both sources.
        /// </summary>
        private Dictionary<string, string> AppendDataParams(Dictionary<string, string> dataParams, Dictionary<string, string> kontagentParams)
        {
            foreach (KeyValuePair<string, string> param in this.commonParams)
            {
                dataParams.Add(param.Key, param.Value);
            }

            Dictionary<string, object> concatKontagentParams = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> param in kontagentParams)
            {
                concatKontagentParams.Add(param.Key, param.Value);
            }
            foreach (KeyValuePair<string, string> param in commonKontagentParams)
            {
                concatKontagentParams.Add(param.Key, param.Value);
            }

            // The indexer replaces any "data" value already present instead of throwing.
            dataParams["data"] = jsonSerializer(concatKontagentParams);
            return dataParams;
        }
        
        /// <summary>
        /// Each backend is checked separately, so one event may reach several. This overload gives
        /// Adjust no parameters, so no revenue is attached.
        /// </summary>
        public void LogEvent(ITrackingEvent tEvent)
        {
            if (this.initialized)
            {
                if (this.isKinesisEnabled && tEvent.useKontagent)
                {
                    // Runs before AppendDataParams changes tEvent.parameters, so the common sets
                    // reach the record as separate dictionaries instead.
                    Kinesis_SendRecord(tEvent, tEvent.parameters, tEvent.jsonParameters, commonParams, commonKontagentParams);
                }
                if (this.isKontagentEnabled && tEvent.useKontagent)
                {
                    Dictionary<string, string> paramDict = AppendDataParams(tEvent.parameters, tEvent.jsonParameters);
                    KontagentBinding.customEvent(tEvent.eventName, paramDict);

                    Kontagent_DebugEvent(tEvent, paramDict);
                }
                if (this.isOtherLevelsEnabled && tEvent.useOtherLevels)
                {
                    // Uses the event name for both arguments; only LogEventWithParameters can
                    // supply a different second value.
                    OtherLevelsSDK.RegisterEvent(tEvent.eventName, tEvent.eventName);
                }
                if (this.isAdjustEnabled && tEvent.useAdjust)
                {
                    Adjust_SendEvent(tEvent);
                }
            }
        }

        /// <summary>
        /// Copies the caller's values into the event's own dictionaries, overwriting same-named
        /// keys and turning null values into empty strings, then sends the event to each enabled
        /// backend. parameters must not be null, since it is iterated before any check. Kinesis
        /// here receives only the event's two dictionaries, not the common sets.
        /// </summary>
        public void LogEventWithParameters(ITrackingEvent tEvent, Dictionary<string, string> parameters, Dictionary<string, string> jsonParameters = null)
        {
            if (this.initialized)
            {
                // Copy over parameters
                foreach (KeyValuePair<string, string> pair in parameters)
                {
                    if (tEvent.parameters.ContainsKey(pair.Key))
                    {
                        tEvent.parameters[pair.Key] = pair.Value != null ? pair.Value : string.Empty;
                    }
                    else
                    {
                        tEvent.parameters.Add(pair.Key, pair.Value != null ? pair.Value : string.Empty);
                    }
                }
                // Copy over json parameters
                if (jsonParameters != null)
                {
                    foreach (KeyValuePair<string, string> pair in jsonParameters)
                    {
                        if (tEvent.jsonParameters.ContainsKey(pair.Key))
                        {
                            tEvent.jsonParameters[pair.Key] = pair.Value != null ? pair.Value : string.Empty;
                        }
                        else
                        {
                            tEvent.jsonParameters.Add(pair.Key, pair.Value != null ? pair.Value : string.Empty);
                        }
                    }
                }


                if (this.isKinesisEnabled && tEvent.useKontagent)
                {
                    Kinesis_SendRecord(tEvent, tEvent.parameters, tEvent.jsonParameters);
                }

                string otherLevelsName = tEvent.eventName;
                // The OTHER_LEVELS value was already copied into tEvent.parameters above; removing
                // it here changes only the caller's dictionary.
                if (parameters != null && parameters.ContainsKey(OTHER_LEVELS))
                {
                    otherLevelsName = parameters[OTHER_LEVELS];
                    parameters.Remove(OTHER_LEVELS);
                }
                
                // Built even when Kontagent is off, because Adjust_SendEvent reads "saleAmount"
                // from this same dictionary.
                Dictionary<string, string> paramDict = AppendDataParams(tEvent.parameters, tEvent.jsonParameters);
                if (this.isKontagentEnabled && tEvent.useKontagent)
                {
                    KontagentBinding.customEvent(tEvent.eventName, paramDict);

                    Kontagent_DebugEvent(tEvent, paramDict);
                }
                if (this.isAdjustEnabled && tEvent.useAdjust)
                {
                    Adjust_SendEvent(tEvent, paramDict);
                }
                if (this.isOtherLevelsEnabled && tEvent.useOtherLevels)
                {
                    OtherLevelsSDK.RegisterEvent(tEvent.eventName, otherLevelsName);
                    Trace.TraceInformation("OtherLevels Log Event: {0}", tEvent.eventName);
                }
            }
        }

        /// <summary>
        /// Parses text of the form "key:value;key:value" and forwards the pairs to
        /// LogEventWithParameters; null or empty text logs the event unchanged. For
        /// "level:5;;coins:10:x;y", empty pieces are dropped and "level:5" gives a pair.
        /// "coins:10:x" has three parts and "y" has one, so both are skipped. A repeated key makes
        /// Dictionary.Add throw.
        /// </summary>
        public void LogEvent(ITrackingEvent trackingEvent, string parameters)
        {
            if (string.IsNullOrEmpty(parameters))
            {
                // No params just track original event
                LogEvent(trackingEvent);
                return;
            }

            // Parse parameters
            Dictionary<string, string> trackParams = new Dictionary<string, string>();

            // Split parameters on semi-colon
            string[] definitions = parameters.Split(parametersSplitChars, StringSplitOptions.RemoveEmptyEntries);
            foreach (string definition in definitions)
            {
                // Split parameters on colon
                string[] values = definition.Split(parameterSplitChars, StringSplitOptions.RemoveEmptyEntries);
                // Exactly two parts are required. Because empty entries are removed, "a:" yields
                // one part and is skipped.
                if (values.Length == 2)
                {
                    trackParams.Add(values[0], values[1]);
                }
            }

            // Track all parameters together
            LogEventWithParameters(trackingEvent, trackParams);
        }

        /// <summary>
        /// Adds name and type first, then every entry of each non-null dictionary in argument
        /// order. It leaves out "data", which holds the serialized JSON that AppendDataParams may
        /// already have put in an event's parameters.
        /// </summary>
        private void Kinesis_SendRecord(ITrackingEvent e, params IDictionary<string, string>[] parameters)
        {
            if (isKinesisEnabled)
            {
                IKinesisRecord record = KinesisManager.Instance.BuildRecord();
                record.Add("name", e.eventName);
                record.Add("type", e.eventType.ToString());

                foreach (IDictionary<string, string> dict in parameters)
                {
                    if (dict != null)
                    {
                        foreach (KeyValuePair<string, string> item in dict)
                        {
                            if (item.Key != "data")
                            {
                                record.Add(item.Key, item.Value);
                            }
                        }
                    }
                }
                
                record.Send();
            }
        }

        private void Kontagent_SetSessionStatus(bool startSession)
        {
            if (this.isKontagentEnabled)
            {
                if (startSession)
                {
                    PlayerPrefs.SetString("AdTruthID", "ADTRUTH_ID_PLACEHOLDER");
                    KontagentBinding.startSession(this.kontagentApiKey, false);
                    // Sends the app version as device information right after the session starts.
                    KontagentBinding.sendDeviceInformation(new Dictionary<string, string>() { { "v_maj", this.appVersion } });
                }
            }
        }

        private void Kontagent_DebugEvent(ITrackingEvent tEvent, Dictionary<string, string> dict = null)
        {
            // Only the event id and flags are logged, not parameter values.
            string msg = String.Format("Analytics Event: id[{0}] flags[{1}]", tEvent.eventIdStr, tEvent.thirdPartyFlags);
            Trace.TraceInformation(msg);
        }

        public string Kontagent_SenderId
        {
            // Uses the key stored by Init, which is set only when Kontagent is on.
            get { return KontagentBinding.getSenderID(this.kontagentApiKey); }
        }

        /// <summary>
        /// Inserts or replaces in commonKontagentParams, which goes into the "data" JSON of every
        /// later Kontagent event.
        /// </summary>
        public void Kontagent_SetParam(string key, string value)
        {
            if (this.commonKontagentParams.ContainsKey(key))
            {
                this.commonKontagentParams[key] = value;
            }
            else
            {
                this.commonKontagentParams.Add(key, value);
            }
        }

        public static void OnInstallAttributionAvailable()
        {
            // Raises the static event, so subscribers need no reference to the instance.
            InstallAttributionAvailable();
        }

        // Adjust
        private void Adjust_Init()
        {
            // Starts the Adjust SDK in the production environment with attribution changes routed
            // to Adjust_AttributionChangedCallback. It then tracks the startup event when
            // adjustTokens has a token for it, on every Init call that has Adjust on.
            if (this.isAdjustEnabled)
            {
                if (this.adjustAppToken != null)
                {
                    var adjustconfig = new AdjustConfig(this.adjustAppToken, AdjustEnvironment.Production);

                    adjustconfig.setLogLevel(AdjustLogLevel.Info); // AdjustLogLevel.Suppress to disable
                    adjustconfig.setAttributionChangedDelegate(Adjust_AttributionChangedCallback, "Adjust");

                    Adjust.start(adjustconfig);
                }

                // Send install event
                if (this.adjustTokens.ContainsKey(TrackingCommon.Adjust_Startup))
                {
                    Adjust.trackEvent(new AdjustEvent(this.adjustTokens[TrackingCommon.Adjust_Startup]));
                    Trace.TraceInformation("[ADJUST/Event]->({0}:{1})", TrackingCommon.Adjust_Startup.ToString(), this.adjustTokens[TrackingCommon.Adjust_Startup]);
                }
            }
        }

        /// <summary>
        /// Sets the availability flag before writing the fields, then saves PlayerPrefs to disk. It
        /// raises InstallAttributionAvailable only after that, so listeners read complete data. A
        /// null or empty field deletes its stored key.
        /// </summary>
        public void Adjust_AttributionChangedCallback(AdjustAttribution attributionData)
        {
            Trace.TraceInformation("Adjust Attribution Changed!");

            // Set attribution data availability flag
            PlayerPrefs.SetInt(PLAYER_PREFS_ADJUST_ATTRIBUTION_AVAILABLE, 1);

            // Set the attribution data
            Adjust_SetAttributionValue(AdjustAttributions.TrackerName, attributionData.trackerName);
            Adjust_SetAttributionValue(AdjustAttributions.TrackerToken, attributionData.trackerToken);
            Adjust_SetAttributionValue(AdjustAttributions.Network, attributionData.network);
            Adjust_SetAttributionValue(AdjustAttributions.Campaign, attributionData.campaign);
            Adjust_SetAttributionValue(AdjustAttributions.AdGroup, attributionData.adgroup);
            Adjust_SetAttributionValue(AdjustAttributions.Creative, attributionData.creative);
            Adjust_SetAttributionValue(AdjustAttributions.ClickLabel, attributionData.clickLabel);

            // Save it immediately
            PlayerPrefs.Save();

            OnInstallAttributionAvailable();
        }
        public bool Adjust_HasAttribution()
        {
            // Depends only on the availability flag, which nothing here clears, so it stays true
            // once any attribution has arrived.
            return PlayerPrefs.HasKey(PLAYER_PREFS_ADJUST_ATTRIBUTION_AVAILABLE);
        }
        public void Adjust_SetAttributionValue(AdjustAttributions attribution, string value)
        {
            // For example, AdjustAttributions.Network gives the key
            // "PlayerPrefs_AdjustAttributionNetwork".
            string key = "PlayerPrefs_AdjustAttribution" + attribution.ToString();
            if (string.IsNullOrEmpty(value))
            {
                // Attempt to remove the key
                Trace.TraceInformation("Deleting Adjust attribution[" + attribution.ToString() + "] with null/empty value");
                PlayerPrefs.DeleteKey(key);
            }
            else
            {

                Trace.TraceInformation("Setting Adjust attribution[" + attribution.ToString() + "] value[" + value + "]");
                PlayerPrefs.SetString(key, value);
            }
        }
        /// <summary>
        /// Returns null with a warning both before any attribution arrives and when this field was
        /// never set or was deleted for being empty.
        /// </summary>
        public string Adjust_GetAttributionValue(AdjustAttributions attribution)
        {
            if (Adjust_HasAttribution())
            {
                string key = "PlayerPrefs_AdjustAttribution" + attribution.ToString();
                if (PlayerPrefs.HasKey(key))
                {
                    Trace.TraceInformation("Fetching Adjust attribution[" + attribution.ToString() + "] value[" + PlayerPrefs.GetString(key) + "]");
                    return PlayerPrefs.GetString(key);
                }
                else
                {
                    Trace.TraceWarning("Attempt to retrieve Adjust attribution[" + attribution.ToString() + "] value that has not been set");
                    return null;
                }
            }
            else
            {
                Trace.TraceWarning("Attempt to retrieve Adjust attribution[" + attribution.ToString() + "] prior to attribution being set");
                return null;
            }
        }

        void Adjust_SendEvent(ITrackingEvent tEvent, Dictionary<string, string> paramDict = null)
        {
            // Exact type comparison: only CommonTrackingEvent itself is sent, not subclasses or
            // other ITrackingEvent types, since its eventId is needed for the token lookup.
            if (tEvent.GetType() == typeof(CommonTrackingEvent))
            {
                CommonTrackingEvent commonTrackingEvent = (CommonTrackingEvent)tEvent;
                TrackingCommon c = commonTrackingEvent.eventId;
                if (this.adjustTokens.ContainsKey(c))
                {
                    try
                    {
                        AdjustEvent adjustEvent = new AdjustEvent(this.adjustTokens[c]);
                        if (paramDict != null && paramDict.ContainsKey("saleAmount"))
                        {
                            // saleAmount is read in hundredths and parsed with the current
                            // culture, so "499" becomes 4.99 USD. A parse failure is caught below,
                            // and the event is then not tracked at all.
                            double revenue = double.Parse(paramDict["saleAmount"]);
                            revenue = revenue / 100.0;
                            adjustEvent.setRevenue(revenue, "USD");
                        }

                        Adjust.trackEvent(adjustEvent);
                    }
                    catch(Exception ex)
                    {
                        Trace.TraceError(ex.ToString());
                    }
                }
            }
        }
    }
}
