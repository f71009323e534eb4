/*
 * Prism event published with the HTTP status code of a failed API request, wrapped in read-only
 * event arguments.
 */
using System;
using System.Net;
using Prism.Events;

namespace CybeTra.Core.Models.Events
{
    public class ApiRequestFailureEvent : PubSubEvent<ApiRequestFailureEventArgs>
    { }

    public class ApiRequestFailureEventArgs : System.EventArgs
    {
        public ApiRequestFailureEventArgs(HttpStatusCode requestStatusCode)
        {
            RequestStatusCode = requestStatusCode;
        }

        public HttpStatusCode RequestStatusCode { get; }
    }
}
