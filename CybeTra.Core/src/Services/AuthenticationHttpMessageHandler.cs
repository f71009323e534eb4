/*
 * A delegating HTTP handler that stamps each request with an x-api-key header and a bearer token
 * from IAuthenticationCacheService, refreshing the token first when none is cached. On a 401 it
 * drops the token, refreshes and resends the same request through itself, counting 401s per
 * request path to stop the loop. Refresh outcomes are published as Prism events, and the injected
 * native handler does the actual sending.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Prism.Events;
using CybeTra.Core.Models.Events;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class AuthenticationHttpMessageHandler : DelegatingHandler, IAuthenticationHttpMessageHandler
    {
        #region Constants

        private const int MaxNumberOfUnauthorisedRetries = 3;

        #endregion
        #region Private properties

        private readonly IAppConfigService appConfigService;
        private readonly IAuthenticationCacheService authenticationCacheService;
        private readonly IEventAggregator eventAggregator;

        #endregion
        #region Private fields

        /// <summary>
        /// Keyed by request path only and shared by every request through this handler; any
        /// successful response clears all entries.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> numberOfFailedRequestsWithUnauthorisedStatus = new ConcurrentDictionary<string, int>();

        #endregion
        #region Constructors

        public AuthenticationHttpMessageHandler(
            INativeHttpMessageHandler nativeHttpMessageHandler,
            IEventAggregator eventAggregator,
            IAuthenticationCacheService authenticationCacheService,
            IAppConfigService appConfigService)
        {
            this.eventAggregator = eventAggregator;
            this.authenticationCacheService = authenticationCacheService;
            this.appConfigService = appConfigService;
            InnerHandler = nativeHttpMessageHandler as HttpMessageHandler;
        }

        #endregion
        #region Overridden methods

        /// <summary>Send an HTTP request as an asynchronous operation.</summary>
        /// <param name="request">The HTTP request message to send to the server.</param>
        /// <param name="cancellationToken">A cancellation token to cancel operation.</param>
        /// <returns>Returns <see cref="T:System.Threading.Tasks.Task`1" />.The task object representing the asynchronous operation.</returns>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The check stops a request resent by the retry below from getting the header twice.
            if (!request.Headers.Contains("x-api-key"))
            {
                request.Headers.Add("x-api-key", appConfigService.XApiKey);
            }

            if (string.IsNullOrWhiteSpace(authenticationCacheService.AccessToken))
            {
                // The event tells listeners a new token was obtained before this request went out.
                if (await authenticationCacheService.RefreshToken())
                {
                    eventAggregator.GetEvent<RefreshTokenEvent>().Publish();
                }
            }

            // Rewritten on every pass, so a resent request carries the refreshed token.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authenticationCacheService.AccessToken);
            var response = await base.SendAsync(request, cancellationToken);
            if (response.IsSuccessStatusCode)
            {
                numberOfFailedRequestsWithUnauthorisedStatus.Clear();
                return response;
            }

            // Errors other than 401 are returned untouched, with no refresh.
            if (response.StatusCode != HttpStatusCode.Unauthorized)
            {
                return response;
            }

            if (UpdateAndRetrieveNumberOfUnauthorizedRequestFailures(request) > MaxNumberOfUnauthorisedRetries)
            {
                numberOfFailedRequestsWithUnauthorisedStatus.Clear();
                return response;
            }

            // Cleared first because RefreshToken only asks the server when no token is cached.
            authenticationCacheService.InvalidateAccessToken();
            if (await authenticationCacheService.RefreshToken())
            {
                // Re-enters this method, so the resend is stamped, counted and possibly retried
                // the same way; when refreshes keep succeeding and the path had no count yet, a
                // path that keeps failing is sent five times in one call.
                response = await SendAsync(request, cancellationToken);
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    eventAggregator.GetEvent<ApiRequestFailureEvent>().Publish(new ApiRequestFailureEventArgs(response.StatusCode));
                }
                else
                {
                    eventAggregator.GetEvent<RefreshTokenEvent>().Publish();
                }
            }
            else
            {
                eventAggregator.GetEvent<ApiRequestFailureEvent>().Publish(new ApiRequestFailureEventArgs(response.StatusCode));
            }

            return response;
        }

        #endregion
        #region Private helpers

        private int UpdateAndRetrieveNumberOfUnauthorizedRequestFailures(HttpRequestMessage request) 
        {
            // AddOrUpdate stores 0 for a path's first 401 and adds one after that, so successive
            // 401s read 0, 1, 2, 3, 4 and only the fifth exceeds the limit of 3.
            return numberOfFailedRequestsWithUnauthorisedStatus.AddOrUpdate(request.RequestUri.AbsolutePath, 0, (key, value) => value += 1);
        }

        #endregion
    }
}
