using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace DorveRo.Network {
  /// <summary>
  /// Represents a pending or complete server transaction that can be awaited by a coroutine.
  /// </summary>
  public class Transaction {
    /// <summary>
    /// Creates a server transaction for the specified request.
    /// </summary>
    /// <param name="request">RequestBuilder that wiil be used to issue the web request.</param>
    /// <param name="customRecovery">Optional delegate to perform a custom error recovery (for example - authentication).</param>
    /// <param name="isAuthenticationRequired">If set to <c>true</c> server authentication will be tried if the request fails.</param>
    public Transaction(RequestBuilder request, CustomRecoveryDelegate customRecovery = null,
                       bool isAuthenticationRequired = true) {
      IsAuthenticationRequired = isAuthenticationRequired;
      RequestBuilder = request;
		// Subscribing here is what sets Request. Until the builder raises Initiated, Await keeps
		// waiting and Complete stays false.
		RequestBuilder.Initiated += OnRequestStart;
      CustomRecovery = customRecovery;
    }

    /// <summary>
    /// Takes the first run of three digits in the status header. For example, "HTTP/1.1 404 Not
    /// Found" gives 404.
    /// </summary>
    private static readonly Regex StatusParser = new Regex(@"(\d\d\d)");

    public delegate void CustomRecoveryDelegate(Action onSuccess, Action onFailure);

    public CustomRecoveryDelegate CustomRecovery { get; set; }
    public bool IsAuthenticationRequired { get; set; }

    /// <summary> Runs after a transaction to override the authentication provider that goes along with the transaction. </summary>
    public IAuthenticationProvider AuthenticationProviderOverride { get; set; }

    public RequestBuilder RequestBuilder { get; private set; }
    protected WWW Request { get; set; }

    /// <summary>
    /// Yields once per frame until the request has been started and has finished, then records the
    /// server date and logs the outcome. It does not throw on a failed request, so callers check
    /// Success afterwards.
    /// </summary>
    public IEnumerator Await() {
      // Request stays null until OnRequestStart runs, so this loop first waits for the request to
      // be issued at all.
      while (Request == null) {
        yield return null;
      }
      while (!Request.isDone) {
        yield return null;
      }

      // time service -> track the server time to correct the client clock
      if (Request.responseHeaders.ContainsKey("DATE")) {
        TimeManager.GetInstance().setServerTime(Request.responseHeaders["DATE"]);
      }

      var logCompleteResponse = true; // early detect special cases true by default
      if (Success) {
        // early detection of special cases for logging messages: startup dump common collectible json, rewards dump collectible event progress

        if (RequestBuilder.Uri.ToString().StartsWith ("startup") && IsResponseJson ()) {
          var json = Encoding.UTF8.GetString (GetResponseBody ());
          var parsedJson = JSONWrapper.Deserialize (json, JSONWrapper.JSONLibrary.MiniJSON_AOTSafe) as Dictionary<string, object>;
          if (parsedJson.ContainsKey ("Common")) {
            var commonJson = parsedJson ["Common"] as Dictionary<string, object>;
            if (commonJson.ContainsKey ("CollectibleEvent")) {
              commonJson.Remove ("CollectibleEvent");
            }
          }

          // The regex keeps quoted strings intact, escapes included, and drops all whitespace
          // outside them, so the body logs on one line. For example, { "a b": 1 } is logged as {"a
          // b":1}.
          Trace.TraceInformation ("[SERVER RESPONSE SUCCESS]: {0} {1} {2}", RequestBuilder.Method.ToString ().ToUpper (), RequestBuilder.Uri, Request == null || Request.text == null ? string.Empty : "\n" + Regex.Replace (Request.text, "(\"(?:[^\"\\\\]|\\\\.)*\")|\\s+", "$1"));
          // Cleared so the generic log below does not print the same body a second time.
          logCompleteResponse = false;
        }

        if (RequestBuilder.Uri.ToString().StartsWith("rewards/")) {
          // suppress rewards going complete since our plugin adds a LOT of chatter to the curl output with reward debug defines
          Trace.TraceInformation(string.Format("[SERVER RESPONSE SUCCESS]: {0} {1}\nTurn on REWARDS_DEBUG define for full output", RequestBuilder.Method.ToString().ToUpper(), RequestBuilder.Uri));
          // Rewards URIs log only the method and URI, never the body.
          logCompleteResponse = false;
        }

        if (logCompleteResponse) {
          Trace.TraceInformation ("[SERVER RESPONSE SUCCESS]: {0} {1}{2}", RequestBuilder.Method.ToString ().ToUpper (), RequestBuilder.Uri, Request == null || Request.text == null ? string.Empty : "\n" + Regex.Replace (Request.text, "(\"(?:[^\"\\\\]|\\\\.)*\")|\\s+", "$1"));
        }
      }
      else {
        if (!Complete) { 
          // area of weird behavior -> we failed but no WWW error and status null, can only mean www failed, can't recover from this
			    Trace.TraceError("[SERVER RESPONSE TIMEOUT]: {0} {1}", RequestBuilder.Method.ToString().ToUpper(), RequestBuilder.Uri);

          if (Request != null) {
            Trace.TraceError("[SERVER RESPONSE EXCEPTION]: " + Request.error);
  	      }
        }
        else { 
          //area where we reach the server but get a 5xx error code or other WWW error
          byte[] responseBody = GetResponseBody();
          // ErrorCode is null here when no STATUS header came back, and a missing body is logged
          // as "NULL".
          Trace.TraceError ("[SERVER RESPONSE FAILURE]: {0} {1}\nerrorCode[{2}] errorString[{3}] ResponseBody[{4}]", RequestBuilder.Method.ToString ().ToUpper (), RequestBuilder.Uri, ErrorCode, ErrorString, responseBody == null ? "NULL" : Encoding.Default.GetString (responseBody));
        }
      }
    }

    public bool IsResponseJson() {
      // Matches by substring so a suffix such as "; charset=utf-8" still counts as JSON.
      return (GetResponseHeaderValue("Content-Type") ?? string.Empty).Contains("application/json");
    }

    public virtual string GetResponseBodyString () {
      // GetResponseBody is null before completion, and decoding null throws, so call this only
      // once the transaction is complete.
      return Encoding.Default.GetString(GetResponseBody());
    }

    /// <summary>
    /// Parses the response data into an object of the specified type. The response data is expected to be JSON.
    /// </summary>
    /// <returns>An object of type TResponse containing the parsed response data.</returns>
    /// <typeparam name="TResponse">Output type of the parsing operation.</typeparam>
    public virtual TResponse GetResponse<TResponse>() where TResponse : new() {
      Trace.Write("start", "perf/Network/Deserialize");
      TResponse obj;

      byte[] bytes = GetResponseBody();

      // Types implementing IJsonParser are filled through MiniJSON and FromJson. Every other type
      // goes through Json.NET.
      if (typeof(IJsonParser).IsAssignableFrom(typeof(TResponse))) {
        var json = Encoding.UTF8.GetString(bytes);
        var parsedJson = JSONWrapper.Deserialize(json, JSONWrapper.JSONLibrary.MiniJSON_AOTSafe);

        // A failed parse is only logged, and FromJson still receives null.
        if (parsedJson == null) {
          Trace.TraceInformation("++++++++++++++++++++++++++ parsedJson was NULL ++++++++++++++++++++++++++");
          Trace.TraceInformation("json input:" + json);
        }

        // For a value type, default is non-null and used as is. For a reference type, a fresh
        // instance is made through the new() constraint.
        obj = (default(TResponse) != null) ? default(TResponse) : new TResponse();
        ((IJsonParser)obj).FromJson(parsedJson);
      }
      else {
        // deserialize using json.net
        using (var reader = new JsonTextReader(new System.IO.StreamReader(new System.IO.MemoryStream(bytes), Encoding.UTF8))) {
          obj = new JsonSerializer().Deserialize<TResponse>(reader);
        }
        // A null result is logged and still returned to the caller.
        if (obj == null) {
          Trace.TraceInformation("++++++++++++++++++++++++++ parsedJson was NULL ++++++++++++++++++++++++++");
          Trace.TraceInformation("json input: {0}", Encoding.UTF8.GetString(bytes));
        }
      }

      Trace.Write("end", "perf/Network/Deserialize");
      return obj;
    }

    /// <summary>
    /// Gets the UTC date of the response from the server.
    /// </summary>
    /// <returns>The response UTC date.</returns>
    /// <returns>null if the response does not exist, the Date header is not set, or the returned date is malformed.</returns>
	public DateTime? GetResponseDate() {
      var dateHeader = GetResponseHeaderValue ("Date");

      DateTime parsedDate;
      // A missing or malformed header yields null instead of throwing.
      return dateHeader != null && DateTime.TryParse (dateHeader, out parsedDate) ? parsedDate : (DateTime?)null;
	}

    /// <summary>
    /// Gets the response header value with the specified name.
    /// </summary>
    /// <returns>The response header value if the response and header exist; otherwise, null.</returns>
    /// <returns>null if the response does not exist, or the header does not exist.</returns>
    /// <param name="name">Case-insensitive name of the header to retrieve.</param>
    public string GetResponseHeaderValue(string name) {
      // Request is null until the request has started, so callers must not use this before then.
      var headers = Request.responseHeaders;
      if (headers != null) {
        foreach (var pair in headers) {
          // A linear scan instead of a dictionary lookup so the name match ignores case. For
          // example, "content-type" finds "Content-Type".
          if (string.Compare(name, pair.Key, true /*ignoreCase*/) == 0) {
            return pair.Value;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="Network.Transaction"/> is complete.
    /// </summary>
    /// <value>A value indicating the completion state of the http transaction.</value>
    public bool Complete {
      get {
        if (Request == null) {
          return false;
        }
        return Request.isDone;
      }
    }

    /// <summary>
    /// Gets the HTTP error code from the server response.
    /// </summary>
    /// <value>The server error code. Null if the transaction is not yet complete.</value>
    public int? ErrorCode {
      get {
        // An error without a STATUS header gives null rather than a code. A STATUS header with no
        // three-digit run gives 500.
        if (Complete && !string.IsNullOrEmpty(Request.error)) {
          // request was complete and an error exists - probably 404 or 500
          var rawErrorCode = GetResponseHeaderValue("STATUS");
          if (!string.IsNullOrEmpty(rawErrorCode)) {
            var match = StatusParser.Match(rawErrorCode);
            if (match.Success) {
              // Group 0 is the whole match, the same three digits captured by group 1.
              return int.Parse(match.Groups[0].Value);
            }
            else {
              return 500;
            }
          }
        }
        
        return null;
      }
    }

    /// <summary>
    /// Gets the HTTP error string from the server response.
    /// </summary>
    /// <value>The server error string, or null if the transaction is not yet complete or there is no error string.</value>
    public string ErrorString {
      get {
        if (Complete && !string.IsNullOrEmpty(Request.error)) {
          return Request.error;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the transaction completed successfully.
    /// </summary>
    /// <value> <c>true</c> if the transaction completed without errors; otherwise, <c>false</c>.</value>
    public virtual bool Success {
      get {
        return Complete && string.IsNullOrEmpty(Request.error);
      }
    }

    /// <returns>The server response body in raw byte array form, or nothing if the transaction is not yet complete.</returns>
    protected byte[] GetResponseBody() {
      // Null until done, so a partial body is never handed out.
      if (Complete) {
        return Request.bytes;
      }

      return null;
    }

    /// <summary>
    /// Initiation event handler called when our web request is made
    /// </summary>
    /// <param name="request">Request.</param>
    private void OnRequestStart(WWW request) {
      Request = request;
      Trace.TraceInformation ("[SERVER REQUEST]: {0} {1}{2}", RequestBuilder.Method.ToString ().ToUpper (), RequestBuilder.Uri, RequestBuilder.PostData == null ? string.Empty : "\n" + Encoding.Default.GetString (RequestBuilder.PostData));
    }


    /// <summary>
    /// Wraps a JToken for JSONPath lookups. A null token or an absent path yields null or
    /// default(T) instead of an exception.
    /// </summary>
    protected class JsonPathQueryable : IJsonPathQueryable {
      public JsonPathQueryable(JToken token) {
        this.token = token;
      }

      public IJsonPathQueryable Query(string jsonPath) {
        if (token == null) {
          return null;
        }

        var child = token.SelectToken(jsonPath);
        if (child == null) {
          return null;
        }

        return new JsonPathQueryable(child);
      }

      public T Query<T>(string jsonPath) {
        if (token == null) {
          return default(T);
        }

        var child = token.SelectToken(jsonPath);
        if (child == null) {
          return default(T);
        }

        // ToObject throws when the token cannot be converted to T.
        return child.ToObject<T>();
      }

      private JToken token;
    }
  }
}
