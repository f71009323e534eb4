/*
 * Extension and helper methods for phenomena stream readings. They classify streams by tile type,
 * decide whether readings are stale, drop duplicate weather-station streams, map streams to
 * phenomena mappings and turn raw readings into chart data points. The instance `ToDataPoints`
 * overload merges a stream's actuals, predictions and Spf readings and passes them through
 * `ToPeriodicalDataPoints`, which filters and converts them using the site time zone from
 * `IUserDataManager`. `UpdateDailyTileTypes` sets the `TileType` that `Is24HTileReadings`,
 * `IsDailyTomorrowReadings`, `IsDailyTodayReadings` and the tile-based `IsOutdated` later read, so
 * it must run before them.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Helpers;
using CybeTra.Core.Helpers.Interfaces;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using static CybeTra.Core.Models.GrowingConditions.PhenomenaMappings;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Services.Interfaces;
using Common.Phenomena.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CybeTra.Core.Extensions;

public static class PhenomenaStreamReadingsExtensions
{
    /// <summary>
    /// Reading `Type` values that `IsPrediction` treats as predictions, compared without regard to
    /// case.
    /// </summary>
    private const string SensorPrediction = "sensor_prediction";
    private const string EtSensorPrediction = "ETo_prediction";

    /// <summary>
    /// Returns the first stream whose `PhenomenaId` equals the given id ignoring case, or null when
    /// none matches or the sequence is empty.
    /// </summary>
    public static IPhenomenaStream FirstOrDefaultPhenomena(this IEnumerable<IPhenomenaStream> phenomenaStreams, string phenomenaId)
    {
        return phenomenaStreams.FirstOrDefault(ps =>
        {
            return string.Equals(ps.PhenomenaId, phenomenaId, StringComparison.OrdinalIgnoreCase);
        });
    }

    /// <summary>
    /// True only when the readings, their metadata and a non-empty `Units` string are all present.
    /// A null `readings` gives false rather than throwing.
    /// </summary>
    public static bool HasUnits(this PhenomenaStreamReadings readings)
    {
        return readings != null &&
            readings.Metadata != null &&
            !string.IsNullOrEmpty(readings.Metadata.Units);
    }

    /// <summary>
    /// A null reading makes both comparisons see a null `Type`, so it counts as not a prediction.
    /// </summary>
    public static bool IsPrediction(this PhenomenaStreamReading reading)
    {
        return string.Equals(reading?.Type, SensorPrediction, StringComparison.OrdinalIgnoreCase) ||
               string.Equals(reading?.Type, EtSensorPrediction, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// True for the six rain, water balance and ET tile types covering the past or next 24 hours.
    /// Null readings give false.
    /// </summary>
    public static bool Is24HTileReadings(this PhenomenaStreamReadings phenomenaStreamReadings)
    {
        if (phenomenaStreamReadings == null)
        {
            return false;
        }

        return phenomenaStreamReadings.TileType == TileType.RainNext24H ||
               phenomenaStreamReadings.TileType == TileType.RainPast24H ||
               phenomenaStreamReadings.TileType == TileType.WaterBalanceNext24H ||
               phenomenaStreamReadings.TileType == TileType.WaterBalancePast24H ||
               phenomenaStreamReadings.TileType == TileType.EtNext24H ||
               phenomenaStreamReadings.TileType == TileType.EtPast24H;
    }

    /// <summary>
    /// Covers the rain, water balance and ET "daily tomorrow" tiles. Null readings give false.
    /// </summary>
    public static bool IsDailyTomorrowReadings(this PhenomenaStreamReadings phenomenaStreamReadings)
    {
        if (phenomenaStreamReadings == null)
        {
            return false;
        }

        return phenomenaStreamReadings.TileType == TileType.RainDailyTomorrow ||
            phenomenaStreamReadings.TileType == TileType.WaterBalanceDailyTomorrow ||
            phenomenaStreamReadings.TileType == TileType.EtDailyTomorrow;
    }
    
    /// <summary>
    /// Only the ET tile has a "daily today" variant, so this is a single comparison.
    /// </summary>
    public static bool IsDailyTodayReadings(this PhenomenaStreamReadings phenomenaStreamReadings)
    {
        if (phenomenaStreamReadings == null)
        {
            return false;
        }

        return phenomenaStreamReadings.TileType == TileType.EtDailyToday;
    }

    /// <summary>
    /// Staleness depends on the tile: RainPast24H is stale after 5 hours, the four ET tiles after 4
    /// hours, and every other tile after 2 hours, measured from `TimeEnd` to now. For example, with
    /// now = 10,000,000 ms and a non-ET tile, the cutoff is 10,000,000 − 7,200,000 = 2,800,000, so
    /// a `TimeEnd` of 2,700,000 is outdated. A null reading makes each lifted comparison false, so
    /// it is reported as not outdated.
    /// </summary>
    public static bool IsOutdated(this PhenomenaStreamReading phenomenaStreamReading, TileType tileType, long? nowInUnixMilliseconds = null)
    {
        // Callers may pass a fixed now in Unix milliseconds so that several readings are judged
        // against one instant.
        nowInUnixMilliseconds ??= DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        var is6HourIntervalStreams = tileType == TileType.EtDailyToday ||
                                     tileType == TileType.EtDailyTomorrow ||
                                     tileType == TileType.EtNext24H ||
                                     tileType == TileType.EtPast24H;

        // RainPast24H returns directly, so its 5-hour rule overrides the ET and default thresholds
        // below.
        if (tileType == TileType.RainPast24H)
        {
            return phenomenaStreamReading?.TimeEnd < nowInUnixMilliseconds - (5 * 60 * 60 * 1000); // 5 Hrs
        }
        
        // The two checks are mutually exclusive through `is6HourIntervalStreams`, so at most one
        // threshold applies.
        if (is6HourIntervalStreams && phenomenaStreamReading?.TimeEnd < nowInUnixMilliseconds - (4 * 60 * 60 * 1000)) // 4 Hrs for 6 hour interval streams
        {
            return true;
        }

        if (!is6HourIntervalStreams && phenomenaStreamReading?.TimeEnd < nowInUnixMilliseconds - (2 * 60 * 60 * 1000)) // 2 Hrs for other streams
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// General form where the caller supplies the age limit in milliseconds. A null reading yields
    /// a null comparison, which is false.
    /// </summary>
    public static bool IsOutdated(this PhenomenaStreamReading phenomenaStreamReading, double beforeInUnixMilliseconds, long? nowInUnixMilliseconds = null)
    {
        nowInUnixMilliseconds ??= DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        return phenomenaStreamReading?.TimeEnd < nowInUnixMilliseconds - beforeInUnixMilliseconds;
    }

    /// <summary>
    /// Groups streams by phenomena id and removes weather-station copies where another source
    /// provides the same phenomenon. A group is kept whole when it has one stream or only
    /// weather-station streams. Otherwise only streams from other groups survive. GroupBy keeps
    /// keys in first-appearance order, so the output keeps that order.
    /// </summary>
    public static IReadOnlyCollection<PhenomenaStreamReadings> RemoveDuplicateWeatherStationStreams(
        this IReadOnlyCollection<PhenomenaStreamReadings> phenomenaStreamReadingsCollection,
        string weatherStationPhenomenaStreamGroupId)
    {
        // Null or empty input returns an empty array, never null.
        if (phenomenaStreamReadingsCollection == null || !phenomenaStreamReadingsCollection.Any())
        {
            return Array.Empty<PhenomenaStreamReadings>();
        }

        var combinedCollection = new List<PhenomenaStreamReadings>();

        // Requires every element and its `Phenomena` to be non-null, because the key is read
        // directly.
        var groupedbyPhenomenaStreams = phenomenaStreamReadingsCollection.GroupBy(phenomenaStreamReadings => phenomenaStreamReadings.Phenomena.Id);

        foreach(var streamGroup in groupedbyPhenomenaStreams)
        {
            if(streamGroup.Count() == 1 || streamGroup.All(phenomenaStreamReadings => phenomenaStreamReadings.PhenomenaStreamGroupId == weatherStationPhenomenaStreamGroupId))
            {
                combinedCollection.AddRange(streamGroup);
            } 
            else if (streamGroup.Key is "ec0dbff4-417e-396e-a486-348ebdd7f26c" or "447fbc5f-8efb-34c4-842c-5aa25bcd1678" or "bd26abf9-fd85-380e-892d-a6d32bb58717")
            {
                // For these three phenomena ids, every non-weather-station stream is kept. With
                // streams [weather station, A, B], both A and B stay.
                combinedCollection.AddRange(streamGroup.Where(phenomenaStreamReadings => phenomenaStreamReadings.PhenomenaStreamGroupId != weatherStationPhenomenaStreamGroupId));
            }
            else
            {
                // For other ids only one stream is kept: the first non-weather-station one.
                // Reaching this branch means the group has more than one stream and not all are
                // weather-station streams, so a match exists. With [weather station, A, B] only A
                // stays.
                combinedCollection.Add(streamGroup.FirstOrDefault(phenomenaStreamReadings => phenomenaStreamReadings.PhenomenaStreamGroupId != weatherStationPhenomenaStreamGroupId));
            }
        }

        return combinedCollection;
    }

    /// <summary>
    /// Copies the stream identity, phenomena, metadata and tile type without the readings
    /// themselves. Null input yields a default instance instead of null.
    /// </summary>
    public static PhenomenaStreamWithMetadata ToPhenomenaStreamWithMetadata(this PhenomenaStreamReadings phenomenaStreamReadings)
    {
        if (phenomenaStreamReadings == null)
        {
            return new PhenomenaStreamWithMetadata();
        }

        return new PhenomenaStreamWithMetadata()
        {
            PhenomenaStreamGroupId = phenomenaStreamReadings.PhenomenaStreamGroupId,
            Phenomena = phenomenaStreamReadings.Phenomena,
            NormalisedPhenomena = phenomenaStreamReadings.NormalisedPhenomena,
            Metadata = phenomenaStreamReadings.Metadata,
            TileType = phenomenaStreamReadings.TileType
        };
    }

    /// <summary>
    /// Sets `TileType` from the phenomena id and the requested daily reading type. Pairs with no
    /// matching case leave `TileType` unchanged; for example, water balance has no `SinceDayStart`
    /// tile. Requires non-null readings and `Phenomena`.
    /// </summary>
    public static void UpdateDailyTileTypes(this PhenomenaStreamReadings phenomenaStreamReadings, DailyTileReadingType dailyTileReadingType)
    {
        switch (phenomenaStreamReadings.Phenomena.Id)
        {
            case "abf4dc15-6a36-3414-9d92-935c545c9dae":
                switch (dailyTileReadingType)
                {
                    case DailyTileReadingType.DailyTomorrow:
                        phenomenaStreamReadings.TileType = TileType.RainDailyTomorrow;
                        break;
                    case DailyTileReadingType.Next24H:
                        phenomenaStreamReadings.TileType = TileType.RainNext24H;
                        break;
                    case DailyTileReadingType.Past24H:
                        phenomenaStreamReadings.TileType = TileType.RainPast24H;
                        break;
                    case DailyTileReadingType.SinceDayStart:
                        phenomenaStreamReadings.TileType = TileType.RainSinceDayStart;
                        break;
                }

                break;

            case "18324bba-cf1a-306f-86c7-3e8125cd73bd":
                switch (dailyTileReadingType)
                {
                    case DailyTileReadingType.Next24H:
                        phenomenaStreamReadings.TileType = TileType.WaterBalanceNext24H;
                        break;
                    case DailyTileReadingType.Past24H:
                        phenomenaStreamReadings.TileType = TileType.WaterBalancePast24H;
                        break;

                    case DailyTileReadingType.DailyTomorrow:
                        phenomenaStreamReadings.TileType = TileType.WaterBalanceDailyTomorrow;
                        break;
                }
                break;
            
            case "8364729a-307d-3da5-b9af-45c12eabc309":
                switch (dailyTileReadingType)
                {
                    case DailyTileReadingType.Past24H:
                        phenomenaStreamReadings.TileType = TileType.EtPast24H;
                        break;
                    case DailyTileReadingType.Next24H:
                        phenomenaStreamReadings.TileType = TileType.EtNext24H;
                        break;
                    case DailyTileReadingType.DailyTomorrow:
                        phenomenaStreamReadings.TileType = TileType.EtDailyTomorrow;
                        break;
                    case DailyTileReadingType.DailyToday:
                        phenomenaStreamReadings.TileType = TileType.EtDailyToday;
                        break;
                }
                break;
            
            // This id gets `EtoPast24H` whatever `dailyTileReadingType` is passed.
            case "ce1707c8-7ca1-357c-89ff-1ddd792b5804":
                phenomenaStreamReadings.TileType = TileType.EtoPast24H;
                break;
        }
    }

    /// <summary>
    /// Thin public entry point over `ToPeriodicalDataPoints`, which does the filtering, conversion
    /// and range padding.
    /// </summary>
    public static List<IDataPoint> ToDataPoints(this IReadOnlyCollection<PhenomenaStreamReading> readings, DateTimeOffset start, DateTimeOffset end, PhenomenaStreamReadingType readingType, ITimeZoneService timeZoneService, IUserDataManager userUserDataManager, string units, string displayFormat, bool isPast24HDataPoints = false, bool isClimoReading = false)
    {
        return ToPeriodicalDataPoints(readings, start, end, readingType, timeZoneService, userUserDataManager, units, displayFormat, isPast24HDataPoints, isClimoReading);
    }

    /// <summary>
    /// Null readings give an empty list. The result is sorted by `DateTime` after conversion.
    /// </summary>
    public static List<IDataPoint> ToDataPoints(this PhenomenaStreamReadings readings, DateTimeOffset start, DateTimeOffset end, PhenomenaStreamReadingType readingType, ITimeZoneService timeZoneService, IUserDataManager userDataManager, string units, string displayFormat, bool isClimoReading = false)
    {
        if (readings == null)
        {
            return new List<IDataPoint>();
        }

        // Actuals, predictions and Spf readings are merged into one list. `isPast24HDataPoints` is
        // left at its default false, so no extra hour is added to `end`.
        var readingsToProcess = readings.Actuals.Concat(readings.Predictions).Concat(readings.Spf).ToList();
        var dataPoints = new List<IDataPoint>();

        dataPoints.AddRange(ToDataPoints(readingsToProcess, start, end, readingType, timeZoneService, userDataManager, units, displayFormat, isClimoReading: isClimoReading));

        // Re-sorting is needed because `ToPeriodicalDataPoints` sorts by `TimeStart` and then
        // inserts range points, so the result may not be ordered by date.
        return dataPoints.OrderBy(dp => dp.DateTime).ToList();
    }

    /// <summary>
    /// Looks up the mapping by normalised phenomena id. Unknown ids containing the soil moisture or
    /// soil temperature prefix fall back to the generic entries, and anything else returns null.
    /// The result is always a clone, so setting `Height` never alters the shared `Mappings`
    /// dictionary.
    /// </summary>
    public static PhenomenaMapping ToPhenomenaMapping(this PhenomenaStreamReadings phenomenaStreamReadings)
    {
        if (string.IsNullOrWhiteSpace(phenomenaStreamReadings?.NormalisedPhenomena?.Id))
        {
            return null;
        }

        // Equals a prefix constant only when the id contains that prefix; otherwise it is the id
        // itself and matches neither fallback.
        var phenomenaTypeId = ToPhenomenaTypeId(phenomenaStreamReadings.NormalisedPhenomena.Id);

        if (!Mappings.TryGetValue(phenomenaStreamReadings.NormalisedPhenomena.Id, out var phenomenaMapping))
        {
            if (phenomenaTypeId == SoilMoistureStreamsNamePrefix)
            {
                phenomenaMapping = Mappings["Soil Moisture"];
            }
            else if(phenomenaTypeId == SoilTempStreamsNamePrefix)
            {
                phenomenaMapping = Mappings["Soil Temperature"];
            }
            else
            {
                return null;
            }

            // The fallback entry is a copy of the shared Mappings entry. It takes the id of the
            // stream currently being mapped.
            phenomenaMapping = phenomenaMapping.Clone();
            phenomenaMapping.PhenomenaId = phenomenaStreamReadings.NormalisedPhenomena.Id;
        }
        else
        {
            phenomenaMapping = phenomenaMapping.Clone();
        }

        // Height comes from the stream's depth metadata and is null when there is no depth.
        phenomenaMapping.Height = phenomenaStreamReadings.Metadata?.Depth?.Value;

        return phenomenaMapping;
    }

    /// <summary>
    /// Blank or unknown ids both map to `NotSpecified`, so callers never get an exception or null.
    /// </summary>
    public static PhenomenaType ToPhenomenaType(this string phenomenaId)
    {
        if (string.IsNullOrWhiteSpace(phenomenaId))
        {
            return PhenomenaType.NotSpecified;
        }

        if (PhenomenaMappings.MappingTypes.TryGetValue(phenomenaId, out var phenomenaType))
        {
            return phenomenaType;
        }

        return PhenomenaType.NotSpecified;
    }

    /// <summary>
    /// Collapses per-sensor ids into one type id by testing, in order, for the soil moisture, soil
    /// temperature and leaf wetness prefixes. The first match wins.
    /// </summary>
    public static string ToPhenomenaTypeId(this string phenomenaId)
    {
        // Matching uses a lower-cased copy, but ids that match no prefix are returned in their
        // original casing.
        var normalisedPhenomenaId = phenomenaId?.ToLower();

        if (string.IsNullOrWhiteSpace(normalisedPhenomenaId))
        {
            return phenomenaId;
        }

        if(normalisedPhenomenaId.Contains(SoilMoistureStreamsNamePrefix))
        {
            return SoilMoistureStreamsNamePrefix;
        }
        
        if(normalisedPhenomenaId.Contains(SoilTempStreamsNamePrefix))
        {
            return SoilTempStreamsNamePrefix;
        }
        
        if (normalisedPhenomenaId.Contains(LeafWetnessStreamsNamePrefix))
        {
            return LeafWetnessStreamsNamePrefix;
        }

        // Unmatched ids pass through unchanged, so callers can compare the result with the prefix
        // constants directly.
        return phenomenaId;
    }
    
    /// <summary>
    /// An empty or null unit returns an empty string without calling the manager. A unit the
    /// manager does not know returns null.
    /// </summary>
    public static async Task<string> ToDisplayUnit(this string unit, IUnitDetailsManager unitDetailsManager)
    {
        if (string.IsNullOrEmpty(unit))
        {
            return string.Empty;
        }

        var unitDetails = await unitDetailsManager.Get(unit);

        return unitDetails?.DisplayUnit;
    }

    /// <summary>
    /// Builds one point per site-local day, starting at the date of `startDateOffset`, for 7 +
    /// `additionalDays` days. Each point holds the `Sum` of the latest reading ending inside that
    /// day. Days without a reading still get a point with a null value, so the result length is
    /// always 7 + `additionalDays`.
    /// </summary>
    public static List<IDataPoint> ToSevenDaySumDataPoints(PhenomenaStreamReadings readings, DateTimeOffset startDateOffset, string units, string displayFormat, DateTimeOffset nowInSiteTime, IUserDataManager userDataManager, ITimeZoneService timeZoneService, int additionalDays = 0)
    {
        var dataPoints = new List<IDataPoint>();

        // Sorting by `TimeEnd` makes `LastOrDefault` below pick the latest reading in each day.
        // Missing readings or data leave this null and every value null.
        var dataOrdered = readings?.Data?.OrderBy(r => r.TimeEnd).ToList();

        for (var i = 0; i < 7 + additionalDays; i++)
        {
            // The offset is looked up separately for each day's start and end, so a day that
            // crosses an offset change gets the right boundary at each end. When the lookup fails,
            // the site's fixed offset is used.
            var startOffset = timeZoneService.RetrieveSiteTimeOffset(startDateOffset.AddDays(i).Date, userDataManager.SiteTimeZoneId) ?? userDataManager.SiteTimeZoneOffset;
            var startOfDay = new DateTimeOffset(startDateOffset.AddDays(i).Date, startOffset);
            var endOffset = timeZoneService.RetrieveSiteTimeOffset(startOfDay.AddDays(1).Date, userDataManager.SiteTimeZoneId) ?? userDataManager.SiteTimeZoneOffset;
            var endOfDay = new DateTimeOffset(startOfDay.AddDays(1).Date, endOffset);

            // The window excludes the start and includes the end, so a reading ending exactly at
            // midnight belongs to the day before.
            var reading = dataOrdered?.LastOrDefault(r => r.TimeEnd > startOfDay.ToUnixTimeMilliseconds()
                              && r.TimeEnd <= endOfDay.ToUnixTimeMilliseconds());

            var value = reading?.Value?.Sum;

            // The flag is set for days that begin after the current site time.
            var isOutdated = startOfDay > nowInSiteTime;
            var dp = new DataPoint(startOfDay.DateTime, (double?)value, units, displayFormat, 0, 100, isOutdated);
            dataPoints.Add(dp);
        }

        return dataPoints;
    }

    /// <summary>
    /// Sorts readings by `TimeStart` and skips null readings, readings whose end time cannot be
    /// converted to site time, and readings ending outside [start, end] in UTC. It then converts
    /// each value to a data point stamped with its site-local end time and finally asks
    /// `InsertStartAndEndRangeDataPoints` to pad the series at its boundaries.
    /// </summary>
    private static List<IDataPoint> ToPeriodicalDataPoints(this IReadOnlyCollection<PhenomenaStreamReading> readings, DateTimeOffset start, DateTimeOffset end, PhenomenaStreamReadingType readingType, ITimeZoneService timeZoneService, IUserDataManager userDataManager, string units, string displayFormat, bool isPast24HDataPoints, bool isClimoReading)
    {
        var nowAsUtcDateOffset = DateTimeOffset.UtcNow;
        var startAsUtcDateOffset = start.ToUniversalTime();
        var endAsUtcDateOffset = end.ToUniversalTime();
        var dataPoints = new List<IDataPoint>();

        foreach (var reading in readings.OrderBy(r => r.TimeStart).ToList())
        {
            if (reading == null)
            {
                continue;
            }
            
            var siteTimeEnd = timeZoneService.ConvertUtcToSiteTime(reading.TimeEndAsDateTimeOffset.UtcDateTime, userDataManager.SiteTimeZoneId);

            // Both bounds are inclusive, so a reading ending exactly at `start` or `end` is kept.
            if (!siteTimeEnd.HasValue || reading.TimeEndAsDateTimeOffset.UtcDateTime < startAsUtcDateOffset || reading.TimeEndAsDateTimeOffset.UtcDateTime > endAsUtcDateOffset)
            {
                continue;
            }

            // Prediction status here comes from the end time alone (ending now or later), not from
            // the reading's `Type` as in `IsPrediction`.
            var isPrediction = reading.TimeEndAsDateTimeOffset >= nowAsUtcDateOffset;
            var dataPoint = reading.Value?.ToDataPoint(siteTimeEnd.Value, readingType, units, isPrediction, displayFormat, isClimoReading);

            if(dataPoint != null)
            {
                dataPoints.Add(dataPoint);
            }
        }

        var isRange = readingType == PhenomenaStreamReadingType.Range;

        // For past-24-hour series the end bound passed for padding is extended by one hour. The
        // filter above still used the unextended `end`.
        if (isPast24HDataPoints)
        {
            dataPoints.InsertStartAndEndRangeDataPoints(nowAsUtcDateOffset, start, end.AddHours(1), units, displayFormat, timeZoneService, isRange, isPast24HDataPoints, userDataManager);
        }

        else
        {

            dataPoints.InsertStartAndEndRangeDataPoints(nowAsUtcDateOffset, start, end, units, displayFormat, timeZoneService, isRange, isPast24HDataPoints, userDataManager);
        }

        return dataPoints;
    }
}
