/*
 * Reads standard operating procedure readings, rules and config, and updates the config, all per
 * stream group id psgId and all as awaited Tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface IStandardOperatingProceduresManager
    {
        /// <summary>
        /// Unlike the other managers, this takes its time bounds as long values and passes
        /// frequency, sop, getActuals and getPredictions as strings, so callers must format them.
        /// </summary>
        Task<List<StandardOperatingProceduresReadings>> RetrieveStandardOperatingProceduresReadings(string psgId, IReadOnlyCollection<string> phenomenaIds, long timeStart, long timeEnd, string frequency, string sop, string getActuals, string getPredictions);
        Task<StandardOperatingProceduresRulesInfoResponse> RetrieveStandardOperatingProceduresRules(string psgId, DateTimeOffset? expirationDate = null);
        Task<StandardOperatingProceduresConfigResponse> RetrieveStandardOperatingProceduresConfig(string psgId);
        Task<bool> UpdateStandardOperatingProceduresConfig(string psgId, StandardOperatingProceduresConfigResponse sopConfigData);
    }
}
