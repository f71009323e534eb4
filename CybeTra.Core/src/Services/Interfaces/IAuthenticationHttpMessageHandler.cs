namespace CybeTra.Core.Services.Interfaces
{
    /// <summary>
    /// The handler that signs API requests; its implementation is an HttpMessageHandler.
    /// </summary>
    public interface IAuthenticationHttpMessageHandler
    {
    }
}
