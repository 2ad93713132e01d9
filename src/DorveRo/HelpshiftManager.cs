using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

using DorveRo.Social;
using DorveRo.NativeBridge;

using UnityEngine;

namespace DorveRo 
{
	namespace Helpshift 
	{
		/// <summary>
		/// Add this above any metadata property - the metadata extractor expects key:value pairs, have this key be the name of the property
		/// and a ToString() called on the object it's applied on gets the value
		/// </summary>
		[AttributeUsageAttribute(System.AttributeTargets.Property | System.AttributeTargets.Parameter)]
		public class IsHelpshiftMetaDataAttribute : System.Attribute
		{
			public override string ToString()
			{
				return 	"Is Helpshfit Metadata";
			}
		}

		public class HelpshiftManager : Singleton<IHelpshift, HelpshiftManager>, IHelpshift 
		{
			#region Constants
			// Event Responses
			private const string hsUserAcceptedSolution = "User accepted the solution";
			private const string hsUserRejectedSolution = "User rejected the solution";
			private const string hsUserSentScreenShot = "User sent a screenshot"; // not a valid response
			#endregion

			#region Private Members
			private global::Helpshift.HelpshiftSdk helpSdkInstance;
			private static bool isHelpshiftInitialized;
			#endregion
			/// <summary>
			/// Datastructures for metadata from the game, facebook and player preferences
			/// </summary>
			private Dictionary<string, object> metaDataConfig;
			private Dictionary<string, object> faqConfig;

			/// <summary>
			/// Happens as the object is loaded.
			/// </summary>
			void Awake() 
			{
				// listen for facebook login changes
				FacebookManager.Instance.OnLogin += FacebookLoginSuccess;
				FacebookManager.Instance.OnLogout += FacebookLogoutSuccess;
				FacebookManager.Instance.OnLoginFailed += FacebookLoginFailed;
				// The flag is static, so the SDK is installed once per process even if this
				// component is created again.
				if (!isHelpshiftInitialized)
				{
					InitializeHelpshiftSDK();
				}
				NotificationManager.GetInstance().RegisterForNotifications(SetupPushNotifHelpshift);
			}
			
			// Use this for initialization
			void Start() 
			{
			}

			#region private methods
			#region metadata extraction
			/// <summary>
			/// Collects name/value pairs from every public property marked
			/// IsHelpshiftMetaDataAttribute, with values stored as strings; a marked property
			/// holding null throws on ToString.
			/// </summary>
			private List<KeyValuePair<string,object>> ExtractHelpshiftMetaData(System.Object toExtract)
			{
				List<KeyValuePair<string, object>> outData = new List<KeyValuePair<string, object>>();

				PropertyInfo[] propertyInfos = toExtract.GetType().GetProperties();
				string propName = string.Empty;
				System.Object propVal = null;
				foreach (PropertyInfo info in propertyInfos) 
				{
					foreach(var attr in info.GetCustomAttributes (false)) 
					{
						if (attr is IsHelpshiftMetaDataAttribute)
						{
							propVal = info.GetValue(toExtract, null);
							propName = info.Name;
							outData.Add(new KeyValuePair<string, object>(propName, propVal.ToString()));
						}
					}
				}

				return outData;
			}
			#endregion

			#region Initialize
			/// <summary>
			/// Setups the push notif helpshift.
			/// </summary>
			/// <param name='devToken'>
			/// Dev token.
			/// </param>
			private void SetupPushNotifHelpshift(string devToken)
			{
				// This is no longer used in 4.9.1
			}

			/// <summary>
			/// Initializes the helpshift SDK.
			/// </summary>
			private void InitializeHelpshiftSDK()
			{   	
				if (isHelpshiftInitialized)
				{
					return;
				}

				helpSdkInstance = global::Helpshift.HelpshiftSdk.getInstance();
				helpSdkInstance.install();	
				// Without a Facebook login the support form shows a fixed anonymous name and an
				// empty email.
				if (!FacebookManager.Instance.IsLoggedIn)
				{
					helpSdkInstance.setNameAndEmail("AnonymousUser",  string.Empty);
				}
				else
				{
					PSLog.Log (this, "InitializeHelpshiftSDK - SetFacebookUserInfoForm called.");
					SetFacebookUserInfoForm();
				}

				metaDataConfig = new Dictionary<string, object>();
				faqConfig = new Dictionary<string, object>();

				isHelpshiftInitialized = true;

			}
				    
			/// <summary>
			/// Updates the support form with the Facebook user after a login.
			/// </summary>
			private void FacebookLoginSuccess() 
			{
				if (isHelpshiftInitialized)
				{
					PSLog.Log (this, "FacebookLoginSuccess - SetFacebookUserInfoForm called.");
					SetFacebookUserInfoForm();
				}
				else
				{
					// A login that arrives before the SDK is installed is applied later, once the
					// init flag is set.
					StartCoroutine(WaitForHelpshiftInit( ()=>
					                                            {
						PSLog.Log (this, "FacebookLoginSuccess - SetFacebookUserInfoForm called.");
						SetFacebookUserInfoForm();
					}));
				}
			}

			/// <summary>
			/// Facebooks the login failed.
			/// </summary>
			/// <param name='failureMessage'>
			/// Failure message.
			/// </param>
			private void FacebookLoginFailed(string failureMessage)
			{
				// A failed login is treated as a logout, so the form goes back to the anonymous
				// user.
				FacebookLogoutSuccess();
			}

			/// <summary>
			/// Changes name and email of who submitted the issue
			/// call to tell Helpshift SDK who logged out
			/// </summary>        
			private void FacebookLogoutSuccess() 
			{
				if (isHelpshiftInitialized)
				{
					helpSdkInstance.setNameAndEmail("AnonymousUser",  string.Empty);
				}
				else
				{
					StartCoroutine(WaitForHelpshiftInit( ()=>
					                                            {
						helpSdkInstance.setNameAndEmail("AnonymousUser",  string.Empty);
					}));                
				}
			}

			/// <summary>
			/// Sets the user name and email on the support form based on user's Facebook ID.
			/// </summary>
			private void SetFacebookUserInfoForm()
			{	
				if (helpSdkInstance == null ||
				    !FacebookManager.Instance.IsLoggedIn)
				{
					PSLog.Log (this, "SetFacebookUserInfoForm: helpshiftsdk or not logged into facebook.");
					return;
				}                

				var userInfo = FacebookManager.Instance.CurrentUser;
				if(userInfo != null)
				{
					helpSdkInstance.setNameAndEmail (userInfo.Name, userInfo.Email);
				}
				else
				{
					PSLog.LogError ("Failed to register facebook info in helpshift, userinfo object was null!", true, false);
				}
			}
			
			/// <summary>
			/// Wait for helpshift to get initialized
			/// </summary>
			/// <returns>The for help shift init.</returns>
			/// <param name="callback">Callback.</param>
			private IEnumerator WaitForHelpshiftInit(System.Action callback)      
			{
				while (!isHelpshiftInitialized)
				{
					yield return null;
				}
				
				if(callback != null)
				{
					PSLog.Log(this, "WaitForHelpShiftInit finished, calling back!");
					callback();
				}
			}

			#endregion

			#region Metadata Contruction

			/// Populates the helpsift meta data config.
			private void PopulateMetadataConfig()
			{
				// Cleared first because keys are added with Add, which throws on a key already
				// present.
				metaDataConfig.Clear();
				
				// Get Player Data - name and email are private attributes so extract them
				// with reflection and attributes
				var metaData = new List<KeyValuePair<string, object>>();
				metaData.AddRange (PlayerProgressManager.GetInstance().ExtractHelpshiftMetaData());

				if(FacebookManager.Instance.IsLoggedIn)
				{
					metaData.AddRange (ExtractHelpshiftMetaData((FacebookUserInfo)FacebookManager.Instance.CurrentUser));
					metaData.AddRange (ExtractHelpshiftMetaData(((FacebookUserInfo)FacebookManager.Instance.CurrentUser).Permissions)); // add permissions metadata!
				}
				
				string version = NativeBridgeManager.AppVersion ();
				int result = NativeBridgeManager.AppBuildNumber ();
				string envName = ConfigManager.Network.GetEnvironment();
				
				// Example: version "1.2", build 34 and environment "prod" give "1.2.34 [prod]".
				string clientversion = version + "." + result + " [" + envName + "]";
				metaData.Add(new KeyValuePair<string, object>("clientversion", clientversion));
				
				foreach(KeyValuePair<string, object> data in metaData)
				{
					metaDataConfig.Add (data.Key, data.Value);
				}
			}
			
            /// <summary>
            /// Spend bands: 0 or less gives non_mon, up to 499.99 c_mon, 500 to 1999.99 b_mon, 2000
            /// to 4999.99 a_mon, anything else vip. Amounts lying between bands, such as 499.995,
            /// fall through to vip.
            /// </summary>
            private string DetermineMonetizeLevelTag()
			{
				decimal purchaseValue = PlayerProgressManager.GetInstance().VipValue;
                if (purchaseValue <= 0)
                {
                    return "non_mon";
                }
                else if (purchaseValue > 0 && purchaseValue <= 499.99M)
                {
                    return "c_mon";
                }
                else if (purchaseValue >= 500.0M && purchaseValue <= 1999.99M)
                {
                    return "b_mon";
                }
                else if (purchaseValue >= 2000.0M && purchaseValue <= 4999.99M)
                {
                    return "a_mon";
                }
                else
                {
                    return "vip";
                }
            }

			private string[] PopulateTagsData()
			{
				List<string> tags = new List<string>(5);
				if(FacebookManager.Instance.IsLoggedIn)
				{
					tags.Add ("fb_connect");
				}
				else
				{
					tags.Add ("anon");
				}
				
				// determine monetization level tag
				tags.Add (DetermineMonetizeLevelTag());
				
				// Check session count to determine if this is a new player
				if(PlayerPrefs.GetInt ("SessionCount", 0) <= 5)
				{
					tags.Add ("new_player");
				}
				
				tags.Add ("googleplay");
				// END putting tags in
				return tags.ToArray();
			}

			#endregion

			#region INIT FAQ

			private void LogFaqConfig()
			{
				StringBuilder builder = new StringBuilder();
				foreach(KeyValuePair<string, object> pair in faqConfig)
				{
					if(pair.Value is System.Collections.IDictionary)
					{
						builder.AppendFormat("\n\t{0} : ", pair.Key);
						Dictionary<string, object> dictGen = pair.Value as Dictionary<string, object>;
						foreach(KeyValuePair<string, object> dictPair in dictGen)
						{
							builder.AppendFormat("\n\t\t{0} : {1} ", dictPair.Key, dictPair.Value.ToString());
						}
					}
					else if(pair.Value is System.Array)
					{
						builder.AppendFormat("\n\t{0} : ", pair.Key);
						foreach(object arrayItem in pair.Value as System.Array)
						{
							builder.AppendFormat("{0}, ", arrayItem);
						}
					}
					else
					{
						builder.AppendFormat("\n\t{0} : {1} ", pair.Key, pair.Value.ToString());
					}
				}
				PSLog.LogWarning ("Starting faq in helpshift with config " + builder.ToString());
			}

			private void PopulateFaqConfigSettings()
			{
				PSLog.Log ("Populating faq config settings.\n Session count is currently at: " + PlayerPrefs.GetInt("SessionCount"));
                // Contact is always offered to new players and to spend above 5000. Non-spenders
                // see it only after the FAQs; everyone else gets no enableContactUs key.
                if (PlayerPrefs.GetInt("SessionCount", 0) <= 5 ||
				    PlayerProgressManager.GetInstance().VipValue > 5000.0M)
                {
                    faqConfig.Add("enableContactUs", "always");
                }
                else if (PlayerProgressManager.GetInstance().VipValue <= 0)
                {
                    faqConfig.Add("enableContactUs", "after_viewing_faqs");
                }
                
                // set email as required and always show the search box first
                faqConfig.Add("requireEmail", "yes");
                faqConfig.Add("showSearchOnNewConversation", "yes");
			}

			/// <summary>
			/// Helper Function to streamline the faq showing process.
			/// </summary>
			public void InitializeFAQ()
			{
				// Order matters: faqConfig is cleared before the settings go in, and the tags are
				// added only after PopulateMetadataConfig, which clears the metadata.
				helpSdkInstance.setUserIdentifier(PlayerProgressManager.GetInstance().accountId);

				faqConfig.Clear();

				PopulateFaqConfigSettings();

				// POPULATE METADATA!
				PopulateMetadataConfig();
				metaDataConfig.Add("hs-tags", PopulateTagsData());

				faqConfig.Add ("hs-custom-metadata", metaDataConfig);
				helpSdkInstance.showFAQs (faqConfig);
			}
			#endregion

			#endregion
			#region public stuff/game events
			/// <summary>
			/// Handles the remote notification.
			/// </summary>
			/// <param name='issueId'>
			/// Issue identifier.
			/// </param>
			public void HandleRemoteNotification(string issueId)
			{
				global::Helpshift.HelpshiftSdk.getInstance().handlePushNotification(issueId);
			}

			/// <summary>
			/// sessionBegan will be called by StartupRoutineHandler after all the 
			/// base data has been brought down such that helpshift can report the
			/// appropriate meta data
			/// </summary>
			/// <param name="message">Message.</param>
			public void helpshiftSessionBegan(string message)
			{
			}

			/// <summary>
			/// Determines whether this instance is help shift SD ki is initialized.
			/// </summary>
			/// <returns>
			/// <c>true</c> if this instance is help shift SD ki initialized; otherwise, <c>false</c>.
			/// </returns>
			public bool IsHelpshiftSDKInitialized()
			{
				// Reports whether the SDK returns an instance, not the local init flag.
				return (global::Helpshift.HelpshiftSdk.getInstance() != null);
			}

			/// <summary>
			/// alerts to rate app action.
			/// </summary>
			/// <param name="result">Result.</param>
			public void alertToRateAppAction(string result)
			{
			}
			
			/// <summary>
			/// Raises the notification count event.
			/// <param name="count">Count.</param>
			/// </summary>
			public void didReceiveNotificationCount(string count)
			{
			}

			/// <summary>
			/// Raises the in app notification count event.
			/// <param name="count">Count.</param>
			/// </summary>
			public void didReceiveInAppNotificationCount(string count)
			{
			}
			
			public void updateMetaData(string someString)
			{
			}

			public void newConversationStarted(string message)
			{
				
			}

			// This callback is fired after the user completes a support ticket exchange, 
			// NOT when they sendt he initial submission form
			public void userRepliedToConversation(string newMessage)
			{
				if (string.IsNullOrEmpty(newMessage))
				{
					return;
				}
			}

			#endregion
		}

	}
}
