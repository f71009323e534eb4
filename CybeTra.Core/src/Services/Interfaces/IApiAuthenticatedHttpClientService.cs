/*
 * Exposes, through a read-only property, the HttpClient that API requests are sent with.
 */
using System.Net.Http;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IApiAuthenticatedHttpClientService
    {
        HttpClient AuthenticatedHttpClient { get; }
    }
}
