/*
 * Turns wind readings into chart data points, either single-value points or
 * minimum/average/maximum range points. The two public methods only choose the point kind and
 * forward to the private ToDataPoints. That method indexes the speed, direction and gust actuals
 * and predictions by a start|end period key, walks every speed reading, and lets
 * ExtractAndAddDataPoint pick a builder and append any non-null result. Direction and gust values
 * join a speed reading only through an identical period key. Actual points are appended before
 * prediction points, and the list then goes to InsertStartAndEndRangeDataPoints with the requested
 * window.
 */
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions;

public static class WindReadingsExtensions
{
    /// <summary>
    /// Produces single-value points whose value is the average speed, with direction attached when
    /// a direction reading shares the period.
    /// </summary>
    public static List<IDataPoint> ToDataPoints(
        this WindReadings windReadings,
        DateTimeOffset start,
        DateTimeOffset end,
        DateTimeOffset nowUtc,
        ITimeZoneService timeZoneService,
        IUserDataManager userDataManager,
        string units,
        string displayFormat,
        bool isPast24HDataPoints = false
    )
    {
        return windReadings.ToDataPoints(
            start,
            end,
            nowUtc,
            timeZoneService,
            userDataManager,
            units,
            displayFormat,
            isRangeDataPoint: false,
            isPast24HDataPoints: isPast24HDataPoints
        );
    }

    /// <summary>
    /// Produces range points with minimum, average and maximum speed, where the maximum comes from
    /// gust when a gust reading shares the period.
    /// </summary>
    public static List<IDataPoint> ToRangeDataPoints(
        this WindReadings windReadings,
        DateTimeOffset start,
        DateTimeOffset end,
        DateTimeOffset nowUtc,
        ITimeZoneService timeZoneService,
        IUserDataManager userDataManager,
        string units,
        string displayFormat,
        bool isPast24HDataPoints = false
    )
    {
        return windReadings.ToDataPoints(
            start,
            end,
            nowUtc,
            timeZoneService,
            userDataManager,
            units,
            displayFormat,
            isRangeDataPoint: true,
            isPast24HDataPoints: isPast24HDataPoints
        );
    }

    /// <summary>
    /// Sends one speed reading to the range or single-value builder and appends the result.
    /// Readings outside the window, or whose end time can't be converted to site time, yield null
    /// and are skipped, so the list can hold fewer points than there were readings. Gust lookups
    /// reach only the range builder.
    /// </summary>
    private static void ExtractAndAddDataPoint(
        ITimeZoneService timeZoneService,
        IUserDataManager userDataManager,
        List<IDataPoint> dataPoints,
        KeyValuePair<string, PhenomenaStreamReading> windSpeedReadingByTimeAndEnd,
        Dictionary<string, PhenomenaStreamReading> windDirectionReadingsByTimeAndEnd,
        string units,
        string? displayFormat,
        bool isRangeDataPoint,
        bool isPrediction,
        DateTimeOffset start,
        DateTimeOffset end,
        Dictionary<string, PhenomenaStreamReading>? windGustReadingsByTimeAndEnd = null
    )
    {
        IDataPoint? newDataPoint;
        if (isRangeDataPoint)
        {
            newDataPoint = ExtractRangeDataPoint(
                timeZoneService,
                userDataManager,
                windSpeedReadingByTimeAndEnd,
                windDirectionReadingsByTimeAndEnd,
                units,
                displayFormat,
                isPrediction,
                start,
                end,
                windGustReadingsByTimeAndEnd
            );
        }
        else
        {
            newDataPoint = ExtractDataPoint(
                timeZoneService,
                userDataManager,
                windSpeedReadingByTimeAndEnd,
                windDirectionReadingsByTimeAndEnd,
                units,
                displayFormat,
                isPrediction,
                start,
                end
            );
        }

        if (newDataPoint == null)
        {
            return;
        }

        dataPoints.Add(newDataPoint);
    }

    /// <summary>
    /// Builds a single-value point for one speed reading; the reading's end time decides both where
    /// the point sits, after conversion to the site time zone, and whether it is inside the window.
    /// </summary>
    private static DataPoint? ExtractDataPoint(
        ITimeZoneService timeZoneService,
        IUserDataManager userDataManager,
        KeyValuePair<string, PhenomenaStreamReading> windSpeedReadingByTimeAndEnd,
        Dictionary<string, PhenomenaStreamReading>? windDirectionReadingsByTimeAndEnd,
        string units,
        string? displayFormat,
        bool isPrediction,
        DateTimeOffset start,
        DateTimeOffset end
    )
    {
        // Both bounds are compared in UTC, so differing offsets on start and end don't shift the
        // window; a reading ending exactly at start or end is kept because both comparisons are
        // strict.
        var startUtc = start.ToUniversalTime();
        var endUtc = end.ToUniversalTime();

        PhenomenaStreamReading? windDirectionReading = null;
        // A missing direction dictionary or key leaves windDirectionReading null; the point then
        // gets direction 0, a null compass and false for having direction.
        windDirectionReadingsByTimeAndEnd?.TryGetValue(
            windSpeedReadingByTimeAndEnd.Key,
            out windDirectionReading
        );

        var windSpeedReading = windSpeedReadingByTimeAndEnd.Value;
        var timestampInSiteTime = timeZoneService.ConvertUtcToSiteTime(
            windSpeedReading?.TimeEndAsDateTimeOffset.UtcDateTime,
            userDataManager.SiteTimeZoneId
        );

        if (
            timestampInSiteTime is null
            || windSpeedReading?.TimeEndAsDateTimeOffset.UtcDateTime < startUtc
            || windSpeedReading?.TimeEndAsDateTimeOffset.UtcDateTime > endUtc
        )
        {
            return null;
        }

        // Average is null when the reading or its value is missing; the point is still created,
        // with a null value.
        var average = (double?)windSpeedReading?.Value?.Average;

        // The label joins compass and formatted average and trims the gap: compass "NE", average
        // 12.5 and format "0.0" give "NE 12.5", and with no direction reading the label is just
        // "12.5".
        return new DataPoint(
            timestampInSiteTime.Value,
            average,
            units,
            displayFormat,
            windDirectionReading?.Value?.WindDirectionDegrees ?? 0,
            100,
            isPrediction,
            (
                windDirectionReading?.Value?.WindDirectionCompass
                + " "
                + average?.ToString(displayFormat)
            ).Trim(),
            windDirectionReading?.Value != null,
            windDirectionReading?.Value?.WindDirectionCompass
        );
    }

    /// <summary>
    /// Builds a range point for one speed reading under the same window and site-time rules as
    /// ExtractDataPoint; the gust lookup uses the same period key as the direction lookup.
    /// </summary>
    private static RangeDataPoint ExtractRangeDataPoint(
        ITimeZoneService timeZoneService,
        IUserDataManager userDataManager,
        KeyValuePair<string, PhenomenaStreamReading> windSpeedReadingByTimeAndEnd,
        Dictionary<string, PhenomenaStreamReading>? windDirectionReadingsByTimeAndEnd,
        string units,
        string? displayFormat,
        bool isPrediction,
        DateTimeOffset start,
        DateTimeOffset end,
        Dictionary<string, PhenomenaStreamReading>? windGustReadingsByTimeAndEnd = null
    )
    {
        var startUtc = start.ToUniversalTime();
        var endUtc = end.ToUniversalTime();

        PhenomenaStreamReading? windDirectionReading = null;
        PhenomenaStreamReading? windGustReading = null;

        windDirectionReadingsByTimeAndEnd?.TryGetValue(
            windSpeedReadingByTimeAndEnd.Key,
            out windDirectionReading
        );
        windGustReadingsByTimeAndEnd?.TryGetValue(
            windSpeedReadingByTimeAndEnd.Key,
            out windGustReading
        );

        var windSpeedReading = windSpeedReadingByTimeAndEnd.Value;

        var timestampInSiteTime = timeZoneService.ConvertUtcToSiteTime(
            windSpeedReading.TimeEndAsDateTimeOffset.UtcDateTime,
            userDataManager.SiteTimeZoneId
        );

        //Filter out any readings that are outside updated specified time
        if (
            timestampInSiteTime == null
            || windSpeedReading.TimeEndAsDateTimeOffset.UtcDateTime < startUtc
            || windSpeedReading.TimeEndAsDateTimeOffset.UtcDateTime > endUtc
        )
        {
            return null;
        }

        // If Gust is abailable use it instead of WindSpeed Maximum
        var maximum = windGustReading?.Value?.Maximum ?? windSpeedReading.Value?.Maximum;

        // Minimum and average always come from the speed reading: speed minimum 3, average 8 and
        // maximum 14 with gust maximum 21 give a point of 3, 8 and 21. Each missing value becomes
        // null rather than zero.
        return new RangeDataPoint(
            timestampInSiteTime.Value,
            maximum.HasValue ? (double)maximum : null,
            windSpeedReading.Value?.Minimum.HasValue == true
                ? (double)windSpeedReading.Value.Minimum
                : null,
            windSpeedReading.Value?.Average.HasValue == true
                ? (double)windSpeedReading.Value.Average
                : null,
            units,
            isPrediction,
            displayFormat,
            (
                windDirectionReading?.Value?.WindDirectionCompass
                + " "
                + windSpeedReading.Value?.Average?.ToString(displayFormat)
            ).Trim()
        );
    }

    /// <summary>
    /// Shared conversion behind both public methods: isRangeDataPoint selects the point type, and
    /// isPast24HDataPoints selects the end passed to the final insertion step.
    /// </summary>
    private static List<IDataPoint> ToDataPoints(
        this WindReadings windReadings,
        DateTimeOffset start,
        DateTimeOffset end,
        DateTimeOffset nowUtc,
        ITimeZoneService timeZoneService,
        IUserDataManager userDataManager,
        string units,
        string? displayFormat,
        bool isRangeDataPoint,
        bool isPast24HDataPoints
    )
    {
        var dataPoints = new List<IDataPoint>();

        // Unless speed data is non-empty and direction data is present, nothing below runs and an
        // empty list is returned; gust data is optional.
        if (
            windReadings is not null
            && windReadings.SpeedReadings?.Data.Any() == true
            && windReadings.DirectionReadings?.Data is not null
        )
        {
            // Keys combine period start and end, so a speed entry finds direction and gust entries
            // only when both bounds match exactly. ToDictionary throws if two readings in one
            // collection share a period.
            Dictionary<string, PhenomenaStreamReading> windSpeedReadingsByTimeAndEnd =
                windReadings.SpeedReadings.Actuals.ToDictionary(r =>
                    $"{r.TimeStart}|{r.TimeEnd}"
                );
            Dictionary<string, PhenomenaStreamReading>? windDirectionReadingsByTimeAndEnd =
                windReadings.DirectionReadings?.Actuals.ToDictionary(r =>
                    $"{r.TimeStart}|{r.TimeEnd}"
                );
            Dictionary<string, PhenomenaStreamReading>? windGustReadingsByTimeAndEnd =
                windReadings.GustReadings?.Actuals.ToDictionary(r =>
                    $"{r.TimeStart}|{r.TimeEnd}"
                );

            // Predictions are indexed apart from actuals, so a prediction joins only direction and
            // gust predictions, never actuals of the same period.
            Dictionary<string, PhenomenaStreamReading> windSpeedPredictionReadingsByTimeAndEnd =
                windReadings.SpeedReadings.Predictions.ToDictionary(r =>
                    $"{r.TimeStart}|{r.TimeEnd}"
                );
            Dictionary<string, PhenomenaStreamReading>? windDirectionPredictionReadingsByTimeAndEnd =
                windReadings.DirectionReadings?.Predictions.ToDictionary(r =>
                    $"{r.TimeStart}|{r.TimeEnd}"
                );
            Dictionary<string, PhenomenaStreamReading>? windGustPredictionReadingsByTimeAndEnd =
                windReadings.GustReadings?.Predictions.ToDictionary(r =>
                    $"{r.TimeStart}|{r.TimeEnd}"
                );

            // Actuals are appended before any prediction, and the list is not sorted here.
            foreach (var windSpeedReadingByTimeAndEnd in windSpeedReadingsByTimeAndEnd)
            {
                ExtractAndAddDataPoint(
                    timeZoneService,
                    userDataManager,
                    dataPoints,
                    windSpeedReadingByTimeAndEnd,
                    windDirectionReadingsByTimeAndEnd,
                    units,
                    displayFormat,
                    isRangeDataPoint,
                    false,
                    start,
                    end,
                    windGustReadingsByTimeAndEnd
                );
            }

            foreach (var windSpeedReadingByTimeAndEnd in windSpeedPredictionReadingsByTimeAndEnd)
            {
                // Passing true marks every point built in this loop as a prediction.
                ExtractAndAddDataPoint(
                    timeZoneService,
                    userDataManager,
                    dataPoints,
                    windSpeedReadingByTimeAndEnd,
                    windDirectionPredictionReadingsByTimeAndEnd,
                    units,
                    displayFormat,
                    isRangeDataPoint,
                    true,
                    start,
                    end,
                    windGustPredictionReadingsByTimeAndEnd
                );
            }

            // In past-24-hour mode the end passed on is one hour later than the end used to filter
            // readings above.
            if (isPast24HDataPoints)
            {
                dataPoints.InsertStartAndEndRangeDataPoints(
                    nowUtc,
                    start,
                    end.AddHours(1),
                    units,
                    displayFormat,
                    timeZoneService,
                    isRangeDataPoint: isRangeDataPoint,
                    isPast24HDataPoints: isPast24HDataPoints,
                    userDataManager
                );
            }
            else
            {
                dataPoints.InsertStartAndEndRangeDataPoints(
                    nowUtc,
                    start,
                    end,
                    units,
                    displayFormat,
                    timeZoneService,
                    isRangeDataPoint: isRangeDataPoint,
                    isPast24HDataPoints: isPast24HDataPoints,
                    userDataManager
                );
            }
        }

        // When the guard failed, this is the empty list created at the start, with no start or end
        // points inserted.
        return dataPoints;
    }
}
