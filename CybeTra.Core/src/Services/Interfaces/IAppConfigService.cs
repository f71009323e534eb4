/*
 * Read-only configuration strings (secret, client and API keys, domains, base URLs, telemetry
 * connection string), plus SwitchEnvironment, the only member here that takes an argument.
 */
using CybeTra.Core.Common;
using Environment = CybeTra.Core.Common.Environment;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IAppConfigService
    {
        string AppCenterSecret { get; }

        string Auth0ClientId { get; }

        string XApiKey { get; }

        string EnvironmentName { get; }

        string GlobalApiBaseUrl { get; }

        string GlobalApiDomain { get; }

        string MapsApiKey { get; }
        
        string RefreshTokenUrl { get; }
        
        string Auth0Domain { get; }

        /// <summary>
        /// The scheme and host that sign-in and token refresh go to.
        /// </summary>
        string Auth0BaseUrl { get; }
        
        string AppInsightsConnectionString { get; }

        void SwitchEnvironment(Environment environment);
    }
}
