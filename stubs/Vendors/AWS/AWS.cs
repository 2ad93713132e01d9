// Stand-in for the AWS Mobile SDK for Unity (Amazon, Amazon.Runtime, Amazon.CognitoIdentity,
// Amazon.KinesisFirehose): no AWS account is reached. PutRecordAsync appends the record's data to a local
// file, <VendorStandIns.VendorLog.RecordFolder>/firehose-<delivery stream>.log, and answers success with a new
// record id on the next frame (an exception result when the request is incomplete).
using System;
using System.IO;
using System.Text;
using Amazon.Runtime;
using Amazon.KinesisFirehose.Model;
using UnityEngine;
using VendorStandIns;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1", "US East (Virginia)");
        public static readonly RegionEndpoint USWest2 = new RegionEndpoint("us-west-2", "US West (Oregon)");

        private RegionEndpoint(string systemName, string displayName)
        {
            SystemName = systemName;
            DisplayName = displayName;
        }

        public string SystemName { get; private set; }
        public string DisplayName { get; private set; }

        public override string ToString()
        {
            return DisplayName + " (" + SystemName + ")";
        }
    }

    /// <summary>Hooks the SDK to the game's main thread (a no-op here: the stand-in answers on the frame loop).</summary>
    public class UnityInitializer
    {
        public static void AttachToGameObject(GameObject gameObject)
        {
            VendorLog.Write("AWS", "attached to " + (gameObject != null ? gameObject.name : "null"));
        }
    }
}

namespace Amazon.Runtime
{
    /// <summary>
    /// Empty in this stub, whereas the SDK's class declares the members that yield the keys used
    /// for signing requests.
    /// </summary>
    public abstract class AWSCredentials
    {
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject)
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse;

    public abstract class AmazonWebServiceRequest
    {
    }

    public class AmazonWebServiceResponse
    {
    }

    public class AmazonServiceResult<TRequest, TResponse>
        where TRequest : AmazonWebServiceRequest
        where TResponse : AmazonWebServiceResponse
    {
        public AmazonServiceResult(TRequest request, TResponse response, Exception exception)
        {
            Request = request;
            Response = response;
            Exception = exception;
        }

        public TRequest Request { get; internal set; }
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}

namespace Amazon.CognitoIdentity
{
    /// <summary>Credentials of an identity pool; the stand-in signs nothing, it keeps the pool and region.</summary>
    public class CognitoAWSCredentials : AWSCredentials
    {
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
        {
            IdentityPoolId = identityPoolId;
            Region = region;
        }

        public string IdentityPoolId { get; private set; }
        public RegionEndpoint Region { get; private set; }
    }
}

namespace Amazon.KinesisFirehose
{
    public class AmazonKinesisFirehoseClient
    {
        private static readonly object gate = new object();
        /// <summary>
        /// Stored but never read, unlike the SDK's client, which signs each request with these
        /// credentials; the region likewise only appears in the log line rather than choosing an
        /// endpoint.
        /// </summary>
        private readonly AWSCredentials credentials;
        private readonly RegionEndpoint region;

        public AmazonKinesisFirehoseClient(AWSCredentials credentials, RegionEndpoint region)
        {
            this.credentials = credentials;
            this.region = region;
        }

        /// <summary>The local file that keeps the records sent to a delivery stream.</summary>
        public static string RecordFile(string deliveryStreamName)
        {
            return Path.Combine(VendorLog.RecordFolder, "firehose-" + deliveryStreamName + ".log");
        }

        public void PutRecordAsync(PutRecordRequest request, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback)
        {
            AmazonServiceResult<PutRecordRequest, PutRecordResponse> result;
            try
            {
                if (request == null)
                    throw new ArgumentNullException("request");
                if (string.IsNullOrEmpty(request.DeliveryStreamName))
                    throw new ArgumentException("1 validation error detected: Value null at 'deliveryStreamName' failed to satisfy constraint: Member must not be null");
                if (request.Record == null || request.Record.Data == null)
                    throw new ArgumentException("1 validation error detected: Value null at 'record' failed to satisfy constraint: Member must not be null");
                // read now: the caller may close the stream once it has its answer
                string data = Encoding.UTF8.GetString(request.Record.Data.ToArray());
                lock (gate)
                {
                    Directory.CreateDirectory(VendorLog.RecordFolder);
                    File.AppendAllText(RecordFile(request.DeliveryStreamName), data.EndsWith("\n") ? data : data + "\n");
                }
                VendorLog.Write("AWS", "Firehose " + request.DeliveryStreamName + " (" + region.SystemName + "): " + data.Length + " characters kept");
                var response = new PutRecordResponse { RecordId = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N") };
                result = new AmazonServiceResult<PutRecordRequest, PutRecordResponse>(request, response, null);
            }
            catch (Exception e)
            {
                result = new AmazonServiceResult<PutRecordRequest, PutRecordResponse>(request, null, e);
            }
            VendorDispatcher.Post(() =>
            {
                if (callback != null)
                    callback(result);
            });
        }
    }
}

namespace Amazon.KinesisFirehose.Model
{
    public class PutRecordRequest : AmazonWebServiceRequest
    {
        public string DeliveryStreamName { get; set; }
        public Record Record { get; set; }
    }

    public class Record
    {
        public MemoryStream Data { get; set; }
    }

    public class PutRecordResponse : AmazonWebServiceResponse
    {
        public string RecordId { get; set; }
    }
}
