/*
 * Describes one HTTP request (URI, headers, verb, body) behind private setters and builds it.
 * Static factories pick default JSON headers and serialize typed bodies to UTF-8 JSON. The To...
 * methods return adjusted copies for sending: they rewrite non-POST verbs as POST with a
 * method-override header, or pad an empty POST body with a one-byte body. The Initiated handlers
 * are carried into every copy, so subscribers hear about whichever version is sent. SupplementedBy
 * merges two header sets, and the first set wins on clashing keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace DorveRo.Network
{
    public class RequestBuilder
    {
        private const string HTTP_METHOD_OVERRIDE_HEADER = "X-HTTP-Method-Override";

        /// <summary>
        /// Starts with an empty handler so OnInitiated can raise it without a null check; each
        /// To... method hands this same handler list to its copy.
        /// </summary>
        public event InitiatedEventHandler Initiated = delegate { };

        public RequestBuilder(Uri path, IDictionary<string, string> headers) : this(path, headers, HttpMethod.Get, null)
        {
        }

        /// <summary>
        /// Stores the given header dictionary and body array by reference, without copying them; a
        /// null postData means no body.
        /// </summary>
        public RequestBuilder(Uri path, IDictionary<string, string> headers, HttpMethod method, byte[] postData)
        {
            Headers = headers;
            Method = method;
            PostData = postData;
            Uri = path;
        }

        /// <summary>
        /// Factories pass these static dictionaries straight in as Headers, so builders from
        /// Get(path), Post(path), PostRawJson and Delete all share them; treat Headers as
        /// read-only, or every later request changes too.
        /// </summary>
        public static readonly IDictionary<string, string> JsonTypeHeaders = new Dictionary<string, string>
                                                                                 {
                                                                                     { "Content-Type", "application/json" },
                                                                                     { "Accept-Type", "application/json" }
                                                                                 };

        public static readonly IDictionary<string, string> NoCacheJsonTypeHeaders = new Dictionary<string, string>
                                                                                 {
                                                                                     { "Content-Type", "application/json" },
                                                                                     { "Accept-Type", "application/json" },
                                                                                     { "Cache-Control", "no-cache" }
                                                                                 };

        public static readonly Dictionary<string, string> EmptyBodyHeaders = new Dictionary<string, string>
                                                                                 {
                                                                                     { "Accept-Type", "application/json" }
                                                                                 };

        /// <summary>
        /// One-byte body that the ...Compliant methods put in place of a null or empty POST body.
        /// </summary>
        private static readonly byte[] DUMMY_POST_DATA = new byte[] { 0x20 };

        public IDictionary<string, string> Headers { get; private set; }
        public HttpMethod Method { get; private set; }
        public Uri Uri { get; private set; }
        public byte[] PostData { get; private set; }

        public void OnInitiated(WWW request)
        {
            Initiated(request);
        }

        public static RequestBuilder Delete(Uri path)
        {
            return new RequestBuilder(path, EmptyBodyHeaders, HttpMethod.Delete, null);
        }

        public static RequestBuilder Post(Uri path)
        {
            return new RequestBuilder(path, JsonTypeHeaders, HttpMethod.Post, null);
        }

        public static RequestBuilder Get(Uri path)
        {
            return new RequestBuilder(path, JsonTypeHeaders, HttpMethod.Get, null);
        }

        /// <summary>
        /// Uses the caller's headers unchanged, with no JSON headers added, a GET verb and no body.
        /// </summary>
        public static RequestBuilder Get(Uri path, IDictionary<string, string> headers)
        {
            return new RequestBuilder(path, headers);
        }

        /// <summary>
        /// The IJsonSerializable test checks the compile-time TBody, not the runtime type:
        /// Post&lt;object&gt;(uri, x) goes through JsonConvert even when x implements
        /// IJsonSerializable.
        /// </summary>
        public static RequestBuilder Post<TBody>(Uri path, TBody body)
        {
            string serializedBodyAsString = string.Empty;
            if (typeof(IJsonSerializable).IsAssignableFrom(typeof(TBody)))
            {
                serializedBodyAsString = (body as IJsonSerializable).ToJson();
            }
            else
            {
                serializedBodyAsString = JsonConvert.SerializeObject(body);
            }
            
            byte[] postDataBytes =  Encoding.UTF8.GetBytes(serializedBodyAsString);
            return new RequestBuilder(path, JsonTypeHeaders, HttpMethod.Post, postDataBytes);
        }

        public static RequestBuilder Post<TBody>(Uri path, TBody body, IDictionary<string, string> headers)
        {
            string serializedBodyAsString = string.Empty;
            if (typeof(IJsonSerializable).IsAssignableFrom(typeof(TBody)))
            {
                serializedBodyAsString = (body as IJsonSerializable).ToJson();
            }
            else
            {
                serializedBodyAsString = JsonConvert.SerializeObject(body);
            }
            
            byte[] postDataBytes =  Encoding.UTF8.GetBytes(serializedBodyAsString);
            // Caller headers win on clashing keys: passing {Content-Type: text/plain} keeps
            // text/plain and gains only Accept-Type.
            return new RequestBuilder(path, headers.SupplementedBy(JsonTypeHeaders), HttpMethod.Post, postDataBytes);
        }
        
        public static RequestBuilder PostRawJson(Uri path, string json)
        {
            byte[] postDataBytes =  Encoding.UTF8.GetBytes(json);
            return new RequestBuilder(path, JsonTypeHeaders, HttpMethod.Post, postDataBytes);
        }

        /// <summary>
        /// Starts from a copy of JsonTypeHeaders and Adds the caller's headers, so a caller header
        /// whose key is already present, such as Content-Type, throws ArgumentException instead of
        /// overriding it.
        /// </summary>
        public static RequestBuilder Put<TBody>(Uri path, TBody body, IDictionary<string, string> headers = null)
        {
            IDictionary<string, string> serializationHeaders = new Dictionary<string, string>(JsonTypeHeaders);
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    serializationHeaders.Add(header.Key, header.Value);    
                }
            }

            string serializedBodyAsString = string.Empty;
            if (typeof(IJsonSerializable).IsAssignableFrom(typeof(TBody)))
            {
                serializedBodyAsString = (body as IJsonSerializable).ToJson();
            }
            else
            {
                serializedBodyAsString = JsonConvert.SerializeObject(body);
            }
            
            byte[] postDataBytes =  Encoding.UTF8.GetBytes(serializedBodyAsString);
            return new RequestBuilder(path, serializationHeaders, HttpMethod.Put, postDataBytes);
        }

        /// <summary>
        /// Traced cases: a DELETE becomes a POST with the same body and an X-HTTP-Method-Override
        /// header set to the method's ToString() upper-cased; a POST is copied unchanged; a GET
        /// stays GET unless convertGet is true, in which case it is wrapped the same way.
        /// </summary>
        public RequestBuilder ToOverloadedPost(bool convertGet = false)
        {
            if (convertGet == true || this.Method != HttpMethod.Get)
            {
                if (this.Method != HttpMethod.Post)
                {
                    // Copies the headers into a new dictionary so that adding the override header
                    // never touches the source, which may be one of the shared static sets.
                    Dictionary<string, string> overLoadedHeaders = new Dictionary<string, string>();
                    foreach (var header in this.Headers)
                    {
                        overLoadedHeaders.Add(header.Key, header.Value);
                    }
                    overLoadedHeaders.Add(HTTP_METHOD_OVERRIDE_HEADER, this.Method.ToString().ToUpper());
                    return new RequestBuilder(this.Uri, overLoadedHeaders, HttpMethod.Post, this.PostData) { Initiated = this.Initiated };
                }
            }
            return new RequestBuilder(this.Uri, this.Headers, this.Method, this.PostData) { Initiated = this.Initiated };
        }

        public RequestBuilder ToUnityCompliant()
        {
            // Passing true means every non-POST verb, GET included, comes back as a POST.
            RequestBuilder overloadedBuilder = ToOverloadedPost(true);
            if (overloadedBuilder.Method == HttpMethod.Get && overloadedBuilder.PostData != null)
            {
                return new RequestBuilder(overloadedBuilder.Uri, overloadedBuilder.Headers, overloadedBuilder.Method, null) { Initiated = overloadedBuilder.Initiated };
            }
            else if (overloadedBuilder.Method == HttpMethod.Post && (overloadedBuilder.PostData == null || overloadedBuilder.PostData.Length == 0))
            {
                // Example: Delete(uri).ToUnityCompliant() yields a POST with the override header
                // set from DELETE, and because its body is null it gets the dummy byte.
                return new RequestBuilder(overloadedBuilder.Uri, overloadedBuilder.Headers, overloadedBuilder.Method, DUMMY_POST_DATA) { Initiated = overloadedBuilder.Initiated };
            }
            return overloadedBuilder;
        }

        /// <summary>
        /// Keeps the original verb and adds no override header; only a POST with a null or empty
        /// body is padded, and everything else is copied as is.
        /// </summary>
        public RequestBuilder ToUniWebCompliant()
        {
            if (this.Method == HttpMethod.Post && (this.PostData == null || this.PostData.Length == 0))
            {
                return new RequestBuilder(this.Uri, this.Headers, this.Method, DUMMY_POST_DATA) { Initiated = this.Initiated };
            }
            return new RequestBuilder(this.Uri, this.Headers, this.Method, this.PostData) { Initiated = this.Initiated };
        }
    }

    public static class HashtableExtensions
    {
        /// <summary>
        /// Builds a new dictionary from lhs, then adds only the rhs entries whose key is absent, so
        /// lhs wins; neither input is changed. Keys compare with the default case-sensitive
        /// comparer, so "content-type" and "Content-Type" would both survive.
        /// </summary>
        public static IDictionary<string, string> SupplementedBy(this IDictionary<string, string> lhs, IDictionary<string, string> rhs)
        {
            Dictionary<string, string> installVars = new Dictionary<string, string>();

            foreach (var entry in lhs)
            {
                installVars.Add(entry.Key, entry.Value);
            }
                
            foreach (var entry in rhs)
            {
                if (!installVars.ContainsKey(entry.Key))
                {
                    installVars.Add(entry.Key, entry.Value);
                }
            }
            return installVars;
        }
    }
}
