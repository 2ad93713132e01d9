using System;
using System.Text;
using System.IO;
using DorveRo.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;

namespace GameEngine2
{
    /// <summary>
    /// The code that parses JSON and converts to the mock game defined classes
    /// should live here in some fashion. The transaction should be changed to be specific
    /// to each type of call in the future
    /// 
    /// Now - it should utilize the New ComponentModel to preform its deserialization
    /// </summary>
    public class GE2Transaction : Transaction{

        /// <summary>
        /// Set before parsing starts, so a parse that throws is not retried on the next call.
        /// </summary>
        public bool hasDeserialized = false;

        // Constructors

        public GE2Transaction(RequestBuilder request, CustomRecoveryDelegate customRecovery = null )
            : base(request, customRecovery, true)
        {
        }
        
        /// <summary>
        /// Pushes the response body into the game model at most once. Later calls return true
        /// without parsing again. A null body is marked as processed and counts as success.
        /// </summary>
        public bool processResponse() {
            if (hasDeserialized == false) {
                Trace.Write("start", "perf/Network/Deserialize");
                // Get the response body once. If we have no response body (possible?) don't process the response.            
                byte[] body = GetResponseBody();
                if (body != null) {
                    hasDeserialized = true;

                    // Parse the response body. If the JSON is invalid an exception will be thrown.
                    var jResponse = JToken.Parse(Encoding.UTF8.GetString(body));
                    
                    // See if there is a 'Context'
                    var jsonContext = new Transaction.JsonPathQueryable(jResponse);

                    // The parsed token is handed in through the serializer's StreamingContext, so
                    // converters can query the whole response by path during deserialization.
                    var contextSettings = new JsonSerializerSettings
                    {
                        Context = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Other, jsonContext)
                    };

                    JsonSerializer serializer = JsonSerializer.Create(contextSettings);
                    

                    // The body is parsed a second time from the raw bytes as a JObject. A JSON
                    // array or other top-level non-object throws here.
                    using (JsonTextReader reader = new JsonTextReader(new StreamReader(new MemoryStream(body), Encoding.UTF8)))
                    {                            
                        //Attempt the deserialize using the Begin/End pattern
                        GE2GameManager.GetInstance().GameModel.ComponentModel.BeginDeserialize(JObject.Load(reader), serializer);

                    }                
                }
                else {
                    hasDeserialized = true;
                }
            }
            else {
                return true;
            }
            return hasDeserialized;
        }
    }

    /// <summary>
    /// The Template subclass for GE2Transaction
    /// preserves type information of the Response Type,
    /// but is able to be collected into Generic Lists
    /// of the base type
    /// </summary>
    public sealed class GE2Transaction<TResponse> : GE2Transaction where TResponse : new()
    {
        private TResponse response;

        public GE2Transaction( RequestBuilder request, CustomRecoveryDelegate customRecovery = null )
            : base(request, customRecovery)
        {
        }

        public TResponse Response
        {
            get
            {
                // For a reference-type TResponse the result is cached after the first non-null
                // read. A value type is never null, so it is fetched again on every access.
                if (response == null)
                {
                    response = GetResponse<TResponse>();
                }
                return response;
            }
        }

        public override bool Success
        {
            get
            {
                // The && short-circuits, so the response is processed into the model only for a
                // successful JSON response, and a processing failure shows up as Success being
                // false.
                return base.Success && IsResponseJson() && processResponse();
            }
        }
    }
}
