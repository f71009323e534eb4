using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Services
{
    /// <summary>
    /// The handler that sends the app's HTTP requests.
    /// </summary>
    public class AndroidNativeHttpMessageHandler : HttpClientHandler, INativeHttpMessageHandler
    {
    }
}
