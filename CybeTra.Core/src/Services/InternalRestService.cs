/*
 * Thin injectable wrapper over Refit's RestService.For, building a typed API client on the given
 * HttpClient.
 */
using System.Net.Http;
using Refit;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class InternalRestService : IInternalRestService
    {
        public TInterface For<TInterface>(HttpClient httpClient)
        {
            return RestService.For<TInterface>(httpClient);
        }
    }
}
