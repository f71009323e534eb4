/*
 * Authenticated HTTP client aimed at the global API: it hands the authentication message handler
 * and the configured GlobalApiBaseUrl to the base class and adds nothing else.
 */
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class GlobalApiAuthenticatedHttpClientService : BaseAuthenticatedHttpClientService, IGlobalApiAuthenticatedHttpClientService
    {
        public GlobalApiAuthenticatedHttpClientService(IAuthenticationHttpMessageHandler authenticationHttpMessageHandler, 
            IAppConfigService appConfigService) : base(authenticationHttpMessageHandler, appConfigService.GlobalApiBaseUrl)
        {

        }
    }
}
