/*
 * Reports errors and named events, each with an optional string-to-string properties dictionary
 * that defaults to null.
 */
using System;
using System.Collections.Generic;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IDiagnosticsService
    {
        void TrackError(Exception exception, IDictionary<string, string> properties = null);

        void TrackEvent(string eventName, IDictionary<string, string> properties = null);
    }
}
