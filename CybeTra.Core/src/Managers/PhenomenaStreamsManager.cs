/*
 * Loads phenomena stream data through a Refit client that is created on first use and reads JSON
 * with Newtonsoft, with most requests going through the local machine cache under keys built from
 * ids. RetrievePhenomenaStreams sends one cached request per group id and zips the results. It
 * then tags every stream with its group id, normalises the phenomena id and flattens everything
 * into one collection. A location lookup follows a chain: the first usable group id, then that
 * group's first stream id, then the stream itself. A group that fails is tracked and reported
 * through an optional callback, and an empty group takes its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Services.Interfaces;
using System.Threading.Tasks;
using Refit;
using Syncfusion.Maui.Buttons;
using CybeTra.Core.Models.Interfaces;
using Sentry;
using CybeTra.Core.Models.Locations;
using System.Threading;
using System.Reactive;
using CybeTra.Core.Models.API.ResponseData.Blocks;

namespace CybeTra.Core.Managers
{
    public class PhenomenaStreamsManager : BaseManager, IPhenomenaStreamsManager
    {
        /// <summary>
        /// Prefix for grouped-stream cache keys, followed by the group id and the height unit.
        /// </summary>
        private const string PhenomenaStreamsGroupedCacheKeyAffix = "PhenomenaStreamsGroupedCacheKeyAffix";
        /// <summary>
        /// Prefix for location cache keys, followed by the weather location id.
        /// </summary>
        private const string WeatherLocationCacheKeyAffix = "WeatherLocationCacheKeyAffix";

        private readonly IDiagnosticsService diagnosticsService;
        private readonly Lazy<IPhenomenaStreamService> phenomenaStreamService;
        private readonly IPhenomenaTransformationService phenomenaTransformationService;
        private readonly ICacheService cacheService;
        private readonly IPreferenceService preferenceService;


        public PhenomenaStreamsManager(
            IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
            IDiagnosticsService diagnosticsService,
            IPhenomenaTransformationService phenomenaTransformationService,
            ICacheService cacheService,
            IPreferenceService preferenceService) : base(globalApiAuthenticatedHttpClientService)
        {
            this.diagnosticsService = diagnosticsService;
            this.phenomenaTransformationService = phenomenaTransformationService;
            this.cacheService = cacheService;
            this.preferenceService = preferenceService;


            // The lambda captures these settings, so the Newtonsoft serializer applies when the
            // client is first built.
            var settings = new RefitSettings
            {
                ContentSerializer = new NewtonsoftJsonContentSerializer()
            };

            phenomenaStreamService = new Lazy<IPhenomenaStreamService>(() => RestService.For<IPhenomenaStreamService>(AuthenticatedHttpClient, settings));
        }

        public IObservable<PhenomenaStreams> RetrievePhenomenaStreams(List<string> phenomenaStreamGroupIds, string heightUnit, TimeSpan siteTimeZoneOffset, System.Action phenomenaGroupRetrievalFailureCallback = null)
        {
            // A null or empty id list gives one empty PhenomenaStreams value and sends no request.
            if (phenomenaStreamGroupIds == null || !phenomenaStreamGroupIds.Any())
            {
                return Observable.Return(new PhenomenaStreams());
            }

            var phenomenaObservables = new List<IObservable<PhenomenaStreamsGrouped>>();
            foreach (var phenomenaStreamGroupId in phenomenaStreamGroupIds)
            {
                // Blank ids are skipped, so they add no source to the zip and no entry to the
                // result.
                if (string.IsNullOrWhiteSpace(phenomenaStreamGroupId))
                {
                    continue;
                }

                // Each group is cached until a date computed from 7 days and the site's time zone
                // offset.
                phenomenaObservables.Add(
                    RetrievePhenomenaStreamsGrouped(phenomenaStreamGroupId, heightUnit, 7.ToCacheExpirationDateInDays(siteTimeZoneOffset))
                        .Catch((Exception exception) =>
                        {
                            diagnosticsService?.TrackError(exception);
                            phenomenaGroupRetrievalFailureCallback?.Invoke();
                            return Observable.Return(PhenomenaStreamsGrouped.Empty);
                        })
                        .Select(phenomenaStreamsGrouped =>
                        {
                            // Records which id produced the result, including the empty fallback,
                            // so the streams can be tagged with it later.
                            phenomenaStreamsGrouped.PhenomenaStreamGroupId = phenomenaStreamGroupId;
                            return phenomenaStreamsGrouped;
                        }));
            }

            // Zip emits lists with one item from each source, in source order. If every id was
            // blank there are no sources, and a single empty list stands in.
            return (phenomenaObservables.Any()
                    ? Observable.Zip(phenomenaObservables)
                    : Observable.Return<IList<PhenomenaStreamsGrouped>>(new List<PhenomenaStreamsGrouped>()))
                .SelectMany(phenomenaStreamsGroupedCollection =>
                {
                    if (phenomenaStreamsGroupedCollection.IsEmpty())
                    {
                        phenomenaGroupRetrievalFailureCallback?.Invoke();
                        return Observable.Empty(Models.API.ResponseData.PhenomenaStream.PhenomenaStreams.Empty);
                    }

                    // Now separate the phenomena streams out and pivot to be tied for each individual phenomena stream objects
                    var allPhenomenaStreams = new List<PhenomenaStream>();
                    // The streams are changed in place before flattening. For example, group A
                    // with 2 streams and group B with 3 give 5 streams, each carrying its group's
                    // id.
                    foreach (var phenomenaStreamsGrouped in phenomenaStreamsGroupedCollection)
                    {
                        phenomenaStreamsGrouped.ForEach(phenomenaStream =>
                        {
                            phenomenaStream.PhenomenaStreamGroupId = phenomenaStreamsGrouped.PhenomenaStreamGroupId;
                            phenomenaTransformationService.NormalisePhenomenaId(phenomenaStream);
                        });

                        allPhenomenaStreams.AddRange(phenomenaStreamsGrouped);
                    }

                    return Observable.Return(new Models.API.ResponseData.PhenomenaStream.PhenomenaStreams(allPhenomenaStreams));
                });
        }

        public IObservable<PhenomenaStreamsLatestReadings> RetrieveLatestPhenomenaStreamReadings(string siteId, IReadOnlyCollection<string> phenomenaIds = null, IReadOnlyCollection<string> unitOfMeasure = null)
        {
            // Ids and units are joined with hyphens into the key. Site "s1" with ids ["a","b"] and
            // no units gives "LatestReadings-s1-a-b-".
            var phenomenaIdsString = phenomenaIds == null ? string.Empty : string.Join("-", phenomenaIds);
            var unitOfMeasureString = unitOfMeasure == null ? string.Empty : string.Join("-", unitOfMeasure);
            string cacheKey = "LatestReadings" + "-" + siteId + "-" + phenomenaIdsString + "-" + unitOfMeasureString;

            return cacheService.LocalMachineCache.GetAndFetchLatestKeyedData<PhenomenaStreamsLatestReadings, string>(
                cacheKey,
                async () => await phenomenaStreamService.Value.RetrieveLatestPhenomenaStreamReadings(siteId, phenomenaIds, unitOfMeasure),
                caller: nameof(RetrieveLatestPhenomenaStreamReadings));
        }

        public IObservable<PhenomenaStreamGroup> RetrievePhenomenaStreamGroup(string phenomenaStreamGroupId)
        {
            // Uses CancellationToken.None, so this overload's request cannot be cancelled.
            return RetrievePhenomenaStreamGroup(phenomenaStreamGroupId, CancellationToken.None);
        }

        public IObservable<PhenomenaStreamGroup> RetrievePhenomenaStreamGroup(string phenomenaStreamGroupId, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(phenomenaStreamGroupId))
            {
                // A blank id returns the empty group without touching the cache.
                return Observable.Return(PhenomenaStreamGroup.Empty);
            }

            return cacheService.LocalMachineCache.GetAndFetchLatestKeyedData<PhenomenaStreamGroup, string>(
                phenomenaStreamGroupId,
                async () => await phenomenaStreamService.Value.RetrievePhenomenaStreamGroup(phenomenaStreamGroupId, cancellationToken),
                retrievalDate => retrievalDate.AddMinutes(60) < DateTimeOffset.UtcNow,
                nameof(RetrievePhenomenaStreamGroup)
            );
        }

        public IObservable<PhenomenaStreamLocation> RetrievePhenomenaStreamLocation(WeatherLocation weatherLocation, TimeSpan siteTimeZoneOffset, CancellationToken cancellationToken)
        {
            // weatherLocation is dereferenced here for the key, so a null location throws before
            // the cache is reached, even though the helper itself accepts null.
            return cacheService.LocalMachineCache.GetOrFetchCacheableObjectKeyedData<PhenomenaStreamLocation, string>(
                WeatherLocationCacheKeyAffix + "-" + weatherLocation.Id,
                async () => await RetrieveLatestPhenomenaStreamLocation(weatherLocation, cancellationToken),
                7.ToCacheExpirationDateInDays(siteTimeZoneOffset),
                nameof(RetrievePhenomenaStreamLocation));
        }

        /// <summary>
        /// Goes straight to the service chain without the cache. Cancellation still propagates, and
        /// other errors are tracked and turned into a new empty location.
        /// </summary>
        public async Task<PhenomenaStreamLocation> RetrieveTaskPhenomenaStreamLocation(WeatherLocation weatherLocation, TimeSpan siteTimeZoneOffset, CancellationToken cancellationToken)
        {
            try
            {
                return await RetrieveLatestPhenomenaStreamLocation(weatherLocation, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
                return new PhenomenaStreamLocation();
            }
        }

        private async Task<PhenomenaStreamLocation> RetrieveLatestPhenomenaStreamLocation(WeatherLocation weatherLocation, CancellationToken cancellationToken)
        {
            // Takes the first group with a non-blank id. A null location or null group list gives
            // null, and so does a list with no usable id.
            var phenomenaStreamGroupId = weatherLocation?.PhenomenaStreamGroups?
                .Where(psg => !string.IsNullOrWhiteSpace(psg.Id))
                .Select(psg => psg.Id)
                .FirstOrDefault();

            if (phenomenaStreamGroupId == null)
            {
                return null;
            }

            // Awaiting the observable yields the last value it emits, so this waits for the cache
            // sequence to complete.
            var phenomenaStreamGroup = await RetrievePhenomenaStreamGroup(phenomenaStreamGroupId, cancellationToken);

            // Only the first non-blank stream id in the group is used, and later streams are
            // ignored.
            var phenomenaStreamId = phenomenaStreamGroup?.PhenomenaStreams?
                .Where(psg => !string.IsNullOrWhiteSpace(psg.PhenomenaStreamId))
                .Select(psg => psg.PhenomenaStreamId)
                .FirstOrDefault();

            if (string.IsNullOrWhiteSpace(phenomenaStreamId))
            {
                return null;
            }

            // This third request is not cached; a null stream gives a null location.
            var phenomenaStream = await phenomenaStreamService.Value.RetrievePhenomenaStream(phenomenaStreamId, cancellationToken);

            return phenomenaStream?.Location;
        }

        private IObservable<PhenomenaStreamsGrouped> RetrievePhenomenaStreamsGrouped(string phenomenaStreamGroupId, string heightUnit, DateTimeOffset expirationDate)
        {
            // Guards direct callers; RetrievePhenomenaStreams already drops blank ids.
            if (string.IsNullOrWhiteSpace(phenomenaStreamGroupId))
            {
                return Observable.Return(PhenomenaStreamsGrouped.Empty);
            }

            return cacheService.LocalMachineCache.GetOrFetchCacheableObjectKeyedData<PhenomenaStreamsGrouped, string>(
                $"{PhenomenaStreamsGroupedCacheKeyAffix}-{phenomenaStreamGroupId}-{heightUnit}",
                async () => await phenomenaStreamService.Value.RetrievePhenomenaStreamsGrouped(phenomenaStreamGroupId, heightUnit),
                expirationDate,
                nameof(RetrievePhenomenaStreamsGrouped));
        }
    }
}
