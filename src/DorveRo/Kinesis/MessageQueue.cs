/*
 * Holds newline-terminated records in one string in local storage, newest first, and pushes them
 * to a remote store in batches. Add prepends each record and sends at once when the text grows
 * past the batch size; SendQueue does the same on demand. Only one upload runs at a time. The
 * remote callback reports how many characters were accepted, and that many are cut from the end of
 * the stored text.
 */
using System;
using System.Diagnostics;

using UnityEngine;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.KinesisFirehose;
using DorveRo.Network;


namespace DorveRo.Kinesis {
    /// <summary>
    /// Keeps a persistent storage of the records and sends them in batches to reduce the number of http calls.
    /// </summary>
    public class MessageQueue {

        #region Constructors

        public MessageQueue(int batchSize, int maxStorage, ILocalStorage localStorage, IRemoteStore remote) {
            this.batchSize = batchSize;
            this.remote = remote;
            this.maxStorage = maxStorage;
            this.localStorage = localStorage;
        }

        #endregion

        #region Public Methods

        public bool Add(string record) {
            if (string.IsNullOrEmpty(record)) {
                Trace.TraceWarning("Null or empty record received");
                return false;
            }

            // Records must end with a newline because Trim cuts the stored text only at newline
            // boundaries.
            char lastCharacter = record[record.Length - 1];
            if (lastCharacter != '\n') {
                Trace.TraceWarning("Record does not end with newline");
                return false;
            }

            if (record.Length > this.maxStorage) {
                Trace.TraceWarning("Record too large: {0}", record);
                return false;
            }

            string allData;
            // New records go in front, so the oldest records sit at the end and are the ones Trim
            // drops. Nothing is trimmed while an upload runs, so the text being sent stays intact
            // as the suffix that the completion callback removes by length.
            if (!this.isSendingMessages) {
                allData = record + this.Trim(this.localStorage.Data, this.maxStorage - record.Length);
            } else {
                allData = record + this.localStorage.Data;
            }

            this.localStorage.Data = allData;
            // Example: with a batch size of 16384, a record that brings the text to 16385
            // characters starts a send at once.
            if (allData.Length > this.batchSize) {
                this.SendQueue();
            }

            return true;
        }

        public void SendQueue() {
			PSLog.Log("MessageQueue SendQueue isSendingMessages: "+ isSendingMessages,false, false);

            if (this.isSendingMessages) {
                return;
            }

            // Trimming happens here, and in Add when no upload is running, so the text sent holds
            // at most maxStorage characters.
            this.localStorage.Data = this.Trim(this.localStorage.Data, this.maxStorage);
            this.SendMessages(this.localStorage.Data);
        }

		private void SendMessages(string messages) {

			PSLog.Log("MessageQueue SendMessages: "+ String.IsNullOrEmpty(messages),false, false);
			if (string.IsNullOrEmpty(messages)) {
                return;
            }


            if (this.isSendingMessages) {
                Trace.TraceInformation("Attempted to send message to KinesisFirehose while another request is in progress. Doing nothing...");
                return;
            }

            this.isSendingMessages = true;
            Trace.TraceInformation("Sending {0} bytes to KinesisFirehose", messages.Length);
            this.remote.Store(messages, (count) => {
				PSLog.Log("Remote Store Kinesis: "+ messages.Length,false, false);
                if (count > 0) {
                    string data = this.localStorage.Data;
                    // The sent text is the suffix of storage because records added meanwhile were
                    // prepended, so removing count characters from the end drops exactly the sent
                    // part; if storage is shorter than count, nothing is removed.
                    int remainder = data.Length - count;

					if (remainder >= 0) {
						data = data.Substring(0, remainder);
						this.localStorage.Data = data;
                    }
                }

                // Cleared on success and failure alike; a failed send leaves the data in storage
                // for the next SendQueue call.
                this.isSendingMessages = false;
            });
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Keeps the front (newest) records and cuts back to a newline so whole records are dropped
        /// from the end. With 15 characters and maxSize 10, at most the first 10 characters are kept.
        /// </summary>
        private string Trim(string records, int maxSize) {
            if (string.IsNullOrEmpty(records)) {
                return string.Empty;
            }

            // length indexes the last character. Each pass steps back past the current character
            // and then to the previous newline, until that index is below maxSize, so the result
            // ends on a newline; if no newline is found, the result is empty.
            int length = records.Length - 1;
            if (length < maxSize) {
                return records;
            }

            Trace.TraceWarning("Kinesis record storage limit reached - removing old records");
            while (length >= maxSize) {
                length--;

                while (length >= 0 && records[length] != '\n') {
                    length--;
                }
            }

            return records.Substring(0, length + 1);
        }

        #endregion
        #region Local Variables

        private int batchSize;
        private int maxStorage;
        private IRemoteStore remote;
		private ILocalStorage localStorage;
		private bool _isSendingMessages = false;
		private bool isSendingMessages{
			set{
				PSLog.Log("isSendingMessages set: "+ value,false, false);
			_isSendingMessages = value;
			}
			get{
				return _isSendingMessages;}
        }

        #endregion
    }

}
