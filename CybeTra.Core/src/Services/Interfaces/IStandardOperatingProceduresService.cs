/*
 * Refit contract for the standard operating procedure data of one phenomena stream group:
 * readings, rules info and configuration, with the configuration also writable. Each route takes
 * the group id as psgId.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IStandardOperatingProceduresService
    {
        /// <summary>
        /// sop, getActuals and getPredictions are strings placed as they are into sops, actuals and
        /// predictions; phenomena is not in the route, so its key repeats once per item.
        /// </summary>
        [Get("/api/V1/PhenomenaStreamGroup/{psgId}/Reading?frequency={frequency}&timeStart={timeStart}&timeEnd={timeEnd}&sops={sop}&actuals={getActuals}&predictions={getPredictions}")]
        Task<StandardOperatingProceduresReadingsResponse> RetrieveStandardOperatingProceduresReadings(
            string psgId, [Query(CollectionFormat.Multi)] IReadOnlyCollection<string> phenomena, long timeStart, long timeEnd,
            string frequency, string sop, string getActuals, string getPredictions);
        
        [Get("/api/V1/PhenomenaStreamGroup/{psgId}/SopsInfo")]
        Task<StandardOperatingProceduresRulesInfoResponse> RetrieveStandardOperatingProceduresRules(
            string psgId);
        
        [Get("/api/v1/PhenomenaStreamGroup/{psgId}/SopsConfig")]
        Task<StandardOperatingProceduresConfigResponse> RetrieveStandardOperatingProceduresConfigurations(
            string psgId);
        
        /// <summary>
        /// Posts the same type the GET returns as the serialised body, so a fetched configuration
        /// can be edited and sent back.
        /// </summary>
        [Post("/api/v1/PhenomenaStreamGroup/{psgId}/SopsConfig")]
        Task UpdateStandardOperatingProceduresConfigurations(string psgId, [Body] StandardOperatingProceduresConfigResponse sopConfig);
    }
}
