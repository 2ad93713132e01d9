/*
 * Contract for a record sender. Initialize takes an identity pool, a stream name, two regions and
 * a host GameObject. Parameters are registered either as fixed values or as Func callbacks read
 * later, records are built with BuildRecord, and SendRecords runs as a coroutine at a given
 * interval.
 */
using System;
using System.Collections;
using Amazon;
using UnityEngine;

namespace DorveRo.Kinesis
{
    public interface IKinesis
    {
        void Initialize(string identityPoolId, string streamName,
            RegionEndpoint cognitoRegion, RegionEndpoint firehoseRegion,
            GameObject gameObject);

        void AddStaticParameter(string name, object value);
        void AddDynamicParameter(string name, Func<object> getValue);
        void RemoveParameter(string name);

        IKinesisRecord BuildRecord();
        IEnumerator SendRecords(float intervalSeconds);
    }
}
