/*
 * Fetches a planting's growth stages and phenomena stream readings for given time windows, and
 * stores most results in the local machine cache under versioned keys. The public read methods
 * first return an empty result when the group id is blank or no phenomena ids are given. Otherwise
 * they build a cache key and hand a fetch delegate to one of two cache helpers, or call directly
 * without the cache. Every readings path ends in the private long-based
 * RetrievePhenomenaStreamReadings, which calls the lazily created stream service and then stamps
 * each reading in PreProcessReadings. The Task-returning overloads turn any failure except
 * cancellation into an empty result.
 */
using System.Reactive.Linq;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.API.ResponseData.Plantings;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Managers;

public class GrowingConditionsManager : BaseManager, IGrowingConditionsManager
{
    /// <summary>
    /// nameof makes the constant's value its own name, so this text becomes a fixed segment that
    /// keeps next-week keys apart from past-week keys for the same group and window.
    /// </summary>
    private const string NextSevenDaysPhenomenaStreamReadingsCacheKey = nameof(NextSevenDaysPhenomenaStreamReadingsCacheKey);

    private const string PastSevenDaysPhenomenaStreamReadingsCacheKey = nameof(PastSevenDaysPhenomenaStreamReadingsCacheKey);

    /// <summary>
    /// string.Format turns a null planting id into an empty string, so a call without a planting
    /// still adds the segment "planting", while id 42 gives "planting42".
    /// </summary>
    private const string PlantingFormat = "planting{0}";

    /// <summary>
    /// Gives one growth-stage entry per planting, for example "planting-42-growthstages" for id 42,
    /// before versioning.
    /// </summary>
    private const string PlantingGrowthStagesCacheKeyFormat = "planting-{0}-growthstages";

    private readonly IDiagnosticsService diagnosticsService;

    /// <summary>
    /// The REST client is built on first use of Value, not in the constructor, so the
    /// AuthenticatedHttpClient from the base class is read at that first call.
    /// </summary>
    private readonly Lazy<IPhenomenaStreamService> phenomenaStreamService;

    private readonly Lazy<IPlantingService> plantingService;

    private readonly IPhenomenaTransformationService phenomenaTransformationService;

    private readonly ICacheService cacheService;

    public GrowingConditionsManager(
        IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
        IDiagnosticsService diagnosticsService,
        IPhenomenaTransformationService phenomenaTransformationService,
        ICacheService cacheService,
        IInternalRestService internalRestService)
        : base(globalApiAuthenticatedHttpClientService)
    {
        this.diagnosticsService = diagnosticsService;
        // Both factories take the same authenticated client through the internal REST service;
        // only the interface they request differs.
        phenomenaStreamService = new Lazy<IPhenomenaStreamService>(() => internalRestService.For<IPhenomenaStreamService>(AuthenticatedHttpClient));
        plantingService = new Lazy<IPlantingService>(() => internalRestService.For<IPlantingService>(AuthenticatedHttpClient));
        this.phenomenaTransformationService = phenomenaTransformationService;
        this.cacheService = cacheService;
    }

    public IObservable<List<GrowthStage>?> RetrieveGrowthStages(string plantingId, DateTimeOffset cacheExpirationDateTime)
    {
        // Serves the stored list until cacheExpirationDateTime and calls the planting service only
        // when the entry is missing or expired.
        return cacheService.LocalMachineCache.GetOrFetchObjectKeyedData(
            cacheService.CreateVersionedCacheKey(string.Format(PlantingGrowthStagesCacheKeyFormat, plantingId)),
            async () =>
            {
                // A null response becomes an empty list, so the Any check below cannot throw and
                // callers never get null from this fetch.
                var growthStages = await plantingService.Value.RetrievePlantingGrowthStages(plantingId) ?? [];
                if (!growthStages.Any())
                {
                    // An empty list is reported to diagnostics as an error but is still returned
                    // as the result, not thrown.
                    diagnosticsService.TrackError(new Exception("No growth stages returned for planting " + plantingId));
                }
                return growthStages;
            },
            cacheExpirationDateTime);
    }

    public IObservable<PhenomenaStreamGroupReadings> RetrieveNextSevenDaysPhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        DateTimeOffset startOfTomorrowOffset,
        DateTimeOffset weekFutureOffset,
        PhenomenaStreamReadingFrequency frequency,
        CancellationToken cancellationToken,
        string? plantingId = null,
        string? depthUnit = null)
    {
        // The test phenomenaIds?.Any() != true is true both for a null collection and for an empty
        // one. In either case an empty result comes back without touching the cache or the
        // network.
        if (string.IsNullOrWhiteSpace(phenomenaStreamGroupId) || phenomenaIds?.Any() != true)
        {
            return Observable.Return(PhenomenaStreamGroupReadings.Empty);
        }

        // Next-week readings expire four hours after the request, measured in UTC, so forecast
        // data is fetched again at most that often per key.
        var cacheExpirationDateTime = DateTimeOffset.UtcNow.AddHours(4);
        // The key holds both window bounds in Unix milliseconds, the frequency name, the planting
        // segment and the depth unit. Calls for the same group that differ in any of these get
        // separate entries.
        var cacheKey =
            $"{phenomenaStreamGroupId}-{NextSevenDaysPhenomenaStreamReadingsCacheKey}-{startOfTomorrowOffset.ToUnixTimeMilliseconds()}-{weekFutureOffset.ToUnixTimeMilliseconds()}-{frequency}-{string.Format(PlantingFormat, plantingId)}-{depthUnit}";
        if (unitOfMeasure != null)
        {
            // Units are appended with no separator in front. For example, depth unit "cm" and
            // units ["C","mm"] end the key with "-cmC-mm".
            cacheKey += string.Join("-", unitOfMeasure);
        }

        return cacheService.LocalMachineCache.GetOrFetchObjectKeyedData(
            cacheService.CreateVersionedCacheKey(cacheKey),
            async () =>
            {
                // The bounds are converted inside the delegate, so this work and the request
                // happen only when the cache has to fetch.
                var from = startOfTomorrowOffset.ToUnixTimeMilliseconds();
                var to = weekFutureOffset.ToUnixTimeMilliseconds();
                var nextWeekReadings = await RetrievePhenomenaStreamReadings(
                    phenomenaStreamGroupId,
                    phenomenaIds,
                    unitOfMeasure,
                    from,
                    to,
                    frequency,
                    plantingId,
                    cancellationToken,
                    depthUnit: depthUnit);

                return nextWeekReadings;
            },
            cacheExpirationDateTime);
    }

    public IObservable<PhenomenaStreamGroupReadings> RetrievePastSevenDaysPhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        DateTimeOffset weekAgoOffset,
        DateTimeOffset beginningOfTodayOffset,
        PhenomenaStreamReadingFrequency frequency,
        CancellationToken cancellationToken,
        string? plantingId = null,
        string? depthUnit = null)
    {
        if (string.IsNullOrWhiteSpace(phenomenaStreamGroupId) || phenomenaIds?.Any() != true)
        {
            return Observable.Return(PhenomenaStreamGroupReadings.Empty);
        }

        // The entry lives until one day after the given start of today. If that is midnight,
        // past-week readings stay cached until the next midnight in the same offset.
        var cacheExpirationDateTime = beginningOfTodayOffset.AddDays(1);
        // Unlike the next-week key, the end of the window comes before its start here, even though
        // the fetch below asks from weekAgoOffset to beginningOfTodayOffset.
        var cacheKey =
            $"{phenomenaStreamGroupId}-{PastSevenDaysPhenomenaStreamReadingsCacheKey}-{beginningOfTodayOffset.ToUnixTimeMilliseconds()}-{weekAgoOffset.ToUnixTimeMilliseconds()}-{frequency}-{string.Format(PlantingFormat, plantingId)}-{depthUnit}";
        if (unitOfMeasure != null)
        {
            cacheKey += string.Join("-", unitOfMeasure);
        }

        return cacheService.LocalMachineCache.GetOrFetchObjectKeyedData(
            cacheService.CreateVersionedCacheKey(cacheKey),
            async () =>
            {
                var from = weekAgoOffset.ToUnixTimeMilliseconds();
                var to = beginningOfTodayOffset.ToUnixTimeMilliseconds();
                var pastWeekReadings = await RetrievePhenomenaStreamReadings(
                    phenomenaStreamGroupId,
                    phenomenaIds,
                    unitOfMeasure,
                    from,
                    to,
                    frequency,
                    plantingId,
                    cancellationToken,
                    depthUnit: depthUnit);

                return pastWeekReadings;
            },
            cacheExpirationDateTime);
    }

    /// <summary>
    /// Use with <see cref="ReadingsPollingService.SubscribePollingFromObservable"/> and <see cref="ReadingsPollingService.SubscribePollingFromTask"/>
    /// </summary>
    public IObservable<PhenomenaStreamGroupReadings> RetrieveDailyTilesPhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        DateTimeOffset timeStart,
        DateTimeOffset timeEnd,
        DailyTileReadingType dailyTileReadingType,
        string cacheKey,
        CancellationToken cancellationToken,
        string? plantingId = null,
        string? depthUnit = null)
    {
        // This guard uses IsNullOrEmpty, so a whitespace-only group id gets through. On failure it
        // returns a new empty-constructed instance rather than the shared Empty value.
        if (string.IsNullOrEmpty(phenomenaStreamGroupId) || phenomenaIds?.Any() != true)
        {
            return Observable.Return(new PhenomenaStreamGroupReadings());
        }

        // The caller supplies the cache key, which is only versioned here. The fetch always
        // requests Raw frequency with sumUp set, whatever the tile type.
        return cacheService.LocalMachineCache.GetAndFetchLatestKeyedData(
            cacheService.CreateVersionedCacheKey(cacheKey),
            async () =>
            {
                var from = timeStart.ToUnixTimeMilliseconds();
                var to = timeEnd.ToUnixTimeMilliseconds();
                var readings = await RetrievePhenomenaStreamReadings(
                    phenomenaStreamGroupId,
                    phenomenaIds,
                    unitOfMeasure,
                    from,
                    to,
                    PhenomenaStreamReadingFrequency.Raw,
                    plantingId,
                    cancellationToken,
                    sumUp: true,
                    depthUnit: depthUnit);

                // Each stream's readings are tagged with the requested tile type. This happens
                // before the wrapper is built, so the cached result already carries the types.
                readings.Readings.ToList().ForEach(phenomenaStreamReadings =>
                    phenomenaStreamReadings.UpdateDailyTileTypes(dailyTileReadingType));

                // The result is a DailyTilePhenomenaStreamGroupReadings that carries the tile
                // type, marked as not cached, and holds the readings from the service response.
                return new DailyTilePhenomenaStreamGroupReadings(dailyTileReadingType) { Cached = false, Readings = readings.Readings };
            });
    }

    public async Task<PhenomenaStreamGroupReadings> RetrieveDailyTilesPhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        DateTimeOffset timeStart,
        DateTimeOffset timeEnd,
        DailyTileReadingType dailyTileReadingType,
        CancellationToken cancellationToken,
        string? plantingId = null,
        string? depthUnit = null)
    {
        // Same validation as the observable overload, but nothing here reads or writes the cache,
        // so every call reaches the service.
        if (string.IsNullOrEmpty(phenomenaStreamGroupId) || phenomenaIds?.Any() != true)
        {
            return PhenomenaStreamGroupReadings.Empty;
        }

        var from = timeStart.ToUnixTimeMilliseconds();
        var to = timeEnd.ToUnixTimeMilliseconds();
        try
        {
            var readings = await RetrievePhenomenaStreamReadings(
                phenomenaStreamGroupId,
                phenomenaIds,
                unitOfMeasure,
                from,
                to,
                PhenomenaStreamReadingFrequency.Raw,
                plantingId,
                cancellationToken,
                sumUp: true,
                depthUnit: depthUnit);

            readings.Readings.ToList().ForEach(phenomenaStreamReadings =>
                phenomenaStreamReadings.UpdateDailyTileTypes(dailyTileReadingType));

            return new DailyTilePhenomenaStreamGroupReadings(dailyTileReadingType) { Cached = false, Readings = readings.Readings };
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception)
        {
            // Any other failure, such as an HTTP or parsing error, yields the shared Empty value
            // without any diagnostics.
            return PhenomenaStreamGroupReadings.Empty;
        }
    }

    public IObservable<PhenomenaStreamGroupReadings> RetrieveDailyPhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        DateTimeOffset timeStart,
        DateTimeOffset timeEnd,
        string cacheKey,
        CancellationToken cancellationToken,
        string? plantingId = null,
        string? depthUnit = null)
    {
        if (string.IsNullOrEmpty(phenomenaStreamGroupId) || phenomenaIds?.Any() != true)
        {
            return Observable.Return(new PhenomenaStreamGroupReadings());
        }

        // Same flow as the daily-tiles observable, but with Hourly frequency, no tile tagging and
        // no exception handling. A failed fetch therefore surfaces through the observable.
        return cacheService.LocalMachineCache.GetAndFetchLatestKeyedData(
            cacheService.CreateVersionedCacheKey(cacheKey),
            async () =>
            {
                var from = timeStart.ToUnixTimeMilliseconds();
                var to = timeEnd.ToUnixTimeMilliseconds();
                var readings = await RetrievePhenomenaStreamReadings(
                    phenomenaStreamGroupId,
                    phenomenaIds,
                    unitOfMeasure,
                    from,
                    to,
                    PhenomenaStreamReadingFrequency.Hourly,
                    plantingId,
                    cancellationToken,
                    sumUp: true,
                    depthUnit: depthUnit);

                return readings;
            });
    }

    public IObservable<PhenomenaStreamGroupReadings> RetrievePhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        DateTimeOffset timeStart,
        DateTimeOffset timeEnd,
        PhenomenaStreamReadingFrequency frequency,
        CancellationToken cancellationToken,
        string? plantingId = null,
        string? cacheKey = null,
        bool handleException = false,
        string? depthUnit = null)
    {
        if (string.IsNullOrEmpty(phenomenaStreamGroupId) || phenomenaIds?.Any() != true)
        {
            return Observable.Return(new PhenomenaStreamGroupReadings());
        }

        // These bounds are used both in the derived key and by the fetch delegate, so the key
        // always matches the window that is requested.
        var from = timeStart.ToUnixTimeMilliseconds();
        var to = timeEnd.ToUnixTimeMilliseconds();

        // With no caller key, one is derived. For example, group "g", bounds 1000 and 2000,
        // Hourly, ids ["a","b"], no units, no depth and no planting give
        // "g-1000-2000-Hourly-a-b---planting".
        cacheKey = string.IsNullOrWhiteSpace(cacheKey)
            ? CreatePhenomenaStreamReadingsCacheKey(phenomenaStreamGroupId, from, to, frequency.ToString(), unitOfMeasure,
                depthUnit, phenomenaIds.ToArray()) + $"-{string.Format(PlantingFormat, plantingId)}"
            : cacheKey;

        return cacheService.LocalMachineCache.GetAndFetchLatestKeyedData(
            cacheService.CreateVersionedCacheKey(cacheKey),
            async () =>
            {
                try
                {
                    var readings = await RetrievePhenomenaStreamReadings(
                        phenomenaStreamGroupId,
                        phenomenaIds,
                        unitOfMeasure,
                        from,
                        to,
                        frequency,
                        plantingId,
                        cancellationToken,
                        depthUnit: depthUnit);

                    return readings;
                }
                catch (Exception e)
                {
                    // With handleException false the original exception propagates through the
                    // observable. With true it is reported to diagnostics and replaced by Empty.
                    if (!handleException)
                    {
                        throw;
                    }

                    diagnosticsService.TrackError(e);

                    return PhenomenaStreamGroupReadings.Empty;
                }
            });
    }

    /// <summary>
    /// Use with <see cref="ReadingsPollingService.SubscribePollingFromTask"/>
    /// </summary>
    public async Task<PhenomenaStreamGroupReadings> RetrievePhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        DateTimeOffset timeStart,
        DateTimeOffset timeEnd,
        PhenomenaStreamReadingFrequency frequency,
        CancellationToken cancellationToken,
        string? plantingId = null,
        string? depthUnit = null)
    {
        // Uncached variant: each call reaches the service, and only cancellation escapes as an
        // exception.
        if (string.IsNullOrEmpty(phenomenaStreamGroupId) || phenomenaIds?.Any() != true)
        {
            return PhenomenaStreamGroupReadings.Empty;
        }

        var from = timeStart.ToUnixTimeMilliseconds();
        var to = timeEnd.ToUnixTimeMilliseconds();
        try
        {
            return await RetrievePhenomenaStreamReadings(
                phenomenaStreamGroupId,
                phenomenaIds,
                unitOfMeasure,
                from,
                to,
                frequency,
                plantingId,
                cancellationToken,
                depthUnit: depthUnit);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception)
        {
            return PhenomenaStreamGroupReadings.Empty;
        }
    }

    /// <summary>
    /// Builds the default key from the group, the bounds, the frequency name, the ids, the units
    /// and the depth unit in that fixed order. The order of ids and units matters, so ["a","b"] and
    /// ["b","a"] produce different keys.
    /// </summary>
    private string CreatePhenomenaStreamReadingsCacheKey(
        string phenomenaStreamGroupId,
        long timeStartUnix,
        long timeEndUnix,
        string frequency,
        IReadOnlyCollection<string>? unitOfMeasure,
        string? depthUnit,
        params string[] phenomenaIds)
    {
        var joinedPhenomenaIds = string.Empty;
        // An empty ids array leaves the segment empty. Otherwise each id is preceded by a dash,
        // for example ["a","b"] gives "-a-b".
        if (phenomenaIds.Any())
        {
            joinedPhenomenaIds = "-" + string.Join("-", phenomenaIds);
        }

        var joinedUnitOfMeasure = string.Empty;
        if (unitOfMeasure != null)
        {
            joinedUnitOfMeasure = "-" + string.Join("-", unitOfMeasure);
        }

        // The units segment adds its own leading dash after the template's dash. Units ["C"] with
        // depth "cm" therefore end the key with "--C-cm", and null units leave "--cm".
        return $"{phenomenaStreamGroupId}-{timeStartUnix}-{timeEndUnix}-{frequency}{joinedPhenomenaIds}-{joinedUnitOfMeasure}-{depthUnit}";
    }

    private async Task<PhenomenaStreamGroupReadings> RetrievePhenomenaStreamReadings(
        string phenomenaStreamGroupId,
        IReadOnlyCollection<string>? phenomenaIds,
        IReadOnlyCollection<string>? unitOfMeasure,
        long dateFromUnix,
        long dateToUnix,
        PhenomenaStreamReadingFrequency frequency,
        string? plantingId,
        CancellationToken cancellationToken,
        bool sumUp = false,
        string? depthUnit = null)
    {
        // The frequency goes out as its lower-cased enum name, for example Raw becomes "raw".
        // sumUp is passed through as given, defaulting to false for the next-week, past-week and
        // general readings paths.
        var phenomenaStreamGroupReadings = await phenomenaStreamService.Value.RetrievePhenomenaStreamReadings(
            phenomenaStreamGroupId,
            phenomenaIds,
            unitOfMeasure,
            dateFromUnix,
            dateToUnix,
            frequency.ToString().ToLower(),
            cancellationToken,
            plantingId,
            sumUp,
            depthUnit);

        // The response is changed in place before it is returned, so whatever the cache helpers
        // store already carries the group id, the normalised phenomena and the tile types.
        PreProcessReadings(phenomenaStreamGroupReadings, phenomenaStreamGroupId);

        return phenomenaStreamGroupReadings;
    }

    private void PreProcessReadings(IPhenomenaStreamGroupReadings? phenomenaStreamGroupReadings, string phenomenaStreamGroupId)
    {
        // A null or empty response is left as it is and returned unchanged by the caller.
        if (phenomenaStreamGroupReadings is { IsEmpty: false })
        {
            foreach (var reading in phenomenaStreamGroupReadings.Readings)
            {
                // The group id is copied onto every reading, so later code can tell which group a
                // reading came from once the readings are split apart.
                reading.PhenomenaStreamGroupId = phenomenaStreamGroupId;
                // The normalised id comes from the transformation service; the raw Phenomena value
                // itself is left unchanged.
                reading.NormalisedPhenomena = phenomenaTransformationService.NormalisePhenomenaId(reading.Phenomena);
                reading.TileType = reading.Phenomena.ToTileType();
            }
        }
    }
}
