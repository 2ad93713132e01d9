/*
 * Sends Facebook gift app requests and manages the incoming ones. RetrieveFBAppRequests empties
 * giftRequests and queries me/apprequests. FBAppRequestResponseCallback parses the reply, and
 * ParseResponseData keeps the gift requests, sorts them by date and prunes them. The pruned ones
 * are deleted on Facebook through a batch call made by ResolveRequests and
 * DeleteUserFacebookRequests. Finally it raises receivedGift with the list. CollectGift claims a
 * gift on the server and then deletes its request. giftRequests is shared by all these steps, and
 * ResolveRequests removes entries from it only when the delete reply arrives.
 */
namespace DorveRo.Social
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Text;
	using Facebook.Unity;
	using Newtonsoft.Json;
    using DorveRo.Network;

	public class FBAppRequestController
	{
		/// <summary>
		/// Passed as finalCount to PruneGiftRequests, so at most five gift requests, each from a
		/// different sender, are kept after a retrieval.
		/// </summary>
		public const int FRIEND_GIFT_QUANTITY = 5;
		/// <summary>
		/// A request this many days old or older is pruned and deleted.
		/// </summary>
		public const int DAYS_TO_EXPIRE_REQUEST = 30;

		/// <summary>
		/// Filled by ParseResponseData, then replaced wholesale by PruneGiftRequests, then shrunk
		/// by ResolveRequests' delete callback.
		/// </summary>
		List<FBAppRequest> giftRequests;

		/// <summary>
		/// {0} is the current user's name and {1} is the credit value cast to int, so 250.9 credits
		/// reads "... a gift of 250!".
		/// </summary>
		const string giftRequestBodyFormat = "{0} sent you a gift of {1}!";
		const string giftRequestTitle = "You were just gifted!";

		public FBAppRequestController()
		{
			this.giftRequests = new List<FBAppRequest>();
		}

		private void ClearData()
		{
			this.giftRequests.Clear();
		}

		internal void SendGiftEventCallback (GiftingDataInfo giftData, FacebookUserInfo fbUserInfo, int userLevel)
		{
			Trace.TraceInformation ("Send gift event received with data: " + giftData);

			// The gift is serialized twice: as JSON here, then again as a string field inside
			// FBRequestData; GiftOf reverses the inner step.
			string giftStringData = JsonConvert.SerializeObject (giftData);
			Trace.TraceInformation ("Sending app request with data: " + giftStringData);

			FBRequestData requestData = new FBRequestData 
			(
				FBRequestData.FBAppRequestPlatform.facebook, 
				FBRequestData.FBAppRequestType.gift, 
				giftStringData
			);

			string jsonRequestData = JsonConvert.SerializeObject (requestData);
			Trace.TraceInformation ("Sending app request with format: " + jsonRequestData);

			string bodyMessage = string.Format (giftRequestBodyFormat, Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser.Name, (int)giftData.CreditsValue);
			string titleMessage = giftRequestTitle;
			string messageToFBIDs = fbUserInfo.UserId.ToString();

			PostUserFacebookRequests (
				titleMessage, 
				bodyMessage, 
				postRequestResult => 
					{
						// A null result is dropped without logging, and no event fires.
						if (postRequestResult != null)
						{
							if (!string.IsNullOrEmpty(postRequestResult.Error))
							{
                                Trace.TraceError(postRequestResult.Error);
							}
							else
							{
                                Trace.TraceInformation("Received successfull send gift callback, response was: " + postRequestResult.RawResult);
								// A cancelled dialog is logged as a success but does not raise
								// SendGiftSuccess.
								if (!postRequestResult.Cancelled)
								{
									DorveRo.MyVegas.Mobile.Meta.Events.EventController.TriggerEvent("SendGiftSuccess", fbUserInfo, (int)giftData.CreditsValue, userLevel);
								}
							}
						}
					},
				jsonRequestData,
				new List<string>{ messageToFBIDs } );
		}

		/**
		 * helper function to send facebook app requests
		 */
		private void PostUserFacebookRequests(string title, string message, FacebookDelegate<IAppRequestResult> postProcessCallback, string data, List<string> toFBIDs, List<string> excludeIDsForDialog = null, int? maxRecipients = null, string filters = "")
		{
			// When logged out nothing is sent and the callback is never invoked, so the caller's
			// success event cannot fire.
			if (Singleton<IFacebookManager, FacebookManager>.Instance.IsLoggedIn)
			{
				string[] toIDsAsArray = null;
				string[] excludeIDs = null;
				if (toFBIDs != null)
				{
					toIDsAsArray = toFBIDs.ToArray();
				}
				if (excludeIDsForDialog != null)
				{
					excludeIDs = excludeIDsForDialog.ToArray();
				}

                Trace.TraceInformation("[PostUserFacebookRequests] - Message: " + message + " title: " + title + " data: " +data + " toIDs: " + toIDsAsArray.ToString());
                
				FB.AppRequest (
					message: message,
					to: toIDsAsArray,
					filters: null,
					excludeIds: excludeIDs,
					maxRecipients: maxRecipients,
					data: data,
					title: title,
					callback: postProcessCallback);
			}
			else
			{
				Trace.TraceError("[SocialManager:PostUserFacebookRequests] - tried to post user Facebook requests when not logged in.");
			}
		}

		/// <summary>
		/// Constructs the facebook batch request string.
		/// </summary>
		/// <returns>The facebook batch request string.</returns>
		/// <param name="relativeURL">Relative URL.</param>
		/// <param name="fields">Fields.</param>
		/// <param name="method">Method.</param>
		public static string ConstructFacebookBatchRequestString(string relativeURL, IList<string> fields, string method = "GET")
		{
			// Example: relativeURL "123" with fields id and name gives {"method":"GET",
			// "relative_url":"123?fields=id,name"}.
			StringBuilder builder = new StringBuilder("{\"method\":\"" + method + "\", " + "\"relative_url\":\"" + relativeURL);
			if (fields != null && fields.Count > 0)
			{
				builder.Append("?fields=");
				foreach (string field in fields)
				{	
					builder.Append(field);
					builder.Append(',');
				}
				builder.Remove(builder.Length - 1, 1); // get rid of last comma
			}
			builder.Append("\"}");

			return builder.ToString();
		}

		/// <summary>DeleteUserFacebookRequests
		/// deletes a list of non-null requwests.
		/// </summary>
		/// <param name="requestIDList">Request ID list.</param>
		/// <param name="responseHandler">Response handler.</param>
		public void DeleteUserFacebookRequests(IList<string> requestIDList, FacebookDelegate<IGraphResult> responseHandler)
		{
			// An empty list returns before any Facebook call, and responseHandler is not invoked.
			if (requestIDList.Count == 0)
			{
				return;
			}

			if (Singleton<IFacebookManager, FacebookManager>.Instance.IsLoggedIn)
			{
				// haveFirst puts a comma only between entries; two ids a and b give
				// [{"method":"DELETE", "relative_url":"a"},{"method":"DELETE",
				// "relative_url":"b"}].
				bool haveFirst = false;
				StringBuilder batchString = new StringBuilder("[");
				foreach (string requestID in requestIDList)
				{
					if (haveFirst)
					{
						batchString.Append(",");
					}
					else
					{
						haveFirst = true;
					}
					batchString.Append(ConstructFacebookBatchRequestString(requestID, null, "DELETE"));
				}
				batchString.Append("]");

				Trace.TraceInformation("DeleteUserFacebookRequests: batchString=" + batchString);

				// All deletions go as one Graph batch POST, and each entry's relative URL is a
				// request id sent with DELETE.
				FB.API("me", 
					Facebook.Unity.HttpMethod.POST, 
					responseHandler, 
					new Dictionary<string, string>() { { "batch", batchString.ToString() }, {"access_token", AccessToken.CurrentAccessToken.TokenString} });
			}
			else
			{
				Trace.TraceError("DeleteUserFacebookRequests: Attempt to user Facebook requests when not logged in to Facebook.");
			}
		}

		/// <summary>
		/// Sorts the requests by timestamp.
		/// </summary>
		void SortRequestsByTimeStamp()
		{
			// Sorting ascending puts the oldest first, so pruning keeps each sender's earliest
			// non-expired request and the first five senders in date order.
			this.giftRequests.Sort(delegate(FBAppRequest lhs, FBAppRequest rhs) 
			{ 
				// Compares calendar date only, so same-day requests have no stable order.
				return lhs.RequestDateTime.Date.CompareTo(rhs.RequestDateTime.Date);
			});
		}

		/// <summary>
		/// Parses the response data from the disconnected request back from the client 
		/// </summary>
		/// <param name="responseData">Response data.</param>
		private void ParseResponseData(Dictionary<string, object> responseData)
		{
			try
			{
				// If "data" is not a List<object>, the cast throws and the catch below empties
				// giftRequests.
				List<object> requestNodes = (List<object>)responseData["data"];

				if (requestNodes != null)
				{
					List<FBAppRequest> dataBadRequests = new List<FBAppRequest>();

					foreach (object aRequest in requestNodes)
					{
						Dictionary<string, object> requestMapNode = aRequest as Dictionary<string, object>;
						FBAppRequest newRequest = new FBAppRequest(requestMapNode);
						
						// Unreadable or bad-type requests are only counted for the log; they are
						// neither kept nor deleted on Facebook.
						if (newRequest.RequestData == null || newRequest.RequestData.RequestType == FBRequestData.FBAppRequestType.bad)
						{
							dataBadRequests.Add(newRequest);
							continue;
						}

						// Other request types are ignored, and a RequestId already in the list is
						// not added again.
						if (newRequest.RequestData.RequestType == FBRequestData.FBAppRequestType.gift
							&& !this.giftRequests.Any(r => r.RequestId == newRequest.RequestId))
						{
							this.giftRequests.Add(newRequest);
						}
					}

					SortRequestsByTimeStamp();

					int numPrunedRequests = PruneGiftRequests(FRIEND_GIFT_QUANTITY);

					if (dataBadRequests.Count > 0)
					{
						Trace.TraceInformation("[FBAppRequestManager] -RetrieveFBAppRequests - " + dataBadRequests.Count + " Bad requests found");
					}
					// The total before pruning is rebuilt as kept plus pruned; for example 5 kept
					// and 2 pruned logs "2 of 7".
					Trace.TraceInformation("[FBAppRequestManager] -RetrieveFBAppRequests finished - gift Requests Pruned: " + numPrunedRequests + " of " + (this.giftRequests.Count + numPrunedRequests));
					// Listeners receive the live list itself, which later delete callbacks and
					// CollectGift still change.
					DorveRo.MyVegas.Mobile.Meta.Events.EventController.TriggerEvent(DorveRo.MyVegas.Mobile.Meta.Events.GiftingEvents.receivedGift, this.giftRequests);
				}
				else
				{
					Trace.TraceError("[FBAppRequestManager] - List<object> of requestNodes came out null");
				}

			}
			catch (Exception e)
			{
				// After any parsing failure no receivedGift event fires, and the list stays empty.
				this.ClearData();
                Trace.TraceError("[FBAppRequestManager] - Error parsing response data in RetrieveFBAppRequests(): " + e);
			}
		}

		internal void RetrieveFBAppRequests(string accessToken)
		{
			// The requests of an earlier retrieval are read again, not kept twice (a second copy would be pruned and deleted).
			this.ClearData();
			// The reply is handled in FBAppRequestResponseCallback, with the token passed as an
			// explicit parameter.
			FB.API ("me/apprequests", Facebook.Unity.HttpMethod.GET, FBAppRequestResponseCallback, new Dictionary<string, string>() { {"access_token", accessToken} });
		}

		/// <summary>
		/// The gift a gift request carries: the GiftingDataInfo of the sender's purchase.
		/// </summary>
		public static GiftingDataInfo GiftOf(FBAppRequest giftRequest)
		{
			// Only gift requests reach the list, so RequestData is set here; Data holds the inner
			// JSON written in SendGiftEventCallback.
			return JsonConvert.DeserializeObject<GiftingDataInfo>(giftRequest.RequestData.Data);
		}

		/// <summary>
		/// Collects the gift of a request on the server; once its chips are paid in, the request is
		/// answered (deleted from Facebook) and the handler gets the balances. A gift the server
		/// refuses (collected already, e.g. on another device) is answered too, and the refused handler runs.
		/// </summary>
		internal void CollectGift(FBAppRequest giftRequest, Action<DorveRo.Network.Models.Balances> collectedHandler, Action refusedHandler)
		{
			// collectedHandler runs right after the delete is started, not after it finishes; the
			// request leaves giftRequests only when Facebook answers.
			DotNetMobileServer.GetInstance().Gift_Claim(GiftOf(giftRequest), balances =>
				{
					this.ResolveRequests(new List<FBAppRequest> { giftRequest });
					collectedHandler(balances);
				},
				() =>
				{
					Trace.TraceError("[FBAppRequestManager] - CollectGift: the gift from " + giftRequest.FromName + " was refused");
					this.ResolveRequests(new List<FBAppRequest> { giftRequest });
					refusedHandler();
				});
		}

		private void FBAppRequestResponseCallback(IGraphResult result)
		{
			// On a Graph error nothing is parsed; giftRequests was already emptied by
			// RetrieveFBAppRequests and no event fires.
			if (result != null && result.Error != null)
			{
				Trace.TraceError("[FBAppRequestManager] - Error in RetrieveFBAppRequests: error[" + result.Error + "]");
				return;
			}

			string jsonResponse = result.RawResult;
			Dictionary<string, object> responseData = JSONWrapper.Deserialize(jsonResponse, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string,object>;
			if (responseData != null)
			{
				// A body with neither "error" nor "data" is ignored silently.
				if (!responseData.ContainsKey("error") && responseData.ContainsKey("data"))
				{
					ParseResponseData(responseData);
				}
				else if (responseData.ContainsKey("error"))
				{
					IDictionary<string, object> responseError = (IDictionary<string, object>)responseData["error"];
					Trace.TraceInformation("[FBAppRequestManager] - Error Response returned from RetrieveFBAppRequests(): " + responseError["message"]);
				}
			}
			else
			{
				Trace.TraceError("[FBAppRequestManager] - Error deserializing Response Data from RetrieveFBAppRequests(): response[" + jsonResponse + "]");
				return;
			}
		}
		
		/// <summary>
		/// Lets ResolveRequests hand its callback an IGraphResult that carries an error when no
		/// Facebook call was made.
		/// </summary>
		private class MyGraphResult : IGraphResult
		{
			public bool Cancelled { get; set; }
			public string Error { get; set; }
			public string RawResult { get; set; }
			public IDictionary<string, object> ResultDictionary { get; set; }
			public IList<object> ResultList { get; set; }
			public UnityEngine.Texture2D Texture { get; set; }
		}

		/// <summary>
		/// Removes gifts requests that are expired or over then final count. Return the number of pruned requests.
		/// </summary>
		/// <param name="finalCount"></param>
		/// <returns></returns>
		private int PruneGiftRequests(int finalCount)
		{
			// Keyed by sender id; its size is the number of requests kept so far.
			Dictionary<string, FBAppRequest> uniqueFromUserID = new Dictionary<string, FBAppRequest>();

			List<FBAppRequest> requestsToBeDeleted = new List<FBAppRequest>();

            System.DateTime thirtyDaysAgo = DateTime.UtcNow.AddDays(-DAYS_TO_EXPIRE_REQUEST);

			//Slit list of gift requests in two: expired ones and unique ones
			foreach (FBAppRequest giftRequest in this.giftRequests)
			{
				// Requests exactly DAYS_TO_EXPIRE_REQUEST days old count as expired.
				bool expired = giftRequest.RequestDateTime <= thirtyDaysAgo;
				bool repeatedFromUserID = uniqueFromUserID.ContainsKey(giftRequest.FromId.ToString());
				// A negative finalCount turns the cap off. With 5, seven fresh requests from seven
				// senders keep the first five and delete the last two.
				bool exceededListLimit = (finalCount > -1 && uniqueFromUserID.Count >= finalCount);

				if (expired || repeatedFromUserID || exceededListLimit)
				{
					// Add this request so it can be expired.
					requestsToBeDeleted.Add(giftRequest);
				}
				else
				{
					// Add requests into the list if they are not repeated so we only get one for each sender
					uniqueFromUserID.Add(giftRequest.FromId.ToString(), giftRequest);
				}
			}

			this.giftRequests = uniqueFromUserID.Values.ToList<FBAppRequest>();

			// Counted now, because the delete callback runs later.
			int numRequests = requestsToBeDeleted.Count;

            // Resolve requests that have been expired
			this.ResolveRequests(requestsToBeDeleted);

			return numRequests;
		}

		private void ResolveRequests(List<FBAppRequest> requestList, Action<IGraphResult> callback = null)
		{
			List<string> ids = new List<string>();
			foreach (FBAppRequest aRequest in requestList)
			{
				ids.Add(aRequest.RequestId.ToString());
			}

			// With nothing to delete, Facebook is not called and the callback gets a MyGraphResult
			// with Error set.
			if (ids.Count > 0)
			{
				this.DeleteUserFacebookRequests (ids, (IGraphResult result) => 
					{
						Trace.TraceInformation("[FBAppRequestManager]- ResolveRequests() - number of requests:" + requestList.Count);
						foreach (FBAppRequest aRequest in requestList)
						{
							Trace.TraceInformation("DeleteUsersResult: request from " + aRequest.FromName);
							// Entries are removed whether or not the batch reported an error;
							// pruned requests are already gone from the list, so Remove does
							// nothing for them.
							this.giftRequests.Remove(aRequest);
						}
						if (callback != null)
						{
							callback(result);
						}
					});
			}
			else
			{
				if (callback != null)
				{
					callback(new MyGraphResult()
                         { Error = "Error: Facebook not called, because there are No requests to delete"
					});
				}
			}
		}
	}
}
