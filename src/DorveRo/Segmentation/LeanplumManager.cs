/*
 * Connects the game to the Leanplum SDK and relays its messages to the game. Init picks the SDK
 * backend, defines remote variables, hooks the start and variable events and starts a session.
 * Once the SDK reports a successful start, Adjust install attribution is sent as traffic source
 * info, and the Track methods stop dropping events. The On...Ready and On...Dialog methods take
 * JSON strings, deserialize them with JsonUtility and store or pass on the result. Most pass it
 * through a coroutine that waits, one frame at a time, until a listener has assigned the matching
 * public callback.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;
using LeanplumSDK;
using System.Linq;
using DorveRo.NativeBridge;
using System.Collections;
using DorveRo.Analytics;

namespace DorveRo.Segmentation {

    /// <summary>
    /// Plain data for a single-offer dialog; JsonUtility fills these public fields from JSON keys
    /// with the same names.
    /// </summary>
    [System.Serializable]
	public class LeanplumSingleOfferData
	{
		public string title;
		public string description;
		public string banner;
		public string button;
		public string packageId;
		public string backgroundImage;
		public string foregroundLeftImage;
		public string foregroundRightImage;
	}


    /// <summary>
    /// Holds the latest promo data received and the callbacks consumers assign to receive it;
    /// StartCoroutine is called on this instance.
    /// </summary>
    public class LeanplumManager : Singleton<LeanplumManager> {

        private const string LOG_CLR = "fuchsia";

        /// <summary>
        /// Set at the end of the first Init; later Init calls only change the user ID.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Mirrors the flag from the SDK's Started event; Track, TrackRevenue and RemoveEvents
        /// check it.
        /// </summary>
        private bool hasLeanplumStarted;

        /// <summary>
        /// Remote string variable; its value is only logged when variables change.
        /// </summary>
        private LeanplumSDK.Var<string> testMessage;

        public LeanplumPromoBannerData leanplumBanner;
        public LeanplumPromoStoreData leanplumStore;

        /// <summary>
        /// Remote dictionary of feature switches; the defaults given in Init apply until the server
        /// sends values.
        /// </summary>
        public Var<Dictionary<string,object>> ActivationFlags;


        public LeanplumLowFundsData leanplumLowFundsData;


        /// <summary>
        /// Holds the last string passed to OnGameCardOrderChanged; nothing here parses it.
        /// </summary>
        public string GameCardOrder;


        /// <summary>
        /// Keyed by blockerId, so a blocker arriving with an existing id replaces the stored one
        /// instead of adding a second entry.
        /// </summary>
        public Dictionary<string, LeanplumPromoBlockerData> leanplumBlockerQueue = new Dictionary<string, LeanplumPromoBlockerData>();
        /// <summary>
        /// The callbacks below stay null until a listener assigns them; the matching coroutines
        /// wait for that before invoking them.
        /// </summary>
        public System.Action<List<LeanplumPromoBlockerData>, LeanplumPromoBannerData, LeanplumPromoStoreData> SetupCallback;
        public System.Action<List<LeanplumPromoBlockerData>> LPBlockerCallback;
        public System.Action<LeanplumPromoBannerData> LPBannerCallback;
        public System.Action<LeanplumPromoStoreData> LPStoreCallback;
        public System.Action<LeanplumCouponData> LPCouponCallback;
        public System.Action<LeanplumIMData> LPInstantMessageCallback;
        public System.Action<LeanplumAskForPushData> LPAskForPushCallback;

        public System.Action<LeanplumTriggerDialogData> LPTriggerDialogCallback;
        public System.Action<LeanplumLowFundsData> LPTriggerLowFundsCallback;
		public System.Action<LeanplumSingleOfferData> LPSingleOfferCallback;
        public System.Action<LeanplumSPPData> LPTriggerSPPCallback;
        public System.Action<LeanplumSilentActionData> LPTriggerSilentActionCallback;


        public enum UserAttribute {
            FacebookConnected,
            InitialChips,
            InitialLP,
            InitialTokens,
            Level
        }


        public LeanplumManager() { }

        /// <summary>
        /// When initialized is already true, this only calls SetUserId and returns, so the other
        /// arguments are ignored. The SDK is not started again.
        /// </summary>
        public void Init(bool useProd, string appId, string accessKey, string gcmSenderId, string userId, Dictionary<UserAttribute, object> userAttributes) {

            if (initialized) {
                Leanplum.SetUserId(userId);
                return;
            }

            TraceInfo("Initializing", LOG_CLR);

            // The editor uses the native C# backend; any other platform gets the Android backend.
            if (Application.isEditor) {
                LeanplumFactory.SDK = new LeanplumNative();
            }
            else {

                LeanplumFactory.SDK = new LeanplumAndroid();
            }

            // Set the utils for Leanplum.
            SocketUtilsFactory.Utils = new SocketUtils();

            // useProd chooses the production or development app registration for the same appId
            // and accessKey.
            if (useProd) {
                Leanplum.SetAppIdForProductionMode(appId, accessKey);
            }
            else {
                Leanplum.SetAppIdForDevelopmentMode(appId, accessKey);
            }

            // Define Variables to be used by Leanplum.

            TraceInfo("Configuring Variables", LOG_CLR);
            // Variables are defined before Start so the server values can be applied to them; the
            // second argument is the default used until then.
            testMessage = Var.Define("TestMessage", "Welcome DorveRo!");
            ActivationFlags = Var.Define("ActivationFlags", new Dictionary<string,object>() 
            { 
                { "GambleTest", true },
                { "ShareFreeSpin", true },
                { "ShareBonusGame", true }
            });

            // Handlers are attached before Start, so the Started event raised by Start reaches
            // OnLeanplumStarted.
            AddEvents();
            
            TraceInfo("Configuring Push Notifications for Android", LOG_CLR);
            Leanplum.SetGcmSenderId(gcmSenderId); 

            TraceInfo(string.Format("Starting Leanplum SDK: userId[{0}] appVersion[{1}] buildNumber[{2}]", userId, NativeBridgeManager.AppVersion(), NativeBridgeManager.AppBuildNumber()), LOG_CLR);
            // With no attributes the session starts with only the user ID.
            if (userAttributes == null) {
                Leanplum.Start(userId);
            }
            else {

                // Start Leanplum with user userId and user attributes assigned.
                var userAttrs = new Dictionary<string, object>();
                // Enum keys become their names, e.g. UserAttribute.InitialChips becomes the key
                // "InitialChips".
                foreach (KeyValuePair<UserAttribute, object> pair in userAttributes) {
                    userAttrs.Add(pair.Key.ToString(), pair.Value);
                }
                Leanplum.Start(userId, userAttrs);
            }


            // Set only after Start has been called, so an Init that throws partway can run again.
            initialized = true;

        }
       
        /// <summary>
        /// Unity calls this when the object is destroyed.
        /// </summary>
        void OnDestroy () {
            RemoveEvents();
        }

        /// <summary>
        /// Called on Init. Adds event listeners.
        /// </summary>
        void AddEvents () {
            Leanplum.Started += new Leanplum.StartHandler(OnLeanplumStarted);
            Leanplum.VariablesChanged += new Leanplum.VariableChangedHandler(OnLeanplumOnVariablesChanged);
        }
        
        /// <summary>
        /// Called on OnDestroy. Removes event listeners.
        /// </summary>
        void RemoveEvents () {
            // Handlers are removed only when the SDK reported a successful start; otherwise they
            // stay attached.
            if (hasLeanplumStarted) {
                Leanplum.Started -= new Leanplum.StartHandler(OnLeanplumStarted);
                Leanplum.VariablesChanged -= new Leanplum.VariableChangedHandler(OnLeanplumOnVariablesChanged);

                // Removes the attribution handler that OnLeanplumStarted may have added. Removing
                // a handler that was never added does nothing.
                UniversalAnalyticsManager.InstallAttributionAvailable -= OnInstallAttributionAvailable;
            }
        }
        
        /// <summary>
        /// Called when Leanplum.Start is complete, but may not be called after the methods are defined.
        /// </summary>
        void OnLeanplumStarted (bool started) {
            // A false value keeps tracking disabled; OnLeanplumStarted still goes on to the
            // attribution step either way.
            hasLeanplumStarted = started;
            TraceInfo(string.Format("Leanplum SDK has {0}started", started ? string.Empty: "NOT "), LOG_CLR);

            // Now that Leanplum has started and attribution information is available, upload it.
            if (DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.Adjust_HasAttribution()) {
                // Attribution already known: upload it at once. Otherwise it is sent when
                // UniversalAnalyticsManager raises InstallAttributionAvailable.
                OnInstallAttributionAvailable();
            }
            else {
                // Wait for the Adjust attribution callback.
                UniversalAnalyticsManager.InstallAttributionAvailable += new UniversalAnalyticsManager.InstallAttributionAvailableHandler(OnInstallAttributionAvailable);
            }

        }

        /// <summary>
        /// Called after Install attribution is available.
        /// </summary>
        void OnInstallAttributionAvailable () {

            // Checked again because the method may be reached from the event as well as from
            // OnLeanplumStarted.
            if (DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.Adjust_HasAttribution()) {

                // Build a dictionary of the traffic source information, from the Adjust attributes.
                string value_str;
                // Adjust's Network, Campaign, AdGroup and Creative values map to Leanplum's
                // publisherName, publisherSubCampaign, publisherSubAdGroup and publisherSubAd
                // keys. A null value leaves its key out.
                Dictionary<string, string> tsInfo = new Dictionary<string, string>();
 
                // Network
                value_str = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.Adjust_GetAttributionValue(UniversalAnalyticsManager.AdjustAttributions.Network);
                if (value_str != null)
                    tsInfo.Add("publisherName", value_str);
 
                // Campaign
                value_str = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.Adjust_GetAttributionValue(UniversalAnalyticsManager.AdjustAttributions.Campaign);
                if (value_str != null)
                    tsInfo.Add("publisherSubCampaign", value_str);
 
                // AdGroup
                value_str = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.Adjust_GetAttributionValue(UniversalAnalyticsManager.AdjustAttributions.AdGroup);
                if (value_str != null)
                    tsInfo.Add("publisherSubAdGroup", value_str);
 
                // Creative
                value_str = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.Adjust_GetAttributionValue(UniversalAnalyticsManager.AdjustAttributions.Creative);
                if (value_str != null)
                    tsInfo.Add("publisherSubAd", value_str);
                
                // Nothing is sent when every attribution value was null.
                if (tsInfo != null && tsInfo.Count > 0)
                    Leanplum.SetTrafficSourceInfo(tsInfo);

            }
            else {
                TraceInfo("OnInstallAttributionAvailable called prior to attribution information being available!", "red");
            }

        }

        /// <summary>
        /// Called after OnLeanplumStarted, this is when Variables are available.
        /// </summary>
        void OnLeanplumOnVariablesChanged () {
            // Raised when the SDK applies variable values, so testMessage.Value here reflects the
            // server value or the default.
            TraceInfo(string.Format("TestMessage Variable: {0}", testMessage.Value), LOG_CLR);
        }

        /// <summary>
        /// Adds a "[Leanplum] " prefix and a trailing newline and writes through
        /// System.Diagnostics.Trace.
        /// </summary>
        static void TraceInfo (string msg, string logColor=LOG_CLR) {
            msg = "[Leanplum] " + msg;
            msg += "\n";
            Trace.TraceInformation(msg);
        }

        /// <summary>
        /// Waits one frame per yield until SetupCallback is assigned. Then it passes a snapshot
        /// list of queued blockers, the current banner and the current store.
        /// </summary>
        private IEnumerator StartCallbackWhenReady() {

            while(SetupCallback == null) {
                
                yield return null;
            }

            SetupCallback (leanplumBlockerQueue.Values.ToList(), leanplumBanner, leanplumStore);
        }

        /// <summary>
        /// Sends every queued blocker, not only the newest, as a new list copied from the queue.
        /// </summary>
        private IEnumerator coUpdateBlocker() {

            while(LPBlockerCallback == null) yield return null;

            LPBlockerCallback (leanplumBlockerQueue.Values.ToList());
        }

        /// <summary>
        /// The banner is read from the field when the callback runs, so a newer banner stored while
        /// waiting is the one delivered.
        /// </summary>
        private IEnumerator coUpdateBanner() {

            while(LPBannerCallback == null) yield return null;

            LPBannerCallback (leanplumBanner);
        }
        /// <summary>
        /// Like coUpdateBanner, the store is read from the field when the callback runs, not when
        /// the coroutine started.
        /// </summary>
        private IEnumerator coUpdateStore() {

            while(LPStoreCallback == null) yield return null;

            LPStoreCallback (leanplumStore);
        }
        /// <summary>
        /// Unlike banner and store, the coupon is captured as an argument, so each call delivers
        /// its own data.
        /// </summary>
        private IEnumerator coRedeemCoupon(LeanplumCouponData data) {

            while(LPCouponCallback == null) yield return null;

            LPCouponCallback (data);
        }
        private IEnumerator coTriggerAskForPush(LeanplumAskForPushData data) {

            while(LPAskForPushCallback == null) yield return null;

            LPAskForPushCallback (data);
        }

        /// <summary>
        /// Each instant message starts its own coroutine; once the callback is set, every waiting
        /// one fires in turn.
        /// </summary>
        private IEnumerator coBubbleInstantMessage(LeanplumIMData data) {

            while(LPInstantMessageCallback == null) yield return null;

            LPInstantMessageCallback (data);
        }

        private IEnumerator coTriggerDialog(LeanplumTriggerDialogData data)
        {

            while (LPTriggerDialogCallback == null) yield return null;

            LPTriggerDialogCallback(data);
        }

        private IEnumerator coTriggerLowFunds(LeanplumLowFundsData data)
        {
            while (LPTriggerLowFundsCallback == null) yield return null;

            LPTriggerLowFundsCallback(data);
        }

		private IEnumerator coTriggerSingleOffer (LeanplumSingleOfferData data)
		{

			while (LPSingleOfferCallback == null) yield return null;

			LPSingleOfferCallback(data);
		}

        private IEnumerator coTriggerSPP (LeanplumSPPData data)
        {

            while (LPTriggerSPPCallback == null) yield return null;

            LPTriggerSPPCallback (data);
        }

        private IEnumerator coTriggerSilentAction (LeanplumSilentActionData data)
        {

            while (LPTriggerSilentActionCallback == null) yield return null;

            LPTriggerSilentActionCallback (data);
        }


        /// <summary>
        /// A null dictionary is ignored; keys are sent as enum names, the same way as in Init.
        /// </summary>
        public void SetUserAttributes(Dictionary<UserAttribute, object> userAttributes) {
            if (userAttributes != null) {
                var userAttrs = new Dictionary<string, object>();
                foreach (KeyValuePair<UserAttribute, object> pair in userAttributes) {
                    userAttrs.Add(pair.Key.ToString(), pair.Value);
                }
                Leanplum.SetUserAttributes(userAttrs);
            }
        }

        /// <summary>
        /// Wraps one key and value so it goes through the same conversion as SetUserAttributes.
        /// </summary>
        public void SetUserAttribute(UserAttribute key, object value) {
            var userAttrs = new Dictionary<UserAttribute, object>();
            userAttrs.Add(key, value);
            SetUserAttributes(userAttrs);
        }

        /// <summary>
        /// The event name sent is the enum member name. A null or empty dictionary sends the event
        /// with no parameters.
        /// </summary>
        public void Track(LeanplumEventId eventId, Dictionary<string, object> parameters = null) {

            // Events sent before the SDK reports a successful start are logged and dropped, not
            // queued.
            if (hasLeanplumStarted) {

                if (parameters == null || parameters.Count == 0) {
                    Leanplum.Track(eventId.ToString());
                }
                else {
                    Leanplum.Track(eventId.ToString(), parameters);
                }
            }
            else {
                TraceInfo("Unable to track Leanplum Event id[" + eventId.ToString() + "] because Leanplum SDK has not started yet");
            }
        }

        /// <summary>
        /// Separates parameters in the string form, e.g. "source:lobby;slot:3".
        /// </summary>
        static readonly char[] PARAMETERS_STR_SPLIT_CHARS = new char [] { ';' };
        static readonly char[] PARAMETER_STR_SPLIT_CHARS = new char [] { ':' };

        /// <summary>
        /// Parses "key:value" pairs split by ';' into string values, then calls the dictionary
        /// overload.
        /// </summary>
        public void Track(LeanplumEventId eventId, string parametersStr) {

            if (string.IsNullOrEmpty(parametersStr)) {
                Track(eventId, (Dictionary<string, object>)null);
            }
            else {
                var parameters = new Dictionary<string, object>();
                // Empty entries are dropped, so "a:1;;b:2" gives two pairs.
                string[] parameterStrs = parametersStr.Split(PARAMETERS_STR_SPLIT_CHARS, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string parameterStr in parameterStrs) {
                    string[] parts = parameterStr.Split(PARAMETER_STR_SPLIT_CHARS, System.StringSplitOptions.RemoveEmptyEntries);
                    // Only exact pairs are kept. "a:1:2" gives three parts and "a:" gives one part
                    // after empty removal, so both are skipped.
                    if (parts.Length == 2) {
                        if (string.IsNullOrEmpty(parts[1])) {
                            TraceInfo("Excluding null or empty event tracking parameter for key[" + parts[0] + "]");
                        }
                        else {
                            // Values stay strings. A key repeated in the string makes
                            // Dictionary.Add throw ArgumentException.
                            parameters.Add(parts[0], parts[1]);
                        }
                    }
                }
                Track(eventId, parameters);
            }
        }

        /// <summary>
        /// Every revenue call uses the Revenue_Purchase event name, with the amount passed
        /// separately from the parameters.
        /// </summary>
        public void TrackRevenue(double value, Dictionary<string, object> parameters = null) {

            string eventId = LeanplumEventId.Revenue_Purchase.ToString();

            // Revenue sent before a successful start is logged and dropped, the same as in Track.
            if (hasLeanplumStarted) {
                if (parameters == null || parameters.Count == 0) {
                    Leanplum.Track(eventId, value);
                }
                else {
                    Leanplum.Track(eventId, value, parameters);
                }
            }
            else {
                TraceInfo("Unable to track Leanplum Revenue Event id[" + eventId + "] because Leanplum SDK has not started yet");
            }

        }

        /// <summary>
        /// Same parsing rules as the string Track overload: ';' between pairs and ':' inside a
        /// pair. Malformed pairs are skipped and a repeated key throws.
        /// </summary>
        public void TrackRevenue(double value, string parametersStr) {

            if (string.IsNullOrEmpty(parametersStr)) {
                TrackRevenue(value, (Dictionary<string, object>)null);
            }
            else {
                var parameters = new Dictionary<string, object>();
                string[] parameterStrs = parametersStr.Split(PARAMETERS_STR_SPLIT_CHARS, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string parameterStr in parameterStrs) {
                    string[] parts = parameterStr.Split(PARAMETER_STR_SPLIT_CHARS, System.StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2) {
                        if (string.IsNullOrEmpty(parts[1])) {
                            TraceInfo("Excluding null or empty revenue event tracking parameter for key[" + parts[0] + "]");
                        }
                        else {
                            parameters.Add(parts[0], parts[1]);
                        }
                    }
                }
                TrackRevenue(value, parameters);
            }
        }

        //CALLBACKS - WHEN SOMETHING NEW IS READY
        public void OnGameCardOrderChanged(string gamecardorder) {
            
            // Stored only; no callback is raised for this change.
            GameCardOrder = gamecardorder;

        }

        /// <summary>
        /// Empty input is ignored. Otherwise the blocker is stored or replaced by blockerId, and
        /// the full queue is pushed to LPBlockerCallback.
        /// </summary>
        public void OnPromoBlockerReady(string serializedContext) {

            if (!string.IsNullOrEmpty(serializedContext))
            {  
                var newblockerData = JsonUtility.FromJson<LeanplumPromoBlockerData> (serializedContext);

                leanplumBlockerQueue[newblockerData.blockerId] = newblockerData;      
                StartCoroutine(coUpdateBlocker());
            }
        }

        /// <summary>
        /// Empty input is ignored; otherwise the parsed message goes to LPInstantMessageCallback.
        /// </summary>
        public void OnInstantMessageReady(string serializedContext) {

            if (!string.IsNullOrEmpty(serializedContext))
            {  

                 var bubbleData = JsonUtility.FromJson<LeanplumIMData> (serializedContext);
                 StartCoroutine(coBubbleInstantMessage(bubbleData));

            }
        }

        /// <summary>
        /// The parsed banner replaces the stored one before the coroutine starts, so SetupCallback
        /// also sees it.
        /// </summary>
        public void OnPromoBannerReady(string serializedContext) {

            if (!string.IsNullOrEmpty(serializedContext))
            {  

                 var banner = JsonUtility.FromJson<LeanplumPromoBannerData> (serializedContext);       
                 this.leanplumBanner = banner;

                 StartCoroutine(coUpdateBanner());

            }
        }

        /// <summary>
        /// Stores the parsed store data, then pushes it to LPStoreCallback once that is assigned.
        /// </summary>
        public void OnPromoStoreReady(string serializedContext) {

             if (!string.IsNullOrEmpty(serializedContext))
             {  

                var store = JsonUtility.FromJson<LeanplumPromoStoreData> (serializedContext);     
                this.leanplumStore = store;

                StartCoroutine(coUpdateStore());
             }
        }

        /// <summary>
        /// Uppercases the coupon title before handing the data on to LPCouponCallback.
        /// </summary>
        public void OnCouponCodeCollect(string serializedContext) {
            if (!string.IsNullOrEmpty(serializedContext))
            {
                var coupon = JsonUtility.FromJson<LeanplumCouponData>(serializedContext);
                coupon.titleText = coupon.titleText.ToUpper();
                StartCoroutine(coRedeemCoupon(coupon));
            }
        }

        public void OnTriggerDialog(string serializedContext)
        {
            if (!string.IsNullOrEmpty(serializedContext))
            {
            }
        }

        /// <summary>
        /// Only stores the parsed data in leanplumLowFundsData; no callback is started here.
        /// </summary>
        public void OnLowFundsDialog(string serializedContext)
        {
            if (!string.IsNullOrEmpty(serializedContext))
            {
                var lowfunds = JsonUtility.FromJson<LeanplumLowFundsData>(serializedContext);
                leanplumLowFundsData = lowfunds;
            }
        }

        /// <summary>
        /// Logs the raw JSON and the parsed title and packageId before handing the offer to
        /// LPSingleOfferCallback.
        /// </summary>
        public void OnSingleOfferDialog(string serializedContext)
        {
            PSLog.Log("OnSingleOfferDialog: " + serializedContext);
            if(!string.IsNullOrEmpty(serializedContext))
            {
                var singleoffer = JsonUtility.FromJson<LeanplumSingleOfferData>(serializedContext);
                PSLog.Log("SingleOffer Data: " + singleoffer.title + " , " + singleoffer.packageId);
                StartCoroutine(coTriggerSingleOffer(singleoffer));
            }
        }

        /// <summary>
        /// Uppercases the title text, the same as for coupons, before waiting for
        /// LPTriggerSPPCallback.
        /// </summary>
        public void OnSPPDialog(string serializedContext)
        {
            if (!string.IsNullOrEmpty(serializedContext))
            {
                var SPP = JsonUtility.FromJson<LeanplumSPPData>(serializedContext);
                SPP.titleText = SPP.titleText.ToUpper();
                StartCoroutine(coTriggerSPP(SPP));
            }
        }

        /// <summary>
        /// Empty input is ignored; otherwise the parsed action goes to
        /// LPTriggerSilentActionCallback.
        /// </summary>
        public void OnSilentAction(string serializedContext)
        {
            if(!string.IsNullOrEmpty(serializedContext))
            {
                var silentAction = JsonUtility.FromJson<LeanplumSilentActionData>(serializedContext);
                StartCoroutine(coTriggerSilentAction(silentAction));
            }
        }

        /// <summary>
        /// Empty input is ignored; otherwise the parsed request goes to LPAskForPushCallback once
        /// that is assigned.
        /// </summary>
        public void OnAskForPush(string serializedContext) {

            if (!string.IsNullOrEmpty(serializedContext))
            {
                var push = JsonUtility.FromJson<LeanplumAskForPushData>(serializedContext);
                StartCoroutine(coTriggerAskForPush(push));

            }

        }
    }
}
