/*
 * Declares the calls that fetch growth stages and phenomena stream readings for a stream group
 * over a time window. Most return IObservable streams, and two return a single Task result. Each
 * range is given as a DateTimeOffset start followed by an end. In every reading method, optional
 * plantingId and depthUnit parameters follow the CancellationToken.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.Plantings;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface IGrowingConditionsManager
    {
        /// <summary>
        /// Takes an absolute expiry moment rather than a duration.
        /// </summary>
        IObservable<List<GrowthStage>> RetrieveGrowthStages(string plantingId, DateTimeOffset cacheExpirationDateTime);
        /// <summary>
        /// The window runs from startOfTomorrowOffset to weekFutureOffset, mirroring the
        /// past-seven-days call, which runs from weekAgoOffset to endOfYesterdayOffset.
        /// </summary>
        IObservable<PhenomenaStreamGroupReadings> RetrieveNextSevenDaysPhenomenaStreamReadings(
            string phenomenaStreamGroupId,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            DateTimeOffset startOfTomorrowOffset,
            DateTimeOffset weekFutureOffset,
            PhenomenaStreamReadingFrequency frequency,
            CancellationToken cancellationToken,
            string plantingId = null,
            string depthUnit = null);
        IObservable<PhenomenaStreamGroupReadings> RetrievePastSevenDaysPhenomenaStreamReadings(
            string phenomenaStreamGroupId,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            DateTimeOffset weekAgoOffset,
            DateTimeOffset endOfYesterdayOffset,
            PhenomenaStreamReadingFrequency frequency,
            CancellationToken cancellationToken,
            string plantingId = null,
            string depthUnit = null);
        /// <summary>
        /// Differs from the Task overload only by the string cacheKey placed before the
        /// CancellationToken. Because the token's type differs from cacheKey's, a positional call
        /// matches exactly one of the two.
        /// </summary>
        IObservable<PhenomenaStreamGroupReadings> RetrieveDailyTilesPhenomenaStreamReadings(
            string phenomenaStreamGroupId,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            DailyTileReadingType dailyTileReadingType,
            string cacheKey,
            CancellationToken cancellationToken,
            string plantingId = null,
            string depthUnit = null);
        Task<PhenomenaStreamGroupReadings> RetrieveDailyTilesPhenomenaStreamReadings(
            string phenomenaStreamGroupId,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            DailyTileReadingType dailyTileReadingType,
            CancellationToken cancellationToken,
            string plantingId = null,
            string depthUnit = null);
        /// <summary>
        /// Takes neither a frequency nor a tile type, unlike the other windowed calls, and it
        /// requires a cacheKey.
        /// </summary>
        IObservable<PhenomenaStreamGroupReadings> RetrieveDailyPhenomenaStreamReadings(
            string phenomenaStreamGroupId,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            string cacheKey,
            CancellationToken cancellationToken,
            string plantingId = null,
            string depthUnit = null);
        /// <summary>
        /// Here the optional parameters run plantingId, cacheKey, handleException, depthUnit, while
        /// the Task overload has only plantingId, depthUnit. A string passed positionally after
        /// plantingId therefore means cacheKey here but depthUnit there, so pass these by name.
        /// Defaults written on the interface are the ones applied when calling through it.
        /// </summary>
        IObservable<PhenomenaStreamGroupReadings> RetrievePhenomenaStreamReadings(
            string phenomenaStreamGroupId,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            PhenomenaStreamReadingFrequency frequency,
            CancellationToken cancellationToken,
            string plantingId = null,
            string cacheKey = null,
            bool handleException = false,
            string depthUnit = null);
        /// <summary>
        /// Has no cacheKey or handleException, so callers that need either must use the observable
        /// overload.
        /// </summary>
        Task<PhenomenaStreamGroupReadings> RetrievePhenomenaStreamReadings(
            string phenomenaStreamGroupId,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            DateTimeOffset timeStart,
            DateTimeOffset timeEnd,
            PhenomenaStreamReadingFrequency frequency,
            CancellationToken cancellationToken,
            string plantingId = null,
            string depthUnit = null);
    }
}
