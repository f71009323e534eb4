/*
 * Gives derived managers a shared authenticated HttpClient, taken from the injected client
 * service, and a protected separator constant.
 */
using System.Net.Http;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Managers
{
    public class BaseManager
    {
        protected const string CacheKeyValueSeparator = "-";

        private readonly IApiAuthenticatedHttpClientService apiAuthenticatedHttpClientService;

        public BaseManager(IApiAuthenticatedHttpClientService apiAuthenticatedHttpClientService)
        {
            this.apiAuthenticatedHttpClientService = apiAuthenticatedHttpClientService;
        }

        /// <summary>
        /// Nothing is cached here; each access asks the service for its client again.
        /// </summary>
        protected HttpClient AuthenticatedHttpClient => apiAuthenticatedHttpClientService.AuthenticatedHttpClient;
    }
}
