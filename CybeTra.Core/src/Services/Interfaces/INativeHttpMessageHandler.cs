namespace CybeTra.Core.Services.Interfaces
{
    /// <summary>
    /// The platform's HTTP handler that sends the signed requests; its implementation is an
    /// HttpMessageHandler.
    /// </summary>
    public interface INativeHttpMessageHandler
    {
    }
}
