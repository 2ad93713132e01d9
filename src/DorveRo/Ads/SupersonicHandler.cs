/*
 * Wraps the Supersonic rewarded-video SDK behind IVideoAdHandler. Initialize starts the agent and
 * its rewarded video, while OnEnable and OnDisable attach and detach handlers on the static
 * SupersonicEvents events. SDK callbacks set the init flag and the loaded state, and every
 * assignment to VideoAdLoaded asks UniversalAdManager to refresh its video-ready status.
 * LoadVideoAd requests nothing from the SDK itself. It starts a coroutine that polls every 0.1
 * seconds until a callback clears its wait flag or VideoAdVendorController.VideoAdLoadTimeout
 * passes, then VideoAdHasLoaded reports the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace DorveRo.Ads
{
	public class SupersonicHandler : Singleton<IVideoAdHandler, SupersonicHandler>, IVideoAdHandler
	{
		/// <summary>
		/// Starts with an empty handler so it can be invoked without a null check even when nobody
		/// has subscribed.
		/// </summary>
		public event Action<bool> VideoAdHasLoaded = (bool hasLoaded) => { };

		private const string SUPERSONIC_APPID_ITUNES = "YOUR_SUPERSONIC_APPID_ITUNES";
		private const string SUPERSONIC_APPID_GOOGLESTORE = "YOUR_SUPERSONIC_APPID_GOOGLESTORE";
		private const string SUPERSONIC_APP_KEY = "YOUR_SUPERSONIC_APP_KEY";

		[NonSerialized]
		private SupersonicEvents sonicEventsObj;
		private bool claimingBonus;
		private bool isWaitingForResponse;
		/// <summary>
		/// Static, so all instances of this class share one init state.
		/// </summary>
		private static bool hasFullyInitialized = false;
		private bool videoAdLoaded;

		/// <summary>
		/// The setter notifies UniversalAdManager on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		public bool VideoAdLoaded { 
			get { return videoAdLoaded; }
			private set
			{
				videoAdLoaded = value;
				Singleton<UniversalAdManager>.Instance.RefreshVideoReadyStatus();
			}
		}

		#region Rewarded video delegates
		void RewardedVideoInitSuccessEvent()
		{
			Trace.TraceInformation("Rewarded video initialization has finished successfully");
			hasFullyInitialized = true;
		}

		void RewardedVideoInitFailEvent(SupersonicError error)
		{
			hasFullyInitialized = false;
			Trace.TraceInformation(string.Concat("Init rewarded video error ", error.getDescription(), " error code: ", error.getErrorCode(), " code: ", error.getCode()));
		}

		/// <summary>
		/// Arms the reward so that only a rewarded callback coming after an open pays out.
		/// </summary>
		void RewardedVideoAdOpenedEvent()
		{
			claimingBonus = true;
		}

		void RewardedVideoAdClosedEvent()
		{
		}

		/// <summary>
		/// Clearing the wait flag ends any running WaitForResponse loop, and the SDK's availability
		/// is then passed on to listeners.
		/// </summary>
		void VideoAvailabilityChangedEvent(bool available)
		{
			isWaitingForResponse = false;
			VideoAdLoaded = available;

			VideoAdHasLoaded(videoAdLoaded);
		}

		//Called each time a video starts playing
		void VideoStartEvent()
		{
		}

		//Called each time a video finish playing
		void VideoEndEvent()
		{
		}

		//Invoked when the user completed the video and should be rewarded. 
		//@param placement The placement to which the user should be rewarded
		void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
		{
			Trace.TraceInformation("Finished watching Ad. = " + placement.ToString());

			// Reset after paying, so a second rewarded callback without a new open pays nothing.
			if (claimingBonus)
			{
				Singleton<UniversalAdManager>.Instance.ClaimRewardChips();
				claimingBonus = false;
			}
		}
		#endregion

		/// <summary>
		/// Ends either when the availability callback clears the flag or on timeout. On timeout it
		/// reports whatever VideoAdLoaded currently holds.
		/// </summary>
		private IEnumerator WaitForResponse()
		{
			DateTime startTime = DateTime.UtcNow;
			while (isWaitingForResponse)
			{
				Trace.Write("Waiting for response");
				if ((DateTime.UtcNow - startTime).Seconds >= VideoAdVendorController.VideoAdLoadTimeout)
				{
					VideoAdHasLoaded(VideoAdLoaded);
					isWaitingForResponse = false;
				}

				yield return new WaitForSeconds(0.1f);
			}
		}

		/// <summary>
		/// On timeout it reports false and stops. If init succeeds in time, the loop just ends and
		/// reports nothing.
		/// </summary>
		private IEnumerator WaitForFullInitialization()
		{
			DateTime startTime = DateTime.UtcNow;
			while (!hasFullyInitialized)
			{
				Trace.Write("Waiting for full initialization");
				if ((DateTime.UtcNow - startTime).Seconds >= VideoAdVendorController.VideoAdLoadTimeout)
				{
					VideoAdHasLoaded(false);
					hasFullyInitialized = false;
					yield break;
				}

				yield return new WaitForSeconds(0.1f);
			}
		}

		#region IVideoAdHandler implementation
		public void LoadVideoAd()
		{
			// Before init succeeds, a call only waits for init. Afterwards, the
			// isWaitingForResponse guard stops repeated calls from starting duplicate polls.
			if (!hasFullyInitialized)
			{
				StartCoroutine(WaitForFullInitialization());
			}
			else if (!isWaitingForResponse)
			{
				isWaitingForResponse = true;
				StartCoroutine(WaitForResponse());
			}

			Trace.Write("Video Ad Loaded: " + VideoAdLoaded, "remotelog/information");
		}

		/// <summary>
		/// Shows the rewarded video Ad.
		/// </summary>
		public void OpenRewardedVideoAd()
		{
			// Does nothing when no video is loaded, so callers get no feedback in that case.
			if (VideoAdLoaded)
			{
				Supersonic.Agent.showRewardedVideo();
			}
		}

		public void ToggleVideoAdLoaded()
		{
			// Goes through the property setter, so UniversalAdManager is refreshed as well.
			VideoAdLoaded = !videoAdLoaded;
		}

		public string Vendor
		{
			get
			{
				return "Supersonic";
			}
		}
		#endregion

		public void Initialize()
		{
			// Attach the events object component to this object for events. If it's not found, add the component
			sonicEventsObj = gameObject.GetComponent<SupersonicEvents>();
			// Reuses an existing SupersonicEvents component and adds one only if none is present,
			// avoiding a second component on this object.
			if (sonicEventsObj == null)
			{
				sonicEventsObj = gameObject.AddComponent<SupersonicEvents>();
			}

			Supersonic.Agent.start();
			// The device's unique identifier is passed as the user id.
			Supersonic.Agent.initRewardedVideo(SUPERSONIC_APP_KEY, SystemInfo.deviceUniqueIdentifier);
		}

		/// <summary>
		/// The removal branch must mirror the add branch exactly. The events are static and would
		/// otherwise keep calling this instance after it is disabled.
		/// </summary>
		private void RegisterRewardVideoEvents(bool isRegister)
		{
			if (isRegister)
			{
				SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
				SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
				SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
				SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
				SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
				SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
				SupersonicEvents.onVideoStartEvent += VideoStartEvent;
				SupersonicEvents.onVideoEndEvent += VideoEndEvent;
			}
			else
			{
				SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
				SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
				SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
				SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
				SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
				SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
				SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
				SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
			}
		}

		/// <summary>
		/// Paired with OnDisable, so handlers are attached only while this component is enabled.
		/// </summary>
		public void OnEnable()
		{
			RegisterRewardVideoEvents(true);
		}

		public void OnDisable()
		{
			RegisterRewardVideoEvents(false);
		}
	}
}
