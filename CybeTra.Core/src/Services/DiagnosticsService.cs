/*
 * Sends diagnostics to two sinks: errors and named events go both to Application Insights through
 * the injected TelemetryClient and to Sentry. Before anything reaches Application Insights,
 * AddCustomData stamps the property bag with the user id read from secure storage, the app version
 * resolved from the container and the session id from the session manager, unless the caller
 * already supplied a UserId. The userId field holds the last value read from storage.
 */
using System;
using System.Collections.Generic;
using Microsoft.ApplicationInsights;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using CybeTra.Core.Managers.Interfaces;
using Acr.UserDialogs;
using CybeTra.Core.Services.Interfaces;
using Mopups.Pages;
using Prism.Navigation;
using Prism.Events;
using Prism.Common;
using Mopups.Services;
using Prism.Ioc;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using Refit;
using Sentry;
using System.Net.Http;
using Sentry.Protocol;
using Common.Phenomena;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;
using Akavache;
using System.Reactive.Subjects;
using System.Reactive.Linq;

namespace CybeTra.Core.Services
{
    public class DiagnosticsService : IDiagnosticsService
    {
        private readonly TelemetryClient _telemetryClient;
        private readonly ISessionManager sessionManager;
        /// <summary>
        /// Last user id read from secure storage; every RetrieveUserId call overwrites it.
        /// </summary>
        private string userId;

        public DiagnosticsService(TelemetryClient telemetryClient, ISessionManager sessionManager)
        {
            _telemetryClient = telemetryClient;
            this.sessionManager = sessionManager;
        }

        public void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            // Only Application Insights receives the enriched properties; Sentry gets the bare
            // exception.
            _telemetryClient.TrackException(exception, AddCustomData(properties));
            SentrySdk.CaptureException(exception);
        }


        public void TrackEvent(string eventName, IDictionary<string, string> properties = null)
        {
            // Blank or whitespace names are dropped silently, so neither sink records anything.
            if (string.IsNullOrWhiteSpace(eventName))
            {
                return;
            }

            var data = AddCustomData(properties);
            _telemetryClient.TrackEvent(eventName, data)
;
            // Each property becomes a finished child span whose operation is the key and whose
            // description is the value, e.g. {"UserId":"u1"} yields one child span "UserId"/"u1";
            // the parent transaction is finished last.
            var transaction = SentrySdk.StartTransaction(eventName, "custom-event");
            if (data != null)
                foreach (var prop in data)
                {
                    var child = transaction.StartChild(prop.Key, prop.Value);
                    child.Finish();
                }
            transaction.Finish();
        }

        private IDictionary<string, string> AddCustomData(IDictionary<string, string> properties)
        {
            //If UserId has already been provided, return without adding user-Id, App-version and SessionId again
            if (properties != null && properties.ContainsKey("UserId"))
            {
                return properties;
            }

            properties ??= new Dictionary<string, string>();
            var userIdKeyVal = new KeyValuePair<string, string>("UserId", RetrieveUserId());
            properties.Add(userIdKeyVal);
            var versionKeyVal = new KeyValuePair<string, string>("AppVersion", RetrieveAppVersion());
            properties.Add(versionKeyVal);
            var sessionIdVal = new KeyValuePair<string, string>("SessionId", sessionManager.SessionId);
            properties.Add(sessionIdVal);

            return properties;
        }

        private string RetrieveUserId()
        {
            //For some unknown reason trying to use Secure Storage on UWP crashes the app, returning null for now
            if (DeviceInfo.Platform == DevicePlatform.UWP)
            {
                return null;
            }

            // Blocks on the async read and yields whatever storage holds for the key, possibly
            // null.
            var storageUserId = SecureStorage.GetAsync("UserId").Result;

            if (storageUserId != userId)
            {
                userId = storageUserId;
            }

            return userId;
        }

        private static string RetrieveAppVersion()
        {
            // Resolved from the Prism container on every call rather than injected.
            var versionService = ContainerLocator.Container.Resolve<IVersionService>();
            return versionService.CurrentVersion;
        }
    }
}
