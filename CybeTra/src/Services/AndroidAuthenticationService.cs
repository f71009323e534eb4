/*
 * Supplies the shared authentication base class with an Auth0 client for Android, built lazily
 * from the base's client options.
 */
using CybeTra.Core.Auth0;
using CybeTra.Core.Models;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Services
{
    public class AndroidAuthenticationService : BaseAuthenticationService
    {
        Auth0Client client;
        public AndroidAuthenticationService(IAuthenticationCacheService authenticationCacheService, IDiagnosticsService diagnosticsService, IAppConfigService appConfigService, ICustomDeviceService customDeviceService) : base (authenticationCacheService, diagnosticsService, appConfigService, customDeviceService)
        {
        }

        protected override Auth0Client Client 
        { 
            get
            {
                // The client is created on first read only, so ClientOptions is read once; every
                // later read returns that same instance.
                return client ?? (client = new Auth0Client(ClientOptions));
            }
        }
    }
}
