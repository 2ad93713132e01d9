using System;

namespace DorveRo.Network
{
    /// <summary>
    /// Treats Get, Put and Delete as idempotent and every other HttpMethod value as not, telling
    /// callers which requests may be repeated.
    /// </summary>
    public static class HttpMethodExtensions
    {
        public static Boolean IsIdempotent(this HttpMethod method)
        {
            switch (method)
            {
                case HttpMethod.Get:
                case HttpMethod.Put:
                case HttpMethod.Delete:
                    return true;
            }

            return false;
        }
    }
}
