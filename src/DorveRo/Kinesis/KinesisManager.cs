/*
 * Collects analytics records as single-line JSON objects and ships them to an Amazon Kinesis
 * Firehose delivery stream. Callers get a record builder from the shared instance, add key/value
 * pairs and call Send. Serialization then appends every dynamic parameter, evaluated at that
 * moment, and every static parameter, serialized when it was registered. PutRecord hands the
 * newline-terminated text to a MessageQueue that persists and batches it. The queue later calls
 * back into Store, which uploads the batch as one Firehose record using Cognito credentials.
 * Initialize must run before any record is queued, and SendRecords must run as a coroutine for
 * timed flushing.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Amazon;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.KinesisFirehose;
using Amazon.KinesisFirehose.Model;

using DorveRo.Network;

namespace DorveRo.Kinesis {
    public class KinesisManager : IKinesis, IRemoteStore {

        /// <summary>
        /// Builds a single record and serializes it to Json together with the static and dynamic parameters.
        /// </summary>
        private class KinesisRecord : IKinesisRecord {
            #region Constructors

            /// <summary>
            /// The builder starts with the opening brace, and started stays false until the first
            /// pair is written, so a comma is only emitted between pairs.
            /// </summary>
            public KinesisRecord(KinesisManager manager) {
                this.jsonRecord = new StringBuilder("{");
                this.manager = manager;
            }

            #endregion

            #region Public Methods

            public void Add(string key, object value) {
                // ToString nulls jsonRecord, so a record is frozen once serialized and any later
                // Add throws.
                if (this.jsonRecord == null) {
                    throw new InvalidOperationException("Cannot add parameters after serializing the record.");
                }

                if (string.IsNullOrEmpty(key)) {
                    throw new ArgumentException("Key cannot be null");
                }

                // Keys are compared in their quoted, escaped form, which is the form the parameter
                // dictionaries store, so a key that clashes with a static or dynamic parameter is
                // rejected instead of becoming a duplicate JSON member.
                string escapedKey = KinesisManager.GetQuotedEscaped(key);
                if (this.manager.staticParameters.ContainsKey(escapedKey) || this.manager.dynamicParameters.ContainsKey(escapedKey)) {
                    throw new ArgumentException("The key " + escapedKey + " already exists as static parameter");
                }

                if (this.started) {
                    this.jsonRecord.Append(",");
                } else {
                    this.started = true;
                }

                this.jsonRecord.Append(escapedKey);
                this.jsonRecord.Append(":");
                KinesisManager.AppendValueFromType(value, this.jsonRecord);
            }

            public void Send() {
                // Serializes the record, or reuses the cached text, and queues it; before
                // Initialize, PutRecord drops the record.
                this.manager.PutRecord(this.ToString());
            }

            public override string ToString() {
                // Repeated calls return the cached text, so calling Send after ToString does not
                // append the parameters twice.
                if (this.serialized != null) {
                    return this.serialized;
                }

                foreach (KeyValuePair<string, Func<object>> pair in this.manager.dynamicParameters) {
                    object value = null;
                    try {
                        // Dynamic values are computed at serialization time; a getter that throws
                        // is logged and its key is left out of this record instead of aborting it.
                        value = pair.Value();
                    } catch (Exception e) {
                        Trace.TraceError("Exception evaluating dynamic parameter for {0}: {1}", pair.Key, e);
                        continue;
                    }

                    if (this.started) {
                        this.jsonRecord.Append(",");
                    } else {
                        this.started = true;
                    }

                    this.jsonRecord.Append(pair.Key);
                    this.jsonRecord.Append(":");
                    KinesisManager.AppendValueFromType(value, this.jsonRecord);
                }

                // Static values were serialized when registered, so they are appended verbatim.
                // Example: Add("lvl", 3) with a static "os" of "ios" and no dynamic parameters
                // yields {"lvl":3,"os":"ios"} followed by a newline.
                foreach (KeyValuePair<string, string> pair in this.manager.staticParameters) {
                    if (this.started) {
                        this.jsonRecord.Append(",");
                    } else {
                        this.started = true;
                    }

                    this.jsonRecord.Append(pair.Key);
                    this.jsonRecord.Append(":");
                    this.jsonRecord.Append(pair.Value);
                }

                this.jsonRecord.Append("}");
                // The trailing newline separates records in a batched upload, and MessageQueue.Add
                // rejects any record without it.
                this.jsonRecord.Append('\n');
                this.serialized = this.jsonRecord.ToString();
                this.jsonRecord = null;
                return this.serialized;
            }

            #endregion

            #region Private Variables

            private bool started;
            private KinesisManager manager;
            private StringBuilder jsonRecord;
            private string serialized;

            #endregion

        }

        #region Constructors
        private KinesisManager() {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Created lazily on first access; on WebGL no instance is created and this returns null,
        /// so callers must check the result.
        /// </summary>
        public static IKinesis Instance {
            get {
                if (instance == null) {
                    PlatformType platform = AuthenticationUtils.ClientPlatform;
                    if (platform != PlatformType.WebGL) {
                        instance = new KinesisManager();
                    }
                }

                return instance;
            }
        }

		#endregion
        #region Public Methods

		public void Initialize(
			String identityPoolId,
			String streamName,
			RegionEndpoint cognitoRegion,
			RegionEndpoint firehoseRegion,
			GameObject gameObject)
		{
			if (string.IsNullOrEmpty(identityPoolId)) {
				throw new ArgumentNullException("identityPoolId");
			}

			if (string.IsNullOrEmpty(streamName)) {
				throw new ArgumentNullException("streamName");
			}

			if (cognitoRegion == null) {
				throw new ArgumentNullException("cognitoRegion");
			}

			if (firehoseRegion == null) {
				throw new ArgumentNullException("firehoseRegion");
			}

			if (gameObject == null) {
				throw new ArgumentNullException("gameObject");
			}

            PSLog.Log("Kinesis Paramaters Available", false, false);
			// Text longer than 16384 characters is flushed at once, and at most 262144 characters
			// are kept in PlayerPrefs; this manager is the queue's remote store.
			this.messageQueue = new MessageQueue(BatchSize, MaxStorage, new PersistentStorage(), this);
			this.streamName = streamName;

			UnityInitializer.AttachToGameObject(gameObject);
            
            // The client is assigned last because PutRecord treats a non-null firehoseClient as
            // the sign that initialization finished and the queue exists.
            this.firehoseClient = new AmazonKinesisFirehoseClient(new CognitoAWSCredentials(identityPoolId, cognitoRegion), firehoseRegion);
		}
		public IEnumerator SendRecords(float intervalSeconds) {
            
			PSLog.Log("Kinesis Send Records", false, false);
			// Never ends by itself, so it must be started with StartCoroutine and stopped by its
			// owner; each pass tries to flush whatever the queue holds, then waits
			// intervalSeconds.
			while (true) {
				this.messageQueue.SendQueue();
				yield return new WaitForSeconds(intervalSeconds);
			}
		}

		#region Add Parametes
		public void AddStaticParameter(string name, object value) {
			// A name can be static or dynamic but not both. The value is serialized once here, so
			// later changes to the object do not appear in records, and adding the same name again
			// replaces the stored value.
			string escapedKey = KinesisManager.GetQuotedEscaped(name);
			if (this.dynamicParameters.ContainsKey(escapedKey)) {
				throw new ArgumentException("The key " + name + " has already been added as a dynamic parameter.");
			}

			string serialized = KinesisManager.GetValueFromType(value);
			if (!this.staticParameters.ContainsKey(escapedKey)) {
				this.staticParameters.Add(escapedKey, serialized);
			} else {
				this.staticParameters[escapedKey] = serialized;
			}
		}
		public void AddDynamicParameter(string name, Func<object> getValue) {
			// The getter is stored rather than called, so it runs once for each record
			// serialization; adding a name again replaces its getter.
			string escapedKey = KinesisManager.GetQuotedEscaped(name);
			if (this.staticParameters.ContainsKey(escapedKey)) {
				throw new ArgumentException("The key " + name + " has already been added as a static parameter.");
			}

			if (!this.dynamicParameters.ContainsKey(escapedKey)) {
				this.dynamicParameters.Add(escapedKey, getValue);
			} else {
				this.dynamicParameters[escapedKey] = getValue;
			}
		}
		public void RemoveParameter(string name) {
			string escapedKey = KinesisManager.GetQuotedEscaped(name);
			// Removes the name from whichever dictionary holds it; an unknown name is ignored.
			if (this.staticParameters.ContainsKey(escapedKey)) {
				this.staticParameters.Remove(escapedKey);
			} else {
				if (this.dynamicParameters.ContainsKey(escapedKey)) {
					this.dynamicParameters.Remove(escapedKey);
				}
			}
		}
		#endregion
        #region Create and Adding a record 
        public IKinesisRecord BuildRecord() {
			return new KinesisRecord(this);
		}

		private void PutRecord(String record) {
			// Records built before Initialize are logged and discarded rather than queued.
			if (this.firehoseClient == null) {
				Trace.TraceWarning("Attemping to log Kinesis record before initialization - aborting");
				return;
			}

			this.messageQueue.Add(record);
		}
		#endregion

		#region Interface IRemoteStore
		public void Store(string records, Action<int> onComplete) {
			PSLog.Log("Kinesis Store: "+ records, false, false);
			// The whole batch, made of several newline-separated JSON objects, is sent as a single
			// Firehose record.
			MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(records));
			var request = new PutRecordRequest {
				Record = new Record {
					Data = memoryStream
				},
				DeliveryStreamName = this.streamName
			};
			
            // The callback reports how many characters were delivered: records.Length when
            // Firehose returns a record id, and 0 otherwise. MessageQueue uses that count to cut
            // the sent text from storage, so a 0 keeps the text for a later retry.
            this.firehoseClient.PutRecordAsync(request, (AmazonServiceResult<PutRecordRequest, PutRecordResponse> responseObject) => {
				memoryStream.Dispose();
				if (responseObject.Exception != null) {
					Trace.TraceError(responseObject.Exception.ToString());
					onComplete(0);
					return;
				} else {
					if(responseObject.Response != null) {
						if(!string.IsNullOrEmpty(responseObject.Response.RecordId)) {
							Trace.TraceInformation ("Successfully put record with record id '{0}'.", responseObject.Response.RecordId);
							onComplete(records.Length);
							return;
						} else {
							Trace.TraceInformation("No record id received from Kinesis.", responseObject.Response.RecordId);
							onComplete(0);
							return;
						}
					}
					else {
						Trace.TraceInformation("Kinesis response is null.");
						onComplete(0);
						return;
					}
				}
			});
		}
		#endregion
        #endregion
        #region Auxiliary methods
        private static string GetValueFromType(object value) {
            StringBuilder result = new StringBuilder();
            KinesisManager.AppendValueFromType(value, result);
            return result.ToString();
        }

        private static void AppendValueFromType(object value, StringBuilder builder) {
            // Null becomes an empty JSON string. Numeric types are written unquoted in invariant
            // culture, so 1.5 stays 1.5 in any locale. Everything else, including bool, is written
            // as its quoted and escaped ToString, so true becomes "True".
            if (value == null) {
                builder.Append("\"\"");
            } else if (IsNumber(value)) {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            } else {
                KinesisManager.AppendQuotedEscaped(value.ToString(), builder);
            }
        }

        public static bool IsNumber(object value) {
            return value is sbyte
                || value is byte
                || value is short
                || value is ushort
                || value is int
                || value is uint
                || value is long
                || value is ulong
                || value is float
                || value is double
                || value is decimal;
        }

        private static string GetQuotedEscaped(string value) {
            StringBuilder result = new StringBuilder();
            KinesisManager.AppendQuotedEscaped(value, result);
            return result.ToString();
        }

        private static void AppendQuotedEscaped(string text, StringBuilder builder) {
            builder.Append("\"");
            KinesisManager.AppendEscaped(text, builder);
            builder.Append("\"");
        }

        private static void AppendEscaped(string text, StringBuilder builder) {
            foreach (char c in text) {
                // Quote, backslash and slash get a backslash prefix, and the five control
                // characters are written as letter escapes, so a tab becomes \t; every other
                // character is copied unchanged.
                if (c == '"' || c == '\\' || c == '/' || c == '\b' || c == '\f' || c == '\n' || c == '\r' || c == '\t') {
                    builder.Append('\\');
                }

                builder.Append(c == '\b' ? 'b' : c == '\f' ? 'f' : c == '\n' ? 'n' : c == '\r' ? 'r' : c == '\t' ? 't' : c);
            }
        }

		#endregion

		#region Private Variables

		/// <summary>
		/// These are character counts, not bytes: the stored length that triggers an immediate
		/// send, and the cap on persisted data.
		/// </summary>
		private const int BatchSize = 16384;
		private const int MaxStorage = 262144;
		private static IKinesis instance;
		private MessageQueue messageQueue;
		private AmazonKinesisFirehoseClient firehoseClient;
		/// <summary>
		/// Both dictionaries are keyed by the quoted, escaped name, which is written straight into
		/// the JSON.
		/// </summary>
		private Dictionary<string, string> staticParameters = new Dictionary<string, string>();
		private Dictionary<string, Func<object>> dynamicParameters = new Dictionary<string, Func<object>>();
		private string streamName;

		#endregion
	}
}
