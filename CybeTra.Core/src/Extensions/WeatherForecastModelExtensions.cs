using CybeTra.Core.Models.WeatherForecast;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions;

public static class WeatherForecastModelExtensions
{
    /// <summary>
    /// Filters the list of WeatherForecastModel objects by a given site-local day and hour range.
    /// Uses ITimeZoneService to convert site time to UTC for the given day.
    /// </summary>
    /// <param name="weatherForecastModels">The source list.</param>
    /// <param name="day">The local date to filter by.</param>
    /// <param name="fromHour">Start hour (inclusive) in local site time.</param>
    /// <param name="toHour">End hour (inclusive) in local site time.</param>
    /// <param name="timeZoneService">The timezone service used for conversion.</param>
    /// <param name="timeZoneId">The target timezone ID for conversion.</param>
    /// <param name="transitionDates">
    /// Optional tuple of (DST start date, DST end date) in the site timezone. If provided and the day matches,
    /// the fromHour/toHour are adjusted by ±1 hour to account for DST start/end.
    /// </param>
    /// <returns>Filtered list of WeatherForecastModel.</returns>
    public static IEnumerable<WeatherForecastModel> FilterByHourRangeInADay(
        this IList<WeatherForecastModel> weatherForecastModels,
        DateTime day,
        int fromHour,
        int toHour,
        ITimeZoneService timeZoneService,
        string timeZoneId,
        (DateTime DstStart, DateTime DstEnd)? transitionDates
    )
    {
        // Any invalid argument, an empty list, or a start hour after the end hour gives an empty
        // sequence instead of an exception.
        if (
            fromHour > toHour
            || weatherForecastModels == null
            || weatherForecastModels.Any() == false
            || timeZoneService == null
            || string.IsNullOrWhiteSpace(timeZoneId)
        )
        {
            return [];
        }

        var firstModelDate = weatherForecastModels.FirstOrDefault()?.TimeStampAsDateTimeOffset;
        // If the first entry has no timestamp, the whole call returns empty. Later entries are not
        // checked.
        if (firstModelDate == null)
        {
            return [];
        }

        // Convert the site-local day to UTC (site local date start at 00:00)
        var targetDayUtc = timeZoneService.ConvertSiteTimeToUtc(day, timeZoneId, true);
        // A null from the conversion means the site day could not be placed in UTC, so no window
        // can be built.
        if (targetDayUtc == null)
        {
            return [];
        }

        var targetDayUtcToSiteTime = timeZoneService.ConvertUtcToSiteTime(targetDayUtc, timeZoneId);
        // The DST dates are compared with the converted site time itself, not with its date. So
        // they match only when that time falls exactly at midnight.
        if (transitionDates.HasValue && targetDayUtcToSiteTime != null)
        {
            // Adjust fromHour and toHour based on DST transition dates
            if (transitionDates.Value.DstStart.Date == targetDayUtcToSiteTime)
            {
                // On the DST start day the requested hours shift one earlier, e.g. 6–9 becomes 5–8
                // hours after the UTC start of the day.
                fromHour -= 1;
                toHour -= 1;
            }
            else if (transitionDates.Value.DstEnd.Date == targetDayUtcToSiteTime)
            {
                fromHour += 1;
                toHour += 1;
            }
        }

        // Compute entry end epoch-second window bounds in UTC (exclusive from, inclusive to)
        var fromEpochSeconds = targetDayUtc.Value.AddHours(fromHour).ToEpochSeconds();
        var toEpochSeconds = targetDayUtc.Value.AddHours(toHour).ToEpochSeconds();

        // The Where is lazy, so the list is read only when the caller enumerates it.
        return weatherForecastModels.Where(w =>
            w.EndTimeInSeconds > fromEpochSeconds && w.EndTimeInSeconds <= toEpochSeconds
        );
    }

    /// <summary>
    /// Groups the source WeatherForecastModel collection by their date in site time.
    /// A period that ends exactly at the following midnight is grouped with the day it started on.
    /// </summary>
    /// <param name="weatherForecastModels">The source list.</param>
    /// <returns>Grouped list ordered ascending by date.</returns>
    public static IEnumerable<IGrouping<DateTime, WeatherForecastModel>> GroupByDay(
        this IEnumerable<WeatherForecastModel> weatherForecastModels,
        ITimeZoneService timeZoneService,
        string siteTimeZoneId
    )
    {
        if (
            weatherForecastModels == null
            || weatherForecastModels.Any() == false
            || timeZoneService == null
            || string.IsNullOrWhiteSpace(siteTimeZoneId)
        )
        {
            return [];
        }

        // Sorting first makes the groups come out in date order, because GroupBy keeps the order
        // in which each key first appears. ToList runs the time zone conversions once.
        return weatherForecastModels
            .OrderBy(weatherForecastModel => weatherForecastModel.TimeStampAsDateTimeOffset)
            .GroupBy(weatherForecastModel =>
            {
                // convert start time
                var startDateTime = timeZoneService
                    .ConvertUtcToSiteTime(
                        weatherForecastModel.StartTimeAsDateTimeOffset.UtcDateTime,
                        siteTimeZoneId
                    )
                    ?.Date ?? default;

                // convert end time
                var endTime = timeZoneService
                    .ConvertUtcToSiteTime(
                        weatherForecastModel.EndTimeAsDateTimeOffset.UtcDateTime,
                        siteTimeZoneId
                    );
                // A failed conversion gives default(DateTime), so every such entry falls into one
                // group with that key.
                var endDateTime = endTime?.Date ?? default;

                // a period ending exactly at the following midnight belongs to the day it started on
                return startDateTime.AddDays(1) == endTime ? startDateTime : endDateTime;
            })
            .ToList();
    }
}
