/*
 * Wraps a Refit-generated REST client for standard operating procedure data, turning its calls
 * into results callers can check rather than exceptions. The client is built lazily on first use,
 * over the authenticated HttpClient supplied by the base class, and serializes with Newtonsoft
 * JSON. The readings call lets exceptions propagate and only unwraps the list. The rules, config
 * and update calls catch failures, report them to the diagnostics service, and return an empty
 * response, null or false.
 */
using Newtonsoft.Json.Linq;
using Refit;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;
using CybeTra.Core.Services.Interfaces;
using System.Net.Http.Headers;

namespace CybeTra.Core.Managers
{
    public class StandardOperatingProceduresManager : BaseManager, IStandardOperatingProceduresManager
    {
        private const string PlantingGrowthStagesCacheKeyFormat = "standardOperatingProceduresRules-{0}";

        private readonly ICacheService cacheService;
        private readonly IDiagnosticsService diagnosticsService;
        private readonly Lazy<IStandardOperatingProceduresService> sopService;

        public StandardOperatingProceduresManager(ICacheService cacheService,
            IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
            IDiagnosticsService diagnosticsService) : base(globalApiAuthenticatedHttpClientService)
        {
            this.cacheService = cacheService;
            this.diagnosticsService = diagnosticsService;

            var refitSettings = new RefitSettings
            {
                ContentSerializer = new NewtonsoftJsonContentSerializer()
            };

            // Lazy defers building the client until the first .Value access, and that first call
            // captures refitSettings through the closure.
            sopService = new Lazy<IStandardOperatingProceduresService>(() =>
            {
                return RestService.For<IStandardOperatingProceduresService>(AuthenticatedHttpClient, refitSettings);
            });
        }

        public async Task<List<StandardOperatingProceduresReadings>> RetrieveStandardOperatingProceduresReadings(
            string psgId, IReadOnlyCollection<string> phenomenaIds, long timeStart,
            long timeEnd, string frequency, string sop, string getActuals, string getPredictions)
        {
            var readings = await sopService.Value.RetrieveStandardOperatingProceduresReadings(psgId, phenomenaIds,
                timeStart, timeEnd, frequency, sop, getActuals, getPredictions);

            // A null response yields null rather than an empty list, so callers must check for
            // null.
            return readings?.Readings;
        }

        public async Task<StandardOperatingProceduresRulesInfoResponse> RetrieveStandardOperatingProceduresRules(string psgId, DateTimeOffset? expirationDate = null)
        {
            try
            {
                var sop = await sopService.Value.RetrieveStandardOperatingProceduresRules(psgId);
                // A null response and a null rules list both count as empty here, so an error is
                // logged, but the original possibly-null response is still returned unchanged.
                if (!(sop?.StandardOperatingProceduresRulesInfo ?? []).Any())
                {
                    diagnosticsService.TrackError(new Exception($"No standard operating procedures rules available for psgId {psgId}"), null);
                }
                return sop;
            }
            catch
            {
                diagnosticsService.TrackError(new Exception($"No standard operating procedures rules available for psgId {psgId}"), null);
                // Any exception from the call, whatever its cause, is logged with the same message
                // and replaced by the shared Empty response.
                return StandardOperatingProceduresRulesInfoResponse.Empty;
            }
        }

        public async Task<StandardOperatingProceduresConfigResponse> RetrieveStandardOperatingProceduresConfig(string psgId)
        {
            try
            {
                return await sopService.Value.RetrieveStandardOperatingProceduresConfigurations(psgId);
            }
            catch (Exception ex)
            {
                diagnosticsService.TrackError(ex, null);
                // Null signals failure here, so callers must tell it apart from a real
                // configuration.
                return null;
            }
        }

        public async Task<bool> UpdateStandardOperatingProceduresConfig(string psgId, StandardOperatingProceduresConfigResponse sopConfigData)
        {
            try
            {
                await sopService.Value.UpdateStandardOperatingProceduresConfigurations(psgId, sopConfigData);
                // True only means the call completed without throwing.
                return true;
            }
            catch (Exception ex)
            {
                diagnosticsService.TrackError(ex, null);
                return false;
            }
        }
    }
}
