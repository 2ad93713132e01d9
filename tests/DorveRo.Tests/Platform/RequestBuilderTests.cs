/*
 * Checks ToUnityCompliant on built requests, with no network involved. PUT and DELETE become POSTs
 * that name their verb in X-HTTP-Method-Override, while a POST stays a POST with no override. The
 * constructor only resets the PlayerLoop.
 */
using System;
using System.Text;
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;
using Xunit;

namespace DorveRo.Tests.Platform
{
    public class RequestBuilderTests
    {
        public RequestBuilderTests()
        {
            PlayerLoop.Reset();
        }

        [Fact]
        public void UnityCompliant_PutAndDeleteBecomePostsNamingTheirVerb_EmptyBodiesPadded()
        {
            // The PUT's JSON body survives the rewrite; the DELETE and the POST have no body, so
            // both come out as the single byte 0x20.
            RequestBuilder put = RequestBuilder.Put(new Uri("users/device", UriKind.Relative), new DeviceAccountId { DeviceId = "d1" }).ToUnityCompliant();
            RequestBuilder delete = RequestBuilder.Delete(new Uri("rewards/purchased/3", UriKind.Relative)).ToUnityCompliant();
            RequestBuilder post = RequestBuilder.Post(new Uri("hourlybonus/collect", UriKind.Relative)).ToUnityCompliant();

            Assert.Equal(HttpMethod.Post, put.Method);
            Assert.Equal("PUT", put.Headers["X-HTTP-Method-Override"]);
            Assert.Contains("\"DeviceId\":\"d1\"", Encoding.UTF8.GetString(put.PostData));
            Assert.Equal(HttpMethod.Post, delete.Method);
            Assert.Equal("DELETE", delete.Headers["X-HTTP-Method-Override"]);
            // WWW sends a request without a body as a GET: every POST carries at least one byte.
            Assert.Equal(new byte[] { 0x20 }, delete.PostData);
            Assert.False(post.Headers.ContainsKey("X-HTTP-Method-Override"));
            Assert.Equal(new byte[] { 0x20 }, post.PostData);
        }
    }
}
