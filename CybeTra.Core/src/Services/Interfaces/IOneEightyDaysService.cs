/*
 * Refit contract that fetches 180-day weather readings for a latitude and longitude over a time
 * range.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IOneEightyDaysService
    {
        /// <summary>
        /// Refit fills lat, long, timeStart, timeEnd, frequency and format from the arguments of
        /// the same name; phenomena and unitOfMeasure are not in the route, so they are appended
        /// with one key per item, for example phenomena=a&amp;phenomena=b.
        /// </summary>
        [Get("/api/v1/180dayweather/reading?lat={latitude}&long={longitude}&timeStart={timeStart}&timeEnd={timeEnd}&frequency={frequency}&format={format}")]
        Task<PhenomenaStreamGroupReadings> RetrieveOneEightyDaysReadings(double latitude, double longitude,
            [Query(CollectionFormat.Multi)] IReadOnlyCollection<string> phenomena,
            [Query(CollectionFormat.Multi)] IReadOnlyCollection<string> unitOfMeasure,
            long timeStart, long timeEnd, string frequency, CancellationToken cancellationToken, string format);
    }
}
