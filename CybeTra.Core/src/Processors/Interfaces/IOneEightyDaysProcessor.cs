/*
 * Turns phenomena stream group readings into models for a calendar, day and month summaries and
 * tiles, using the settable ThresholdParam. Most methods are asynchronous, while
 * PrepareDataForCalendarComponent works synchronously on a list.
 */
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.DaySummary;
using CybeTra.Core.Models.Locations;
using CybeTra.Core.Models.StandardOperatingProcedures;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CybeTra.Core.Processors.Interfaces
{
    public interface IOneEightyDaysProcessor
    {
        ThresholdParam ThresholdParam { get; set; }
        List<CalendarModel> PrepareDataForCalendarComponent(List<CalendarModel> calendarDataFromAPI);
        Task<DaySummary> FetchTodayWeatherSummaryData(IPhenomenaStreamGroupReadings psgReadings);
        /// <summary>
        /// Summarises the readings that fall inside a start and end tuple, whereas
        /// FetchTodayWeatherSummaryData takes no range.
        /// </summary>
        Task<DaySummary> FetchWeatherSummaryData(
            IPhenomenaStreamGroupReadings psgReadings,
            (DateTimeOffset start, DateTimeOffset end) timeRange);
        Task<List<DaySummary>> FetchDaySummaryTilesData(
            IPhenomenaStreamGroupReadings psgReadings);
        /// <summary>
        /// Combines two reading sets, the group readings and the one-eighty-days readings, over the
        /// given start and end.
        /// </summary>
        Task<MonthlySummaryModel> FetchMonthSummariesData(
            IPhenomenaStreamGroupReadings psgReadings,
            IPhenomenaStreamGroupReadings oneEightyDaysReadings,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd);
        Task<CalendarComponentModel> ProcessDataForCalendar(
            IPhenomenaStreamGroupReadings psgReadings,
            IPhenomenaStreamGroupReadings oneEightyDaysPsgReadings);
        /// <summary>
        /// Takes a list of reading sets, while CreateTilesData takes the per-stream readings
        /// directly.
        /// </summary>
        Task<TileComponentModel> ProcessTilesViewReadings(IList<IPhenomenaStreamGroupReadings> phenomenaStreamGroupReadingsCollection);
        Task<List<TileModel>> CreateTilesData(List<PhenomenaStreamReadings> phenomenaStreamReadingsCollection);
    }
}
