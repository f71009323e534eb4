/*
 * Fetches app version info through a Refit client built over the global authenticated HttpClient,
 * and returns null instead of throwing on any failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using
 Refit;
using CybeTra.Core.Models.API.ResponseData.GeneralInfo;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Managers
{
    public class GeneralInfoManager : BaseManager, Interfaces.IGeneralInfoManager
    {
        private readonly ICacheService cacheService;
        private readonly Lazy<IGeneralInfoService> generalInfoService;

        public GeneralInfoManager(
            IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
            ICacheService cacheService)
            : base(globalApiAuthenticatedHttpClientService)
        {
            this.cacheService = cacheService;

            // Lazy defers building the Refit client, and reading AuthenticatedHttpClient, until
            // the first call.
            generalInfoService = new Lazy<IGeneralInfoService>(() => RestService.For<IGeneralInfoService>(AuthenticatedHttpClient));
        }

        /// <summary>
        /// Returns null on any exception, including cancellation, so callers must treat null as no
        /// data. The version is passed through and is null by default.
        /// </summary>
        public async Task<AppVersionInfo> RetrieveAppVersionInfo(CancellationToken cancellationToken, string version = null)
        {
            try
            {
                return await generalInfoService.Value.RetrieveAppVersionInfo(cancellationToken, version);
            }
            catch (Exception)
            {
                // No need to display any error to the user. Leave empty values.
                return null;
            }
        }
    }
}
