/*
 * A read-only view of a Facebook app request: sender and recipient ids and names, the message, the
 * time and the attached request data.
 */
using System;

namespace DorveRo.Social
{
    internal interface IFBAppRequest
    {
        string RequestId { get; }
        string Message { get; }
        long FromId { get; }
        string FromName { get; }
        long ToId { get; }
        string ToName { get; }
        DateTime RequestDateTime { get; }
        FBRequestData RequestData { get; }
    }
}
