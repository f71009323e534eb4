namespace CybeTra.Core.Services.Interfaces
{
    /// <summary>
    /// The authenticated client bound to the global API base URL.
    /// </summary>
    public interface IGlobalApiAuthenticatedHttpClientService : IApiAuthenticatedHttpClientService
    {
    }
}
