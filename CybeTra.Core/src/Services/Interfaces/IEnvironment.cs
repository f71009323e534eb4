/*
 * One environment's settings as read-only strings: secret, client id, API key, domains, maps key,
 * telemetry connection string and Name.
 */
namespace CybeTra.Core.Services.Interfaces
{
    public interface IEnvironment
    {
        string AppCenterSecret { get; }
        string Auth0ClientId { get; }
        string XApiKey { get; }
        string GlobalApiDomain { get; }
        string Auth0Domain { get; }
        string GoogleMapsApiKey { get; }
        string AppInsightsConnectionString { get; }
        string Name { get; }
    }
}
