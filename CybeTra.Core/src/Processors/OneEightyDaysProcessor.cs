/*
 * Turns phenomena stream group readings into the view models for day summaries, a monthly summary
 * with temperature and rain charts, a 28-day calendar and up to nine reading tiles. Each view
 * picks streams by fixed phenomenon ids, cuts their data to time windows built from the current
 * time at the site, and reduces them to rounded minima, maxima, sums and formatted strings. The
 * month and calendar views first merge the short-term group with the long-term group into one
 * temperature stream and one rain stream, so each day is read from whichever source covers it.
 * ThresholdParam is state shared by the summary, month and calendar paths: it must be set before
 * they run, or every threshold comparison is against null and yields false. The user's unit system
 * preference picks the rain decimal format, the rain chart interval and the precipitation display
 * ranges, and the tiles path also refills the growing conditions data store as a side effect.
 */
using System.Collections.ObjectModel;
using Common.Phenomena.Interfaces;
using CybeTra.Core.Common;
using CybeTra.Core.DataStores.Interfaces;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.DaySummary;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Processors.Interfaces;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.Models.API.ResponseData;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Processors;

public class OneEightyDaysProcessor : IOneEightyDaysProcessor
{
    /// <summary>
    /// Collaborators used throughout: userDataManager supplies the site offset, site time zone id
    /// and weather station group id; timeZoneService converts UTC to site time; unitDetailsManager
    /// resolves display units.
    /// </summary>
    private readonly IUserDataManager userDataManager;
    private readonly ITranslateService translateService;
    private readonly ITimeZoneService timeZoneService;
    private readonly IPreferenceService preferenceService;
    private readonly IUnitDetailsManager unitDetailsManager;
    private readonly IGrowingConditionsDataStore growingConditionsDataStore;

    /// <summary>
    /// Length of the calendar grid in days; RetrieveCurrentTo28DaysTimeRange also uses it to size
    /// the long-term statistics window.
    /// </summary>
    private const int NumOfDaysInCalendarView = 28;
    /// <summary>
    /// Length of the short-term window in days; it also sets where the long-term windows start
    /// (today plus 14 days).
    /// </summary>
    private const int DataRangeNumberOfDays = 14;
    /// <summary>
    /// Passed to IsWithinRange to set each calendar item's IsDateWithinRange against today.
    /// </summary>
    private const int AllowableDaysDifference = 13;
    /// <summary>
    /// Axis step for both temperature series; rain uses a unit-dependent interval instead.
    /// </summary>
    private const double TemperatureChartInterval = 2d;

    /// <summary>
    /// Phenomenon ids compared with each stream's Phenomena.Id to pick the stream for a quantity;
    /// the temperature and rainfall ids are the only ones the month, calendar and merge paths read.
    /// </summary>
    private const string AirTemperatureDailyAverageNormalisedPhenomenonId = "ecaebe94-8ad8-321b-ac35-becc9c6961d3";
    private const string RainfallDailySumNormalisedPhenomenonId = "abf4dc15-6a36-3414-9d92-935c545c9dae";
    private const string PrecipitationProbabilityPhenomenonId = "6245c51e-435e-3873-8565-7fd87eb75289";
    private const string PrecipitationProbabilityDailySumPhenomenonId = "082317cd-b91d-34ee-a201-742df7853d6f";
    private const string WindSpeedHourlyMaxNormalisedPhenomenonId = "8e403445-68ff-3148-b222-ea09ae42ade4";
    private const string WindDirectionPhenomenonId = "35268e0f-cc7a-3650-8c9a-f38403ba806c";

    /// <summary>
    /// Only stores the injected services; no work is done until a public method is called.
    /// </summary>
    public OneEightyDaysProcessor(IUserDataManager userDataManager,
        ITranslateService translateService,
        ITimeZoneService timeZoneService,
        IPreferenceService preferenceService,
        IUnitDetailsManager unitDetailsManager,
        IGrowingConditionsDataStore growingConditionsDataStore)
    {
        this.userDataManager = userDataManager;
        this.translateService = translateService;
        this.preferenceService = preferenceService;
        this.unitDetailsManager = unitDetailsManager;
        this.timeZoneService = timeZoneService;
        this.growingConditionsDataStore = growingConditionsDataStore;
    }

    /// <summary>
    /// Thresholds read by every flag and day-count computation; when null, lifted comparisons like
    /// x &lt;= null give false and the threshold shows as blank in text labels.
    /// </summary>
    public ThresholdParam? ThresholdParam { get; set; }

    /// <summary>
    /// Each read takes a fresh UtcNow shifted by the fixed SiteTimeZoneOffset, so two reads in one
    /// method can land on different days around midnight; the window helpers use the time zone id
    /// instead when conversion succeeds.
    /// </summary>
    private DateTimeOffset NowInSiteTime => DateTimeOffset.UtcNow.ToOffset(this.userDataManager.SiteTimeZoneOffset);

    /// <summary>
    /// Pads the front of the list so the first record falls in its weekday column of a Monday-first
    /// week; the input list is changed in place and returned.
    /// </summary>
    public List<CalendarModel> PrepareDataForCalendarComponent(List<CalendarModel> calendarData)
    {
        // Null or empty input returns a new empty list rather than the argument.
        if (calendarData == null || calendarData.Count == 0)
            return new List<CalendarModel>();

        var firstRecord = calendarData.First();
        // GetWeekDayIndex gives Monday 1 through Sunday 7, so a Wednesday first record gives 3 and
        // two placeholders, a Monday gives none and a Sunday gives six.
        int dayOfFirstRecord = GetWeekDayIndex(firstRecord.Date);

        // One placeholder instance is inserted for every padding slot, so all slots share the same
        // object.
        var invalidCalendarItem = new CalendarModel { IsValidItem = false };

        //Insert invalid item when your day of the first record does NOT belongs to the first week
        for (int i = 0; i < dayOfFirstRecord - 1; i++)
        {
            // Inserting at index 0 each time is fine because every placeholder is the same object.
            calendarData.Insert(0, invalidCalendarItem);
        }

        return calendarData;
    }

    /// <summary>
    /// Builds a summary over all the group's data, with no time window, and labels it as today.
    /// </summary>
    public async Task<DaySummary?> FetchTodayWeatherSummaryData(IPhenomenaStreamGroupReadings? psgReadings)
    {
        // Null is returned for a missing group or for a group that exists and is empty.
        if (psgReadings?.IsEmpty ?? true)
        {
            // A null group and an empty group both give null, so callers cannot tell them apart.
            return null;
        }

        // No range is passed, so FilterReadingsData keeps every reading and SummaryDate stays
        // null.
        var daySummary = await GetDaySummaryReadings(psgReadings);

        // Thresholds must be applied after the readings, because the flags compare the MinTemp,
        // MaxTemp and RainSum values just filled in.
        UpdateDaySummaryThresholds(daySummary);

        // SummaryDate is null on this path, so IsDateToday and IsDateTomorrow end up false and
        // only this explicit label sets FormattedDay.
        UpdateDaySummaryDays(daySummary, dateLabel: translateService.GetTranslatedString("WeatherForecastLabelToday"));

        return daySummary;
    }

    /// <summary>
    /// Builds a summary for a caller-given window; SummaryDate is the window start's date, which
    /// drives the day label.
    /// </summary>
    public async Task<DaySummary?> FetchWeatherSummaryData(
        IPhenomenaStreamGroupReadings? psgReadings, (DateTimeOffset start, DateTimeOffset end) timeRange)
    {
        if (psgReadings?.IsEmpty ?? true)
        {
            return null;
        }

        var daySummary = await GetDaySummaryReadings(psgReadings, timeRange);

        UpdateDaySummaryThresholds(daySummary);

        // With no label, FormattedDay becomes the Today or Tomorrow text when the date matches, or
        // else a weekday, abbreviated month and two-digit day.
        UpdateDaySummaryDays(daySummary, dateLabel: null, dateFormat: "dddd MMM dd");

        return daySummary;
    }

    /// <summary>
    /// Returns exactly two summaries, tomorrow then the day after, both read from the same group
    /// with different windows.
    /// </summary>
    public async Task<List<DaySummary>?> FetchDaySummaryTilesData(
        IPhenomenaStreamGroupReadings? psgReadings)
    {
        if (psgReadings?.IsEmpty ?? true)
        {
            return null;
        }

        // Window from NowInSiteTime.EndOfDay() to EndOfDay of that value; FilterReadingsData keeps
        // readings whose TimeEnd falls after the start and at or before the end.
        var tomorrowTimeRange = RetrieveTomorrowTimeRange();

        var tomorrow = await GetDaySummaryReadings(psgReadings, tomorrowTimeRange);

        UpdateDaySummaryThresholds(tomorrow);

        // Tomorrow gets a fixed label whatever its SummaryDate works out to.
        UpdateDaySummaryDays(tomorrow, dateLabel: translateService.GetTranslatedString("WeatherForecastLabelTomorrow"));

        var dayAfterTomorrowTimeRange = RetrieveDayAfterTomorrowTimeRange();

        var dayAfterTomorrow = await GetDaySummaryReadings(psgReadings, dayAfterTomorrowTimeRange);

        UpdateDaySummaryThresholds(dayAfterTomorrow);

        // No label or format is passed, so the day after shows its weekday name via the default
        // "dddd" format unless its date matches today or tomorrow.
        UpdateDaySummaryDays(dayAfterTomorrow);

        return new List<DaySummary>
        {
            tomorrow,
            dayAfterTomorrow
        };
    }

    /// <summary>
    /// Builds the summary for one month from the short-term group and the long-term group,
    /// returning null when neither has data in the month.
    /// </summary>
    public async Task<MonthlySummaryModel?> FetchMonthSummariesData(
        IPhenomenaStreamGroupReadings? psgReadings,
        IPhenomenaStreamGroupReadings? oneEightyDaysReadings,
        DateTimeOffset timeStart,
        DateTimeOffset timeEnd)
    {
        // Returns early only when both groups exist and are empty; a null group falls through and
        // is handled by the empty-data check below.
        if (psgReadings?.IsEmpty ?? false)
        {
            if (oneEightyDaysReadings?.IsEmpty ?? false)
            {
                return null;
            }
        }

        // The month window bounds every filter here and is also passed to the chart builders as
        // the x-axis range.
        var timeRange = (start: timeStart, end: timeEnd);

        var phenomenaStreamReadings = psgReadings?.Readings
            .FirstOrDefault(r => r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);

        // FilterReadingsData never returns null, so each of these four lists is at worst empty.
        var tempData = FilterReadingsData(phenomenaStreamReadings, timeRange);

        var longTermTempReadings = oneEightyDaysReadings?.Readings
            .FirstOrDefault(r => r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);

        var longTermTempData = FilterReadingsData(longTermTempReadings, timeRange);

        var rainReadings = psgReadings?.Readings
            .FirstOrDefault(r => r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);

        var rainData = FilterReadingsData(rainReadings, timeRange);

        var longTermRainReadings = oneEightyDaysReadings?.Readings
            .FirstOrDefault(r => r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);

        var longTermRainData = FilterReadingsData(longTermRainReadings, timeRange);

        // Null is returned only when all four month-filtered lists are empty; any one stream with
        // data is enough to build the summary.
        if (tempData?.Any() == false &&
            longTermTempData?.Any() == false &&
            rainData?.Any() == false &&
            longTermRainData?.Any() == false)
        {
            // No graph should be shown if no readings are available.
            return null;
        }

        // Long-term data is taken from today plus 14 days up to BeginningOfMonth seven months
        // ahead, so it only fills the time after the short-term window.
        var longTermRange = RetrieveLongTermMonthSummaryTimeRange();

        // No short-term range is passed, so all short-term data is kept and long-term data from
        // the range above is appended after it.
        var mergedPsgReadings = MergeReadingsAndOneEightyDaysData(
            psgReadings,
            oneEightyDaysDataTimeRange: longTermRange,
            oneEightyDaysReadings: oneEightyDaysReadings);

        var daysLabel = translateService.GetTranslatedString("Days");
        // MonthName is the full month name of timeStart in the current culture; the chart fields
        // are filled in below.
        var summary = new MonthlySummaryModel
        {
            IsItemExpanded = false,
            MonthName = timeStart.ToString("MMMM"),
            Threshold = this.ThresholdParam,
            MonthlyTimeRange = timeRange
        };

        #region Temperature chart

        // The summary was just created, so this always yields a new chart.
        summary.TemperatureChart = EnsurePredictionsChartInitialized(summary.TemperatureChart);

        var mergedTemperatureReadings = mergedPsgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);
        // Aggregations use the merged data so month days before and after the 14-day mark are both
        // counted.
        var mergedTempData = FilterReadingsData(mergedTemperatureReadings, timeRange);

        // Retrieve the units, as them being available
        // are criteria for whether or not data can be shown.
        var temperatureUnit =
            await OneEightyDaysHelper.GetReadingsDisplayUnit(mergedTemperatureReadings, unitDetailsManager);

        // Order matters here: the short-term readings fill the chart's secondary series first, and
        // the long-term step reads that series to set a shared axis range.
        ProcessTemperatureAggregations(summary, mergedTempData, temperatureUnit, daysLabel);

        ProcessTemperatureReadings(
            summary.TemperatureChart, mergedTemperatureReadings, temperatureUnit, timeRange.start, timeRange.end);

        // Long-term aggregations use the raw long-term data and its climatology fields, not the
        // merged stream.
        ProcessLongTermTemperatureAggregations(summary, longTermTempData, temperatureUnit);

        // The unfiltered long-term stream is passed; the month bounds go to ToDataPoints as start
        // and end.
        ProcessLongTermTemperatureReadings(
            summary.TemperatureChart, longTermTempReadings, temperatureUnit, timeRange.start, timeRange.end);

        #endregion

        #region Rain chart

        summary.RainChart = EnsurePredictionsChartInitialized(summary.RainChart);

        var mergedRainReadings = mergedPsgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);
        var mergedRainData = FilterReadingsData(mergedRainReadings, timeRange);

        // Retrieve the units, as them being available
        // are criteria for whether or not data can be shown.
        var rainUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(mergedRainReadings, unitDetailsManager);

        var unit = await GetSelectedUnitSystem();

        // Rain axis step depends on the unit system and the rain phenomenon id, unlike the fixed
        // temperature step.
        var rainInterval = Common.Constants.Charts.GetChartInterval(unit, RainfallDailySumNormalisedPhenomenonId);

        // Same order as temperature: short-term aggregations and series first, then long-term,
        // which sizes the axis using both series.
        await ProcessRainAggregations(summary, mergedRainData, rainUnit, daysLabel);

        ProcessRainReadings(summary.RainChart, mergedRainReadings, rainUnit, rainInterval, timeRange.start, timeRange.end);

        await ProcessLongTermRainAggregations(summary, longTermRainData);

        ProcessLongTermRainReadings(
            summary.RainChart, longTermRainReadings, rainUnit, rainInterval, timeRange.start, timeRange.end);

        #endregion

        return summary;
    }

    /// <summary>
    /// Builds the 28-day calendar: daily temperature and rain from today for 14 days out of the
    /// short-term group, days 14 to 28 out of the long-term group, plus totals, long-term averages
    /// and forecast times.
    /// </summary>
    public async Task<CalendarComponentModel> ProcessDataForCalendar(IPhenomenaStreamGroupReadings? psgReadings, IPhenomenaStreamGroupReadings? oneEightyDaysPsgReadings)
    {
        // An empty model is returned only when both groups exist and are empty; a null group
        // continues with whatever the other provides.
        if (psgReadings?.IsEmpty ?? false)
        {
            if (oneEightyDaysPsgReadings?.IsEmpty ?? false)
            {
                return new CalendarComponentModel();
            }
        }

        // From the start of today to the current time of day 14 days ahead, in site time.
        var timeRange14Days = Retrieve14DaysTimeRange();
        var timeRange14To28Days = Retrieve14To28DaysTimeRange();

        // Unlike the month view, both sources are cut to their own windows before being joined.
        var mergedPsgReadings = MergeReadingsAndOneEightyDaysData(
            psgReadings,
            oneEightyDaysDataTimeRange: timeRange14To28Days,
            oneEightyDaysReadings: oneEightyDaysPsgReadings,
            readingsDataTimeRange: timeRange14Days);

        var calendarViewModel = new CalendarComponentModel();

        List<CalendarModel> calendarItems = new List<CalendarModel>();
        List<PhenomenaStreamReading> temperatureData = new List<PhenomenaStreamReading>();
        List<PhenomenaStreamReading> rainData = new List<PhenomenaStreamReading>();

        var unit = await GetSelectedUnitSystem();

        // Passed to the precipitation helpers so rain ranges and bar percentages follow the user's
        // unit system.
        var viewInUSUnits = unit == UnitSystem.US;
        var phenomenaStreamReadings = mergedPsgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);

        if (phenomenaStreamReadings is not null)
        {
            // First retrieve all the daily Temp readings to temperatureData 
            temperatureData = phenomenaStreamReadings.Data.ToList();

            // Model-level min, max and unit cover the whole merged stream, not only the displayed
            // days.
            await AggregateCalendarTemperatureValues(calendarViewModel, phenomenaStreamReadings);
        }

        // F2 for US units and F0 otherwise, shared by the rain total and the long-term rain
        // average.
        var rainDecimalFormat = await GetRainTotalsDecimalPlacesFormat();

        // Retrieve all the daily rain readings to rainData 
        phenomenaStreamReadings = mergedPsgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);

        if (phenomenaStreamReadings is not null)
        {
            rainData = phenomenaStreamReadings.Data.ToList();

            await AggregateCalendarRainValues(calendarViewModel, rainDecimalFormat, phenomenaStreamReadings);
        }

        // Iterate for each day of the calendar view
        int i;
        // One item per day from today, index 0, to 27 days ahead; each item starts empty and is
        // filled only if a reading matches.
        for (i = 0; i < NumOfDaysInCalendarView; i++)
        {
            CalendarModel calendarItem = new CalendarModel();

            var selectedDate = NowInSiteTime.BeginningOfDay().AddDays(i);

            // DateTimeOffset.Date gives the calendar date at 00:00 with no offset, which is the
            // value readings are matched against.
            DateTime selectedDateTime = selectedDate.Date;

            // Populate Temp over days
            foreach ((PhenomenaStreamReading dailyReading, DateTime? siteTime) in temperatureData
                    .Select(dailyReading => (dailyReading,
                        siteTime: this.timeZoneService.ConvertUtcToSiteTime(
                            dailyReading.TimeStartAsDateTimeOffset.UtcDateTime,
                            this.userDataManager.SiteTimeZoneId))))
            {
                if (siteTime != null && siteTime.Equals(selectedDateTime))
                {
                    // The maximum and minimum are read separately, so a reading with only one of
                    // them still fills that side.
                    double? upperValue = (double?)dailyReading?.Value.Maximum;

                    if (upperValue is not null)
                    {
                        calendarItem.UpperValue = MathsHelper.Round(upperValue.Value, 0);

                        // Flags use the rounded value, so a maximum that only reaches the
                        // threshold after rounding is flagged.
                        calendarItem.IsMaxTempThresholdReached = calendarItem.UpperValue >= this.ThresholdParam?.MaxTemp;
                    }

                    double? lowerValue = (double?)dailyReading?.Value.Minimum;
                    if (lowerValue is not null)
                    {
                        calendarItem.LowerValue = MathsHelper.Round(lowerValue.Value, 0);

                        calendarItem.IsMinTempThresholdReached = calendarItem.LowerValue <= this.ThresholdParam?.MinTemp;
                    }

                    // The temperature delay flag may be replaced below if a rain reading matches
                    // the same day.
                    calendarItem.IsDelayed = IsReadingDelayed(dailyReading);
                    // Only the first matching reading counts; later duplicates for the same day
                    // are ignored.
                    break;
                }
            }

            calendarItem.Date = selectedDateTime;
            calendarItem.IsDateWithinRange
                = selectedDateTime.IsWithinRange(this.NowInSiteTime.Date, AllowableDaysDifference);
            // Only the day of month is compared; the next same day of month is at least 28 days
            // away, so within this 28-day loop only index 0 matches.
            calendarItem.IsDateToday = selectedDateTime.Day.Equals(this.NowInSiteTime.Day);

            // Populate Rain over days 
            foreach (PhenomenaStreamReading? drpReading in rainData)
            {
                // Same exact-midnight match as temperature, done inline against the converted
                // reading start.
                if (this.timeZoneService.ConvertUtcToSiteTime(
                        drpReading.TimeStartAsDateTimeOffset.UtcDateTime,
                        this.userDataManager.SiteTimeZoneId).Equals(selectedDateTime))
                {
                    double? rainSum = (double?)drpReading?.Value.Sum;

                    // A matched reading with no sum stops the search and leaves RainSum, range and
                    // bar value at their defaults.
                    if (rainSum is null)
                    {
                        break;
                    }

                    // Retain 5 decimal places in preparation for converting to other units.
                    calendarItem.RainSum = MathsHelper.Round(rainSum.Value, 5);

                    // Range text and bar percentage are derived from the 5-place sum and the unit
                    // flag.
                    calendarItem.RainRange = OneEightyDaysHelper.GetPrecipitationDisplayRange(
                        calendarItem.RainSum, viewInUSUnits);

                    calendarItem.BarValue = OneEightyDaysHelper.GetPrecipitationPercentage(
                        calendarItem.RainSum, viewInUSUnits);

                    // When both streams match a day, the rain reading decides IsDelayed.
                    calendarItem.IsDelayed = IsReadingDelayed(drpReading);
                    break;
                }
            }

            // Days with no matching reading are still added, so the list always has 28 items
            // before padding.
            calendarItems.Add(calendarItem);
        }

        // Add the items in calendar list component
        foreach (CalendarModel calendarItem in PrepareDataForCalendarComponent(calendarItems))
        {
            calendarViewModel.CalendarItems.Add(calendarItem);
        }

        // calculate long term stats
        var longTermTimeRange = RetrieveCurrentTo28DaysTimeRange();

        var longTermReadings = oneEightyDaysPsgReadings?.Readings
            .FirstOrDefault(r => r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);
        // Long-term statistics use the raw long-term group, not the merged stream.
        var longTermReadingsData = FilterReadingsData(longTermReadings, longTermTimeRange);

        if (longTermReadingsData is not null && longTermReadingsData.Any())
        {
            // Lowest MinimumClimo and highest MaximumClimo over the window; LINQ Min and Max on
            // nullable values give null only when every value is null.
            double? minAvgTemp = (double?)longTermReadingsData.Min(d => d.Value.MinimumClimo);

            if (minAvgTemp is not null)
            {
                minAvgTemp = MathsHelper.Round(minAvgTemp.Value, 0);
            }

            double? minMaxTemp = (double?)longTermReadingsData.Max(d => d.Value.MaximumClimo);

            if (minMaxTemp is not null)
            {
                minMaxTemp = MathsHelper.Round(minMaxTemp.Value, 0);
            }

            if (minAvgTemp is not null && minMaxTemp is not null)
            {
                // TempUnit comes from AggregateCalendarTemperatureValues, so it is empty in the
                // text when no merged temperature stream was found.
                calendarViewModel.LongTermAvgMinMaxTemp = $"{minAvgTemp}{calendarViewModel.TempUnit} - {minMaxTemp}{calendarViewModel.TempUnit}";
            }
        }

        var longTermRainReadings = oneEightyDaysPsgReadings?.Readings
            .FirstOrDefault(r => r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);
        var longTermRainReadingsData = FilterReadingsData(longTermRainReadings, longTermTimeRange);

        if (longTermRainReadingsData is not null && longTermRainReadingsData.Any())
        {
            // LINQ Sum over nullable values skips nulls and returns zero rather than null, so a
            // window with data always produces a rain average string.
            var precipClimoAvg = (double?)longTermRainReadingsData.Sum(d => d.Value.PrecipClimo);

            if (precipClimoAvg is not null)
            {
                calendarViewModel.LongTermAvgRainSum = precipClimoAvg.Value.ToString(rainDecimalFormat);
            }
        }

        // calculate forecast date
        var forecastTime = ComputeCalendarForecastTime(psgReadings, timeRange14Days);

        // Shows time and full date when known, otherwise a translated not-available label.
        calendarViewModel.Next14DaysForecastTime = forecastTime.HasValue
            ? forecastTime.Value.ToString("h:mm tt, dddd, MMMM d yyyy")
            : this.translateService.GetTranslatedString(LocalisationKeysConstants.CurrentlyNotAvailableLabel);

        // No window is passed, so all long-term temperature and rain data count; only the date
        // part is shown.
        var seasonalForecastTime = ComputeCalendarForecastTime(oneEightyDaysPsgReadings);

        calendarViewModel.SeasonalForecastTime = seasonalForecastTime.HasValue
            ? seasonalForecastTime.Value.ToString("dddd, MMMM d yyyy")
            : this.translateService.GetTranslatedString(LocalisationKeysConstants.CurrentlyNotAvailableLabel);

        return calendarViewModel;
    }

    /// <summary>
    /// Flattens all groups into one stream list, drops duplicate weather station streams, sorts
    /// each stream's data, records the streams in the data store and builds tiles in comparer
    /// order.
    /// </summary>
    public async Task<TileComponentModel?> ProcessTilesViewReadings(
        IList<IPhenomenaStreamGroupReadings?> phenomenaStreamGroupReadingsCollection)
    {
        // Tile order is decided by this comparer, which uses userDataManager.
        var comparer = new PhenomenaStreamsListingComparer(userDataManager);

        if (phenomenaStreamGroupReadingsCollection.IsEmpty())
            return new TileComponentModel();

        var phenomenaStreamGroupReadingsList = phenomenaStreamGroupReadingsCollection
            .SelectMany(phenomenaStreamGroupReadings => phenomenaStreamGroupReadings.Readings)
            .ToArray();

        var phenomenaStreamGroupReadings = phenomenaStreamGroupReadingsList
            .RemoveDuplicateWeatherStationStreams(this.userDataManager.WeatherStationPhenomenaStreamGroupId);

        var phenomenaStreamTimelineReadingList = new Collection<PhenomenaStreamReadings>();
        var tileComponent = new TileComponentModel();

        #region for 180 days data
        // The store's list is cleared and rebuilt from this call's streams, so it mirrors only the
        // latest tile request.
        growingConditionsDataStore.OneEightyPhenomenaStreams.Value.Clear();

        foreach (var phenomenaStreamReading in phenomenaStreamGroupReadings)
        {
            // Sort readings in ascending order by date
            phenomenaStreamReading.Data = phenomenaStreamReading.Data
                ?.OrderBy(r => r.TimeStart)
                .ThenBy(r => r.TimeEnd)
                .ToList();

            phenomenaStreamTimelineReadingList.Add(phenomenaStreamReading);
            growingConditionsDataStore.OneEightyPhenomenaStreams.Value.Add(phenomenaStreamReading.ToPhenomenaStreamWithMetadata());
        }

        // The cast makes OrderBy use the comparer over the unique-key interface; only the first
        // nine after ordering get tiles.
        var phenomenaStreamReadingsLising = phenomenaStreamTimelineReadingList
            .OrderBy(p => (IPhenomenaStreamUniqueKeyAware) p, comparer).ToList();

        #endregion

        tileComponent.PhenomenaReadings = phenomenaStreamReadingsLising;

        var phenomenaStreamTilesList = await this.CreateTilesData(phenomenaStreamReadingsLising);

        // TileReadings is cleared and refilled so it holds exactly the tiles just built.
        tileComponent.TileReadings.Clear();

        foreach (var tileModel in phenomenaStreamTilesList)
        {
            tileComponent.TileReadings.Add(tileModel);
        }

        return tileComponent;
    }

    /// <summary>
    /// Builds at most nine tiles, one per stream in list order, each showing the reading for the
    /// current time with its name, unit and identifiers.
    /// </summary>
    public async Task<List<TileModel>> CreateTilesData(
        List<PhenomenaStreamReadings> phenomenaStreamReadingsCollection)
    {
        List<TileModel> tileModels = new List<TileModel>();
        var tileNumber = 0;

        // Stops at the end of the list or after nine tiles, whichever comes first.
        while (phenomenaStreamReadingsCollection.Count > tileNumber && tileNumber < 9)
        {
            TileModel tileModel = new TileModel();

            var phenomenaStreamReadings = phenomenaStreamReadingsCollection[tileNumber];
            var is24HTileReadings = phenomenaStreamReadings.Is24HTileReadings();

            var isDailyTodayReadings = phenomenaStreamReadings.IsDailyTodayReadings();


            PhenomenaStreamReading? phenomenaStreamReading;

            // 24-hour and today's daily streams show their first reading, which is the earliest
            // once data is sorted.
            if (is24HTileReadings || isDailyTodayReadings)
            {
                phenomenaStreamReading = phenomenaStreamReadings.Data?.FirstOrDefault();
            }
            else
            {
                // Other streams show the reading whose span holds now, start exclusive and end
                // inclusive; for example with now at 1000 ms, spans 0–600 and 600–1200 give the
                // second.
                var timelineElementTimeInUnix = this.NowInSiteTime.ToUnixTimeMilliseconds();

                // When none holds now, the last reading that ended by now is used; if every
                // reading lies in the future the result is null and the tile has no value.
                phenomenaStreamReading = phenomenaStreamReadings.Data?
                    .FirstOrDefault(reading => timelineElementTimeInUnix > reading.TimeStart &&
                                               timelineElementTimeInUnix <= reading.TimeEnd) ??
                    phenomenaStreamReadings.Data?
                        .LastOrDefault(reading => timelineElementTimeInUnix >= reading.TimeEnd);
            }

            // The mapping supplies the display format, phenomena type and phenomena id for the
            // tile.
            var phenomenaMapping = phenomenaStreamReadings.ToPhenomenaMapping();

            var displayFormat = phenomenaMapping.DisplayFormat;

            tileModel.Reading = this.DetermineReadingValue(phenomenaStreamReadings, phenomenaStreamReading,
                displayFormat);

            tileModel.Name = await this.RetrieveReadingName(phenomenaStreamReadings);

            // The wind direction tile shows compass text, so no unit is looked up for it.
            if (phenomenaStreamReadings.Phenomena.Id != WindDirectionPhenomenonId)
            {
                tileModel.Unit = await OneEightyDaysHelper.GetReadingsDisplayUnit(phenomenaStreamReadings, this.unitDetailsManager);
            }

            tileModel.PhenomenaType = phenomenaMapping.PhenomenaType;
            tileModel.PhenomenaStreamGroupId = phenomenaStreamReadings.PhenomenaStreamGroupId;
            tileModel.PhenomenaId = phenomenaMapping.PhenomenaId;
            tileModel.Depth = phenomenaStreamReadings.Metadata?.Depth;
            tileModel.TileType = phenomenaStreamReadings.TileType;

            tileModels.Add(tileModel);
            tileNumber++;
        }

        return tileModels;
    }

    /// <summary>
    /// Picks which reading field to display from the stream's NormalisedPhenomena.Id and formats
    /// it; returns null when there is no reading or no value.
    /// </summary>
    private string? DetermineReadingValue(PhenomenaStreamReadings phenomenaStreamReadings,
        PhenomenaStreamReading? phenomenaStreamReading, string displayFormat)
    {
        decimal? readingValue = null;
        //We cannot show data if no reading is available.
        string? formattedValue = null;

        // This switch compares NormalisedPhenomena.Id with literal names, unlike the stream
        // selection elsewhere, which uses Phenomena.Id against the id constants.
        switch (phenomenaStreamReadings.NormalisedPhenomena.Id)
        {
            case "Wind Direction"
                : // I take wind direction just for one time where we collect readings in the day
                formattedValue = phenomenaStreamReading?.Value?.WindDirectionCompass;
                break;

            case "ETo Hourly"
                :
            case "ETc"
                :
            case "Water Balance"
                :
            case "Rain"
                : // ETo should show the SUM over 24 for the past readings and next readings since you can't take the average of it
                readingValue = phenomenaStreamReading?.Value?.Sum;
                break;
            // Every other phenomenon shows its average.
            default: //Get avg Value
                readingValue = phenomenaStreamReading?.Value?.Average;
                break;
        }

        if (readingValue.HasValue)
        {
            // A blank display format falls back to the default decimal ToString; otherwise the
            // mapping's format string is applied.
            formattedValue = string.IsNullOrWhiteSpace(displayFormat)
            ? readingValue.Value.ToString()
            : readingValue.Value.ToString(displayFormat);
        }

        return formattedValue;
    }

    #region General

    /// <summary>
    /// Joins short-term and long-term temperature and rain data into a new group with exactly two
    /// streams, temperature first then rain, each with short-term data followed by long-term data.
    /// </summary>
    private IPhenomenaStreamGroupReadings MergeReadingsAndOneEightyDaysData(
        IPhenomenaStreamGroupReadings? psgReadings,
        IPhenomenaStreamGroupReadings? oneEightyDaysReadings,
        (DateTimeOffset start, DateTimeOffset end)? readingsDataTimeRange = null,
        (DateTimeOffset start, DateTimeOffset end)? oneEightyDaysDataTimeRange = null)
    {
        // Fallback streams used when neither source has that quantity; their Data is still set at
        // the end.
        var phenomenaStreamReadingsTemp = PhenomenaStreamReadings.Empty;
        var phenomenaStreamReadingsRain = PhenomenaStreamReadings.Empty;
        PhenomenaStreamReadings? mergedTemperatureReadings = null;
        PhenomenaStreamReadings? mergedRainReadings = null;
        IReadOnlyCollection<PhenomenaStreamReading> temperatureData = new List<PhenomenaStreamReading>();
        IReadOnlyCollection<PhenomenaStreamReading> rainData = new List<PhenomenaStreamReading>();

        // Get normal data first
        if (psgReadings?.Readings?.Any() == true)
        {
            // Make a copy of the readings
            var tempPsgReadings = psgReadings.Clone();

            if (tempPsgReadings is not null)
            {
                mergedTemperatureReadings = tempPsgReadings.Readings
                    .FirstOrDefault(r =>
                        r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);
                mergedRainReadings = tempPsgReadings.Readings
                    .FirstOrDefault(r =>
                        r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);
            }

            if (mergedTemperatureReadings is not null)
            {
                // A null range keeps all of this stream's data.
                temperatureData = FilterReadingsData(mergedTemperatureReadings, readingsDataTimeRange);
                // The short-term stream's own fields are kept as the base of the merged stream.
                phenomenaStreamReadingsTemp = mergedTemperatureReadings;
            }

            if (mergedRainReadings is not null)
            {
                rainData = FilterReadingsData(mergedRainReadings, readingsDataTimeRange);
                phenomenaStreamReadingsRain = mergedRainReadings;
            }
        }

        // Now we merge our 180 days
        if (oneEightyDaysReadings?.Readings?.Any() == true)
        {
            // Make a copy of the readings
            var temp180DaysPsgReadings = oneEightyDaysReadings.Clone();

            PhenomenaStreamReadings? temp180DaysMergedTemperatureReadings = null;
            PhenomenaStreamReadings? temp180DaysMergedRainReadings = null;

            if (temp180DaysPsgReadings is not null)
            {
                temp180DaysMergedTemperatureReadings = temp180DaysPsgReadings.Readings
                    .FirstOrDefault(r =>
                        r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);
                temp180DaysMergedRainReadings = temp180DaysPsgReadings.Readings
                    .FirstOrDefault(r =>
                        r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);
            }

            if (temp180DaysMergedTemperatureReadings is not null)
            {
                var temp180DaysTemperatureData = FilterReadingsData(temp180DaysMergedTemperatureReadings, oneEightyDaysDataTimeRange);
                // Long-term data is appended after short-term data; nothing is sorted or
                // deduplicated here.
                temperatureData = temperatureData.Concat(temp180DaysTemperatureData).ToList();
            }

            if (temp180DaysMergedRainReadings is not null)
            {
                var temp180DaysRainData = FilterReadingsData(temp180DaysMergedRainReadings, oneEightyDaysDataTimeRange);
                rainData = rainData.Concat(temp180DaysRainData).ToList();
            }

            // When psgReadings is null or empty, set psg readings to oneEightyDaysReadings
            if (mergedTemperatureReadings is null && temp180DaysMergedTemperatureReadings is not null)
            {
                phenomenaStreamReadingsTemp = temp180DaysMergedTemperatureReadings;
            }

            if (mergedRainReadings is null && temp180DaysMergedRainReadings is not null)
            {
                phenomenaStreamReadingsRain = temp180DaysMergedRainReadings;
            }
        }

        // Data is assigned last so the chosen base stream carries the combined list whichever
        // source it came from.
        phenomenaStreamReadingsTemp.Data = temperatureData;
        phenomenaStreamReadingsRain.Data = rainData;

        return new PhenomenaStreamGroupReadings
        {
            Readings = new Collection<PhenomenaStreamReadings> { phenomenaStreamReadingsTemp, phenomenaStreamReadingsRain }
        };
    }

    /// <summary>
    /// Fills the month's short-term temperature figures: extreme minimum and maximum, threshold day
    /// counts and the ranges of daily minima and maxima.
    /// </summary>
    private void ProcessTemperatureAggregations(MonthlySummaryModel summary,
        IReadOnlyCollection<PhenomenaStreamReading>? data,
        string unit, string daysLabel)
    {
        if (data is not null && data.Any())
        {
            // LINQ Min and Max on nullable values give null when every value is null, which leaves
            // those fields unset.
            var dailyMinTemp = (double?)data.Min(d => d.Value.Minimum);

            if (dailyMinTemp is not null)
            {
                summary.DailyMinTemperature = MathsHelper.Round(dailyMinTemp.Value, 0);
                // Uses the rounded value, with no threshold the flag is false.
                summary.IsDailyMinTempThresholdReached = summary.DailyMinTemperature <= this.ThresholdParam?.MinTemp;
            }

            var dailyMaxTemp = (double?)data.Max(d => d.Value.Maximum);

            if (dailyMaxTemp is not null)
            {
                summary.DailyMaxTemperature = MathsHelper.Round(dailyMaxTemp.Value, 0);
                summary.IsDailyMaxTempThresholdReached = summary.DailyMaxTemperature >= this.ThresholdParam?.MaxTemp;
            }

            summary.TemperatureUnit = unit;

            // Days below MinTemp
            var days = data.Count(d => (double?)d.Value.Minimum <= this.ThresholdParam?.MinTemp);

            summary.DaysBelowMinThreshold =
                $"{days} {daysLabel} < {this.ThresholdParam?.MinTemp} {summary.TemperatureUnit}";

            // Days above MaxTemp
            days = data.Count(d => (double?)d.Value.Maximum >= this.ThresholdParam?.MaxTemp);

            summary.DaysAboveMaxThreshold =
                $"{days} {daysLabel} > {this.ThresholdParam?.MaxTemp} {summary.TemperatureUnit}";

            // Min and Max of Min Temperature
            double? minOfMinTemp = (double?)data.Min(d => d.Value.Minimum);

            if (minOfMinTemp is not null)
            {
                minOfMinTemp = MathsHelper.Round(minOfMinTemp.Value, 0);
            }

            double? maxOfMinTemp = (double?)data.Max(d => d.Value.Minimum);

            if (maxOfMinTemp is not null)
            {
                maxOfMinTemp = MathsHelper.Round(maxOfMinTemp.Value, 0);
            }

            var min = this.translateService.GetTranslatedString(LocalisationKeysConstants.Min);

            // Range of daily minima, e.g. lowest and highest daily minimum after rounding,
            // prefixed with the translated Min label.
            summary.MinMaxOfMinTemperature = $"{min}  {minOfMinTemp} - {maxOfMinTemp} {summary.TemperatureUnit}";

            // Min and Max of Max Temperature
            double? minOfMaxTemp = (double?)data.Min(d => d.Value.Maximum);

            if (minOfMaxTemp is not null)
            {
                minOfMaxTemp = MathsHelper.Round(minOfMaxTemp.Value, 0);
            }

            double? maxOfMaxTemp = (double?)data.Max(d => d.Value.Maximum);

            if (maxOfMaxTemp is not null)
            {
                maxOfMaxTemp = MathsHelper.Round(maxOfMaxTemp.Value, 0);
            }

            var max = this.translateService.GetTranslatedString(LocalisationKeysConstants.Max);

            // Same shape for daily maxima with the translated Max label.
            summary.MinMaxOfMaxTemperature = $"{max}  {minOfMaxTemp} - {maxOfMaxTemp} {summary.TemperatureUnit}";
        }
    }

    /// <summary>
    /// Sets the long-term text from the lowest MinimumClimo to the highest MaximumClimo, rounded;
    /// it is set only when both exist.
    /// </summary>
    private void ProcessLongTermTemperatureAggregations(
        MonthlySummaryModel summary, IReadOnlyCollection<PhenomenaStreamReading>? data, string unit)
    {
        if (data is not null && data.Any())
        {
            // Min of Min Temperature
            double? minOfMinTemp = (double?)data.Min(d => d.Value.MinimumClimo);

            if (minOfMinTemp is not null)
            {
                minOfMinTemp = MathsHelper.Round(minOfMinTemp.Value, 0);
            }

            // Max of Max Temperature
            double? maxOfMaxTemp = (double?)data.Max(d => d.Value.MaximumClimo);

            if (maxOfMaxTemp is not null)
            {
                maxOfMaxTemp = MathsHelper.Round(maxOfMaxTemp.Value, 0);
            }

            if (minOfMinTemp is not null && maxOfMaxTemp is not null)
            {
                summary.MinMaxOfLongTermAvgTemperature = $"{minOfMinTemp}{unit} - {maxOfMaxTemp}{unit}";
            }
        }
    }

    /// <summary>
    /// Fills the month's rain total and the count of days at or above the precipitation threshold.
    /// </summary>
    private async Task ProcessRainAggregations(
        MonthlySummaryModel summary, IReadOnlyCollection<PhenomenaStreamReading>? data, string unit, string daysLabel)
    {
        if (data?.Any() == true)
        {
            // LINQ Sum over nullable values skips nulls, so any non-empty data gives a total, zero
            // when every value is null.
            double? sumRain = (double?)data.Sum(d => d.Value.Sum);

            if (sumRain is not null)
            {
                var decimalFormat = await GetRainTotalsDecimalPlacesFormat();

                // For example 12.3 shows as "12" with F0 and "12.30" with F2.
                summary.RainSum = sumRain.Value.ToString(decimalFormat);
            }

            summary.RainUnit = unit;

            // Days above MaxThreshold
            var days = data.Count(d => (double?)d.Value.Sum >= this.ThresholdParam?.Precipitation);

            summary.RainDaysAboveMaxThreshold =
                $"{days} {daysLabel} > {this.ThresholdParam?.Precipitation} {summary.RainUnit}";
        }
    }

    /// <summary>
    /// Sums long-term PrecipClimo over the month and formats it with the same unit-based decimals
    /// as the short-term total.
    /// </summary>
    private async Task ProcessLongTermRainAggregations(MonthlySummaryModel summary, IReadOnlyCollection<PhenomenaStreamReading>? data)
    {
        if (data?.Any() == true)
        {
            double? sumLongTermPrecipClimo = (double?)data.Sum(d => d.Value.PrecipClimo);

            if (sumLongTermPrecipClimo is not null)
            {
                var decimalFormat = await GetRainTotalsDecimalPlacesFormat();

                summary.RainSumOfLongTermAvgRain = sumLongTermPrecipClimo.Value.ToString(decimalFormat);
            }
        }
    }

    /// <summary>
    /// The unit system preference is read on each call, so each total uses whatever is stored at
    /// that moment.
    /// </summary>
    private async Task<string> GetRainTotalsDecimalPlacesFormat()
    {
        var unit = await GetSelectedUnitSystem();

        return unit == UnitSystem.US ? "F2" : "F0";
    }

    /// <summary>
    /// Returns the given chart, or a new one when it is null.
    /// </summary>
    private PredictionsChart EnsurePredictionsChartInitialized(PredictionsChart? chart)
    {
        return chart is not null ? chart : new PredictionsChart();
    }

    #endregion

    #region Process readings

    /// <summary>
    /// Converts short-term temperature readings in the window to range data points and puts them in
    /// the chart's secondary series with the fixed 2-degree step.
    /// </summary>
    private void ProcessTemperatureReadings(
        PredictionsChart chart,
        PhenomenaStreamReadings? readings,
        string displayUnit,
        DateTimeOffset start,
        DateTimeOffset end)
    {
        if (readings is not null)
        {
            // Retrieve display format.
            string phenomenaStreamDisplayFormat = PhenomenaMappings.Mappings[PhenomenaType.Temperature.ToString()].DisplayFormat;

            var dataPoints = readings.ToDataPoints(start, end, PhenomenaStreamReadingType.Range,
                timeZoneService, userDataManager, displayUnit,
                phenomenaStreamDisplayFormat);

            chart.PopulateSecondarySeries(dataPoints, displayUnit, TemperatureChartInterval);
        }
    }

    /// <summary>
    /// Converts long-term temperature readings to climatology data points for the primary series,
    /// with an axis range wide enough for both series.
    /// </summary>
    private void ProcessLongTermTemperatureReadings(
        PredictionsChart chart,
        PhenomenaStreamReadings? readings,
        string displayUnit,
        DateTimeOffset start,
        DateTimeOffset end)
    {
        if (readings is not null)
        {
            // Retrieve display format.
            string phenomenaStreamDisplayFormat = PhenomenaMappings.Mappings[PhenomenaType.Temperature.ToString()].DisplayFormat;

            var dataPoints = readings.ToDataPoints(start, end, PhenomenaStreamReadingType.Range, timeZoneService, userDataManager, displayUnit, phenomenaStreamDisplayFormat, isClimoReading: true);

            // Reads the secondary series set by ProcessTemperatureReadings, so that must run first
            // for the axis to cover short-term values.
            var secondarySeriesDataPoints = chart.SecondarySeries.DataPoints;

            double? minAxisValue = this.GetChartMinAxisValue(secondarySeriesDataPoints, dataPoints, TemperatureChartInterval);
            double? maxAxisValue = this.GetChartMaxAxisValue(secondarySeriesDataPoints, dataPoints, TemperatureChartInterval);
            chart.PopulatePrimarySeries(dataPoints, displayUnit, TemperatureChartInterval, null, false, minAxisValue, maxAxisValue);
        }
    }

    /// <summary>
    /// Rain version of ProcessTemperatureReadings: sum data points in the secondary series with the
    /// unit-dependent interval.
    /// </summary>
    private void ProcessRainReadings(
        PredictionsChart chart,
        PhenomenaStreamReadings? readings,
        string displayUnit,
        double interval,
        DateTimeOffset start,
        DateTimeOffset end)
    {
        if (readings is not null)
        {
            // Retrieve display format.
            string phenomenaStreamDisplayFormat = PhenomenaMappings.Mappings[PhenomenaType.Rain.ToString()].DisplayFormat;

            var dataPoints = readings.ToDataPoints(start, end, PhenomenaStreamReadingType.Sum, this.timeZoneService,
                this.userDataManager, displayUnit, phenomenaStreamDisplayFormat);

            chart.PopulateSecondarySeries(dataPoints, displayUnit, interval);
        }
    }

    /// <summary>
    /// Rain version of the long-term step: climatology sum points in the primary series, axis sized
    /// from both series.
    /// </summary>
    private void ProcessLongTermRainReadings(
        PredictionsChart chart,
        PhenomenaStreamReadings? readings,
        string displayUnit,
        double interval,
        DateTimeOffset start,
        DateTimeOffset end)
    {
        if (readings is not null)
        {
            // Retrieve display format.
            string phenomenaStreamDisplayFormat = PhenomenaMappings.Mappings[PhenomenaType.Rain.ToString()].DisplayFormat;

            var dataPoints = readings.ToDataPoints(start, end, PhenomenaStreamReadingType.Sum,
                timeZoneService, userDataManager, displayUnit, phenomenaStreamDisplayFormat, isClimoReading: true);

            var secondarySeriesDataPoints = chart.SecondarySeries.DataPoints;

            double? minAxisValue = this.GetChartMinAxisValue(secondarySeriesDataPoints, dataPoints, interval);
            double? maxAxisValue = this.GetChartMaxAxisValue(secondarySeriesDataPoints, dataPoints, interval);
            chart.PopulatePrimarySeries(dataPoints, displayUnit, interval, null, false,
                minAxisValue, maxAxisValue);
        }
    }

    /// <summary>
    /// Takes the smaller of the two series' minimum values and lets ChartHelpers turn it into an
    /// axis minimum for the interval and optional threshold.
    /// </summary>
    private double? GetChartMinAxisValue(
        List<IDataPoint> readingsDataPoints,
        List<IDataPoint> longTermDataPoints,
        double interval, double? threshold = null)
    {
        double? minTemperatureReadingsValue = readingsDataPoints.GetMinValue();

        double? minTemperatureLongTermValue = longTermDataPoints.GetMinValue();

        // A lifted comparison with a null side is false, so when either value is null the
        // long-term value is taken, even if that one is null.
        double? minAxisValue = minTemperatureReadingsValue < minTemperatureLongTermValue
            ? minTemperatureReadingsValue : minTemperatureLongTermValue;

        return ChartHelpers.GetChartMinAxisValue(minAxisValue, interval, threshold);
    }

    /// <summary>
    /// Mirror of GetChartMinAxisValue using the larger maximum; again a null side makes the
    /// long-term value win.
    /// </summary>
    private double? GetChartMaxAxisValue(
        List<IDataPoint> readingsDataPoints,
        List<IDataPoint> longTermDataPoints,
        double interval, double? threshold = null)
    {
        double? maxTemperatureReadingsValue = readingsDataPoints.GetMaxValue();

        double? maxTemperatureLongTermValue = longTermDataPoints.GetMaxValue();

        double? maxAxisValue = maxTemperatureReadingsValue > maxTemperatureLongTermValue
            ? maxTemperatureReadingsValue : maxTemperatureLongTermValue;

        return ChartHelpers.GetChartMaxAxisValue(maxAxisValue, interval, threshold);
    }

    #endregion

    #region 1 day and tomorrow day

    /// <summary>
    /// Builds one day summary from the group: temperature, rain, rain chance and wind, each
    /// filtered to the window, plus provisioned and delayed flags per quantity.
    /// </summary>
    private async Task<DaySummary?> GetDaySummaryReadings(IPhenomenaStreamGroupReadings psgReadings,
        (DateTimeOffset start, DateTimeOffset end)? timeRange = null)
    {
        var unit = await GetSelectedUnitSystem();

        var viewInUSUnits = unit == UnitSystem.US;

        var daySummary = new DaySummary
        {
            SummaryDate = timeRange?.start.Date
        };

        // Temp
        var tempReadings = psgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);

        if (tempReadings is not null)
        {
            var counts = FilterReadingsData(tempReadings, timeRange);

            // Min and Max over nullable values give null for an empty window, so min and max stay
            // unset.
            var minTemp = (double?)counts?.Min(d => d.Value.Minimum);

            if (minTemp is not null)
            {
                daySummary.MinTemp = MathsHelper.Round(minTemp.Value, 0);
            }

            var maxTemp = (double?)counts?.Max(d => d.Value.Maximum);

            if (maxTemp is not null)
            {
                daySummary.MaxTemp = MathsHelper.Round(maxTemp.Value, 0);
            }

            daySummary.TempUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(tempReadings, this.unitDetailsManager);

            // The delayed flag checks the stream's first reading, not the filtered ones.
            daySummary.IsTempDelayed = IsReadingDelayed(tempReadings);
        }
        // Provisioned means the stream exists, even if no reading fell inside the window.
        daySummary.IsTempProvisioned = tempReadings is not null;

        // Rain
        var rainReadings = psgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);

        if (rainReadings is not null)
        {
            var counts = FilterReadingsData(rainReadings, timeRange);

            // Retain 5 decimal places in preparation for converting to other units.
            var rainSum = (double?)counts?.Sum(d => d.Value.Sum);

            if (rainSum is not null)
            {
                daySummary.RainSum = MathsHelper.Round(rainSum.Value, 5);
            }

            // Range text is derived from the 5-place sum and the unit flag.
            daySummary.RainRange = OneEightyDaysHelper.GetPrecipitationDisplayRange(daySummary.RainSum, viewInUSUnits);

            daySummary.RainUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(rainReadings, this.unitDetailsManager);

            daySummary.IsRainDelayed = IsReadingDelayed(rainReadings);
        }
        daySummary.IsRainProvisioned = rainReadings is not null;

        // Rain Probability
        var probabilityReadings = psgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == PrecipitationProbabilityPhenomenonId);
        // Falls back to the daily-sum probability stream only when the plain probability stream is
        // missing.
        probabilityReadings ??= psgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == PrecipitationProbabilityDailySumPhenomenonId);

        if (probabilityReadings is not null)
        {
            var counts = FilterReadingsData(probabilityReadings, timeRange);

            // Highest chance in the window, using each reading's average or its maximum when there
            // is no average.
            var max = (double?)counts?.Max(d => d.Value.Average ?? d.Value.Maximum);

            if (max is not null)
            {
                daySummary.RainChance = MathsHelper.Round(max.Value, 0);
            }

            daySummary.IsRainProbabilityDelayed = IsReadingDelayed(probabilityReadings);
        }
        daySummary.IsRainProbabilityProvisioned = probabilityReadings is not null;

        // Wind Speed
        var windSpeedReadings = psgReadings.Readings.FirstOrDefault(r =>
            r.Phenomena.Id == WindSpeedHourlyMaxNormalisedPhenomenonId);

        if (windSpeedReadings is not null)
        {
            var counts = FilterReadingsData(windSpeedReadings, timeRange);

            // Lowest minimum and highest maximum of the wind speed readings, rounded to whole
            // units.
            var minWind = (double?)counts?.Min(d => d.Value.Minimum);

            if (minWind is not null)
            {
                daySummary.MinWind = MathsHelper.Round(minWind.Value, 0);
            }

            var maxWind = (double?)counts?.Max(d => d.Value.Maximum);

            if (maxWind is not null)
            {
                daySummary.MaxWind = MathsHelper.Round(maxWind.Value, 0);
            }

            daySummary.WindUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(windSpeedReadings, this.unitDetailsManager);

            daySummary.IsWindSpeedDelayed = IsReadingDelayed(windSpeedReadings);
        }
        daySummary.IsWindSpeedProvisioned = windSpeedReadings is not null;

        // Wind Direction.
        var windDirectionReadings =
            psgReadings.Readings.FirstOrDefault(r => r.Phenomena.Id == WindDirectionPhenomenonId);

        if (windDirectionReadings is not null)
        {
            // Wind direction only sets its delayed flag; no value is read for it.
            daySummary.IsWindDirectionDelayed = IsReadingDelayed(windDirectionReadings);
        }
        // Always false, whether or not a wind direction stream was found.
        daySummary.IsWindDirectionProvisioned = false;

        return daySummary;
    }

    #region Update summary models

    /// <summary>
    /// Lifted comparisons make each flag false when either the value or the threshold is null.
    /// </summary>
    private void UpdateDaySummaryThresholds(DaySummary model)
    {
        // Update daysummary threshold flags.
        model.IsMinTempThresholdReached = model.MinTemp <= this.ThresholdParam?.MinTemp;
        model.IsMaxTempThresholdReached = model.MaxTemp >= this.ThresholdParam?.MaxTemp;
        model.IsMaxRainThresholdReached = model.RainSum >= this.ThresholdParam?.Precipitation;
    }

    /// <summary>
    /// An explicit label wins; otherwise Today or Tomorrow text when the date matches, else the
    /// date in dateFormat, or null when SummaryDate is null.
    /// </summary>
    private void UpdateDaySummaryDays(DaySummary model, string? dateLabel = null, string dateFormat = "dddd")
    {
        // Update daysummary elements.
        model.IsDateToday = model.SummaryDate?.Date.Equals(this.NowInSiteTime.Date) ?? false;

        model.IsDateTomorrow = model.SummaryDate?.Date.Equals(this.NowInSiteTime.AddDays(1).Date) ?? false;

        if (!string.IsNullOrEmpty(dateLabel))
        {
            model.FormattedDay = dateLabel;
        }
        else
        {
            model.FormattedDay = model.IsDateToday
                ? this.translateService.GetTranslatedString(LocalisationKeysConstants.WeatherForecastLabelToday)
                : model.IsDateTomorrow
                    ? this.translateService.GetTranslatedString(LocalisationKeysConstants.WeatherForecastLabelTomorrow)
                    : model.SummaryDate?.ToString(dateFormat);
        }
    }

    #endregion

    #endregion

    #region Calendar view page readings

    /// <summary>
    /// Model-level temperature extremes and flags over every reading in the merged stream, plus its
    /// display unit.
    /// </summary>
    private async Task AggregateCalendarTemperatureValues(CalendarComponentModel model,
        PhenomenaStreamReadings tempReadings)
    {
        double? tempMaxValue = (double?)tempReadings.Data?.Max(d => d.Value.Maximum);

        if (tempMaxValue is not null)
        {
            // Highest daily maximum rounded to whole degrees, then checked against MaxTemp.
            model.MaximunTemp = MathsHelper.Round(tempMaxValue.Value, 0);

            model.IsMaxTempThresholdReached = model.MaximunTemp >= this.ThresholdParam?.MaxTemp;
        }

        double? tempMinValue = (double?)tempReadings.Data?.Min(d => d.Value.Minimum);

        if (tempMinValue is not null)
        {
            model.MinimumTemp = MathsHelper.Round(tempMinValue.Value, 0);
            model.IsMinTempThresholdReached = model.MinimumTemp <= this.ThresholdParam?.MinTemp;
        }

        model.TempUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(tempReadings, this.unitDetailsManager);
    }

    /// <summary>
    /// Total rain over every reading in the merged stream in the given format; Sum gives zero for
    /// empty data, so an empty stream still shows a total.
    /// </summary>
    private async Task AggregateCalendarRainValues(CalendarComponentModel model, string decimalFormat,
        PhenomenaStreamReadings rainReadings)
    {
        double? rainSum = (double?)rainReadings.Data?.Sum(d => d.Value.Sum);

        if (rainSum is not null)
        {
            model.RainSum = rainSum.Value.ToString(decimalFormat);
        }

        model.RainUnit = await OneEightyDaysHelper.GetReadingsDisplayUnit(rainReadings, this.unitDetailsManager);
    }

    #endregion

    #region Common

    /// <summary>
    /// Latest TimeRecorded among the group's temperature and rain readings in the window, converted
    /// to site time; null when there are none.
    /// </summary>
    private DateTime? ComputeCalendarForecastTime(IPhenomenaStreamGroupReadings? psgReadings,
        (DateTimeOffset start, DateTimeOffset end)? timeRange = null)
    {
        if (psgReadings?.Readings?.Any() == true)
        {
            // When retrieving the next 14 days, the reading is retrieved using the Temperature and Rain phenomenaStreams.
            // So the logic here only returns the last reading time from the readings retrieved grouped together (Temperature and Rain).
            var temperatureReadings = psgReadings.Readings.FirstOrDefault(r =>
                r.Phenomena.Id == AirTemperatureDailyAverageNormalisedPhenomenonId);
            var rainReadings = psgReadings.Readings.FirstOrDefault(r =>
                r.Phenomena.Id == RainfallDailySumNormalisedPhenomenonId);


            var temperatureData = FilterReadingsData(temperatureReadings, timeRange);
            var rainData = FilterReadingsData(rainReadings, timeRange);

            var orderedData = new List<PhenomenaStreamReading>();
            // Temperature and rain readings are pooled so the later of the two streams' latest
            // times wins.
            orderedData.AddRange(temperatureData);
            orderedData.AddRange(rainData);

            if (orderedData.Any())
            {
                // Return the Max value of time because this reading is a 24 hour reading.
                var maxTimeReading =
                    DateTimeOffset.FromUnixTimeMilliseconds(orderedData.Max(r => r.TimeRecorded));

                return this.timeZoneService.ConvertUtcToSiteTime(maxTimeReading.UtcDateTime,
                    this.userDataManager.SiteTimeZoneId);
            }
        }

        return null;
    }

    #endregion

    #region Get time range of different service call

    /// <summary>
    /// Start and end both come from EndOfDay, the end applied to the start value.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) RetrieveTomorrowTimeRange()
    {
        var start = this.NowInSiteTime.EndOfDay();
        var end = start.EndOfDay();
        return (start, end);
    }

    /// <summary>
    /// Same as tomorrow's window shifted by one day through OneDayAfter.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) RetrieveDayAfterTomorrowTimeRange()
    {
        var start = this.NowInSiteTime.EndOfDay().OneDayAfter();
        var end = start.EndOfDay();
        return (start, end);
    }

    private (DateTimeOffset, DateTimeOffset) RetrieveLongTermMonthSummaryTimeRange()
    {
        // Start of today plus 14 days, where short-term coverage stops.
        var start = this.NowInSiteTime.BeginningOfDay().AddDays(DataRangeNumberOfDays);
        // BeginningOfMonth plus seven months, so the window always reaches past the month after
        // next.
        var end = this.NowInSiteTime.BeginningOfMonth().AddMonths(7);
        return (start, end);
    }

    /// <summary>
    /// Window for the short-term days: from the start of the current site day to the current time
    /// of day 14 days later.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) Retrieve14DaysTimeRange()
    {
        var startTime = this.NowInSiteTime.BeginningOfDay();
        var currentTime = this.NowInSiteTime.UtcDateTime;

        // When the time zone id resolves, start is rebuilt with the offset in force at that moment
        // rather than the fixed SiteTimeZoneOffset.
        var siteCurrentTime = this.timeZoneService.ConvertUtcToSiteTime(currentTime, this.userDataManager.SiteTimeZoneId);
        if (siteCurrentTime != null)
        {
            var currentSiteTimeOffsetHour = this.timeZoneService.RetrieveSiteTimeOffset(siteCurrentTime, this.userDataManager.SiteTimeZoneId);
            startTime = new DateTimeOffset(siteCurrentTime.Value, currentSiteTimeOffsetHour.Value).BeginningOfDay();
        }

        var next14Days = startTime.AddDays(DataRangeNumberOfDays);
        // End is now plus 14 days, not a day boundary; for example at 15:00 site time the window
        // ends at 15:00 on day 14.
        var end = currentTime.AddDays(DataRangeNumberOfDays);

        var siteUTCEndtime = this.timeZoneService.ConvertUtcToSiteTime(end, this.userDataManager.SiteTimeZoneId);
        // Without a conversion the end stays at startTime plus 14 days instead.
        if (siteUTCEndtime != null)
        {
            // The offset is looked up for the end moment itself, so an offset change within the 14
            // days is taken into account.
            TimeSpan? siteEndTimeOffsetHours = this.timeZoneService.RetrieveSiteTimeOffset(siteUTCEndtime, this.userDataManager.SiteTimeZoneId);
            next14Days = new DateTimeOffset(siteUTCEndtime.GetValueOrDefault(), siteEndTimeOffsetHours.Value);
        }

        return (startTime, next14Days);
    }

    /// <summary>
    /// Same construction as Retrieve14DaysTimeRange moved 14 days forward: from the start of day 14
    /// to the current time of day on day 28.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) Retrieve14To28DaysTimeRange()
    {
        var startTime = this.NowInSiteTime.BeginningOfDay().AddDays(DataRangeNumberOfDays);
        // The base moment is UTC now plus 14 days; start and end are both derived from it.
        var currentTime = this.NowInSiteTime.UtcDateTime.AddDays(DataRangeNumberOfDays);

        var siteCurrentTime = this.timeZoneService.ConvertUtcToSiteTime(currentTime, this.userDataManager.SiteTimeZoneId);
        if (siteCurrentTime != null)
        {
            var currentSiteTimeOffsetHour = this.timeZoneService.RetrieveSiteTimeOffset(siteCurrentTime, this.userDataManager.SiteTimeZoneId);
            startTime = new DateTimeOffset(siteCurrentTime.Value, currentSiteTimeOffsetHour.Value).BeginningOfDay();
        }

        var next14Days = startTime.AddDays(DataRangeNumberOfDays);
        // End is the base plus another 14 days, 28 days from now in all.
        var end = currentTime.AddDays(DataRangeNumberOfDays);

        var siteUTCEndtime = this.timeZoneService.ConvertUtcToSiteTime(end, this.userDataManager.SiteTimeZoneId);
        if (siteUTCEndtime != null)
        {
            TimeSpan? siteEndTimeOffsetHours = this.timeZoneService.RetrieveSiteTimeOffset(siteUTCEndtime, this.userDataManager.SiteTimeZoneId);
            next14Days = new DateTimeOffset(siteUTCEndtime.GetValueOrDefault(), siteEndTimeOffsetHours.Value);
        }

        return (startTime, next14Days);
    }

    /// <summary>
    /// Whole-day window covering the 28 calendar days.
    /// </summary>
    private (DateTimeOffset, DateTimeOffset) RetrieveCurrentTo28DaysTimeRange()
    {
        var start = this.NowInSiteTime.BeginningOfDay();

        var endDateTimeOffset = start.AddDays(NumOfDaysInCalendarView).AddTicks(-1);

        return (start, endDateTimeOffset);
    }

    #endregion

    #region Common services

    /// <summary>
    /// Returns a new list of the stream's readings, optionally cut to a window; a null stream gives
    /// an empty collection.
    /// </summary>
    private IReadOnlyCollection<PhenomenaStreamReading> FilterReadingsData(
        PhenomenaStreamReadings? readings,
        (DateTimeOffset start, DateTimeOffset end)? timeRange = null)
    {
        if (readings is null)
        {
            return new Collection<PhenomenaStreamReading>();
        }

        // Apply date filter.
        if (timeRange is not null && readings.Data?.Any() == true)
        {
            (DateTimeOffset start, DateTimeOffset end) = timeRange.Value;

            // Bounds become epoch milliseconds to compare with TimeEnd.
            var startUnixTimeMilliseconds = start.ToUnixTimeMilliseconds();
            var endUnixTimeMilliseconds = end.ToUnixTimeMilliseconds();

            var displayData
                = readings.Data.Where(r => r.TimeEnd > startUnixTimeMilliseconds && r.TimeEnd <= endUnixTimeMilliseconds);

            return displayData.ToList();
        }

        // Used when there is no window or no data.
        return readings.Data.ToList();
    }

    /// <summary>
    /// Checks only the stream's first reading; no stream or no readings count as not delayed.
    /// </summary>
    private bool IsReadingDelayed(PhenomenaStreamReadings? readings)
    {
        var reading = readings?.Data?.FirstOrDefault();

        if (reading == null)
        {
            return false;
        }

        return this.IsReadingDelayed(reading);
    }

    private bool IsReadingDelayed(PhenomenaStreamReading reading)
    {
        // The UTC **now** timestamp must be passed in as not all phenomena streams are based on daily intervals.
        // Therefore, using the base IsOutdated method in this case.
        const long CurrentTimeOffsetInMilliseconds = 3456000000; // 3456000000 equal 40 days

        // How the 40-day offset and the site-time now are compared is decided by IsOutdated.
        return reading.IsOutdated(CurrentTimeOffsetInMilliseconds, this.NowInSiteTime.ToUnixTimeMilliseconds());
    }

    /// <summary>
    /// Reads the unit system preference; callers await it separately, so one request may read it
    /// several times.
    /// </summary>
    private async Task<UnitSystem> GetSelectedUnitSystem()
    {
        return await this.preferenceService.Get<UnitSystem>(UserPreferenceKeysConstants.UnitSystem);
    }

    /// <summary>
    /// Maps the stream's tile type to a translated label; soil moisture and soil temperature labels
    /// are format strings filled with the depth value and its display unit.
    /// </summary>
    private async Task<string> RetrieveReadingName(PhenomenaStreamReadings reading)
    {
        var depthSting = string.Empty;
        if (reading.Depth != null)
        {
            // Depth units are turned into display text through unitDetailsManager; it stays empty
            // when there is no depth.
            depthSting = await reading.Depth?.Units.ToDisplayUnit(unitDetailsManager);
        }
        var tileName = reading.TileType switch
        {
            TileType.AirTemperature => this.translateService.GetTranslatedString(LocalisationKeysConstants.TemperatureAvgReadingLabel),
            TileType.DeltaT => this.translateService.GetTranslatedString(LocalisationKeysConstants.DeltaTAvgReadingLabel),
            TileType.RelativeHumidity => this.translateService.GetTranslatedString(LocalisationKeysConstants.HumidityAvgReadingLabel),
            TileType.VapourPressureDeficit => this.translateService.GetTranslatedString(LocalisationKeysConstants.VPDAvgReadingLabel),
            TileType.BarometricPressure => this.translateService.GetTranslatedString(LocalisationKeysConstants.BarometricPressureReadingLabel),
            TileType.RainPast24H => this.translateService.GetTranslatedString(LocalisationKeysConstants.Past24hRainReadingLabel),
            TileType.RainNext24H => this.translateService.GetTranslatedString(LocalisationKeysConstants.Next24hRainReadingLabel),
            TileType.RainDailyTomorrow => this.translateService.GetTranslatedString(LocalisationKeysConstants.DailyTomorrowRainReadingLabel),
            TileType.EtNext24H => this.translateService.GetTranslatedString(LocalisationKeysConstants.EtcNext24hReadingLabel),
            TileType.EtPast24H => this.translateService.GetTranslatedString(LocalisationKeysConstants.EtcPast24hReadingLabel),
            TileType.EtoPast24H => this.translateService.GetTranslatedString(LocalisationKeysConstants.EtoPast24hReadingLabel),
            TileType.EtDailyTomorrow => this.translateService.GetTranslatedString(LocalisationKeysConstants.DailyTomorrowEtoReadingLabel),
            TileType.EtDailyToday => this.translateService.GetTranslatedString(LocalisationKeysConstants.DailyTodayEtoReadingLabel),
            TileType.SoilMoisture => string.Format(this.translateService.GetTranslatedString(LocalisationKeysConstants.SoilMoistureDepthReadingLabel), reading.Depth?.Value, depthSting),
            TileType.SoilTemperature => string.Format(this.translateService.GetTranslatedString(LocalisationKeysConstants.SoilTemperatureDepthReadingLabel), reading.Depth?.Value, depthSting),
            TileType.LeafWetness => this.translateService.GetTranslatedString(LocalisationKeysConstants.LeafWetnessAvgReadingLabel),
            TileType.WaterBalancePast24H => this.translateService.GetTranslatedString(LocalisationKeysConstants.Past24hWaterBalanceReadingLabel),
            TileType.WaterBalanceNext24H => this.translateService.GetTranslatedString(LocalisationKeysConstants.Next24hWaterBalanceReadingLabel),
            TileType.WaterBalanceDailyTomorrow => this.translateService.GetTranslatedString(LocalisationKeysConstants.DailyTomorrowWaterBalanceReadingLabel),
            TileType.RainSinceDayStart => this.translateService.GetTranslatedString(LocalisationKeysConstants.RainSinceDayStartReadingLabel),
            TileType.Wind => this.translateService.GetTranslatedString(LocalisationKeysConstants.AvgWindSpeedReadingLabel),
            TileType.WindDirection => this.translateService.GetTranslatedString(LocalisationKeysConstants.WindDirectionReadingLabel),
            _ => null
        };
        // Null for tile types not listed in the switch.
        return tileName;
    }

    /// <summary>
    /// Turns DayOfWeek, Sunday 0, into a Monday-first index from 1 to 7 by mapping Sunday to 7.
    /// </summary>
    private int GetWeekDayIndex(DateTime date)
    {
        var dayNumber = (int)date.DayOfWeek;

        return dayNumber == 0 ? 7 : dayNumber;
    }

    #endregion
}
