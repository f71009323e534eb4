/*
 * Builds recommendation data from standard operating procedure predictions, actuals and rules, and
 * breaks readings into twenty-four hourly items and wind directions. Now is settable, so callers
 * can set the reference time.
 */
using System.Collections.Generic;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;
using CybeTra.Core.Models.StandardOperatingProcedures;
using System;

namespace CybeTra.Core.Processors.Interfaces
{
    public interface IRecommendationsProcessor
    {
        DateTimeOffset Now { get; set; }

        bool IsAnyRuleValidDuringNextSevenDays(List<StandardOperatingProceduresRulesInfo> standardOperatingProceduresRulesInfoList);
        /// <summary>
        /// Takes predictions, actuals, procedure items, phenomena ids and rules together and
        /// returns a single list of readings.
        /// </summary>
        List<StandardOperatingProceduresReadings> GetRecommendationsData(List<StandardOperatingProceduresReadings> sopPredictionsList, List<StandardOperatingProceduresReadings> sopActualsList, List<StandardOperatingProceduresItem> sopList, IReadOnlyCollection<string> phenomenaIds, List<StandardOperatingProceduresRulesInfo> standardOperatingProceduresRulesInfoList);
        StandardOperatingProceduresReadings GetWindDirectionReadings(List<StandardOperatingProceduresReadings> windPredictionsList, List<StandardOperatingProceduresReadings> windActualsList);
        List<StandardOperatingProceduresItem> GetSopObservables(List<StandardOperatingProceduresItem> sopList);
        List<HourlyReadingsItem> GetTwentyFourHourReadings(StandardOperatingProceduresReadings readings, int firstReadingDayIndex, int startHour);
        /// <summary>
        /// Takes the output of GetTwentyFourHourReadings, so the two calls run in that order.
        /// </summary>
        List<WindDirectionItem> GetTwentyFourHoursWindDirections(List<HourlyReadingsItem> twentyFourHoursReadingsItems);
    }
}
