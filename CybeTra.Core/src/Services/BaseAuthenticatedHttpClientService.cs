/*
 * Wraps the injected authentication handler in one HttpClient, so requests made through it pass
 * through that handler's pipeline, with relative URIs resolved against the given base URL.
 */
using System;
using System.Net.Http;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class BaseAuthenticatedHttpClientService : IApiAuthenticatedHttpClientService
    {
        #region Public properties

        public HttpClient AuthenticatedHttpClient { get; }

        #endregion
        #region Constructors

        public BaseAuthenticatedHttpClientService(IAuthenticationHttpMessageHandler authenticationHttpMessageHandler, string baseUrl)
        {
            // new Uri throws on a null or relative baseUrl.
            AuthenticatedHttpClient = new HttpClient(authenticationHttpMessageHandler as HttpMessageHandler)
            {
                BaseAddress = new Uri(baseUrl),
            };
        }

        #endregion
    }
}
