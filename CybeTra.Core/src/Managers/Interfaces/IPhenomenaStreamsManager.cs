/*
 * Retrieves phenomena stream data keyed by stream group ids, a site id or a WeatherLocation,
 * mostly as IObservable streams. The location lookup also has a Task form for callers that await.
 */
using System;
using System.Collections.Generic;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Locations;
using System.Threading;
using System.Threading.Tasks;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface IPhenomenaStreamsManager
    {
        IObservable<PhenomenaStreams> RetrievePhenomenaStreams(List<string> phenomenaStreamGroupIds, string heightUnit, TimeSpan siteTimeZoneOffset, Action phenomenaGroupRetrievalFailureCallback = null);
        /// <summary>
        /// phenomenaIds and unitOfMeasure default to null, so a call passing only siteId leaves
        /// both filters unset.
        /// </summary>
        IObservable<PhenomenaStreamsLatestReadings> RetrieveLatestPhenomenaStreamReadings(string siteId, IReadOnlyCollection<string> phenomenaIds = null, IReadOnlyCollection<string> unitOfMeasure = null);
        IObservable<PhenomenaStreamGroup> RetrievePhenomenaStreamGroup(string phenomenaStreamGroupId);
        IObservable<PhenomenaStreamLocation> RetrievePhenomenaStreamLocation(WeatherLocation weatherLocation, TimeSpan siteTimeZoneOffset, CancellationToken cancellationToken);
        /// <summary>
        /// Takes the same arguments as RetrievePhenomenaStreamLocation but returns a Task instead
        /// of an IObservable.
        /// </summary>
        Task<PhenomenaStreamLocation> RetrieveTaskPhenomenaStreamLocation(WeatherLocation weatherLocation, TimeSpan siteTimeZoneOffset, CancellationToken cancellationToken);
    }
}
