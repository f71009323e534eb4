/*
 * Refit contract for phenomena stream data: a single stream, a stream group, the group's streams
 * grouped with a height unit, the latest readings for a site, and the group's readings over a time
 * range. Each method maps to one GET route, and Refit substitutes each {placeholder} from the
 * argument of the same name.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IPhenomenaStreamService
    {
        [Get("/api/V1/PhenomenaStream/{phenomenaStreamId}")]
        Task<PhenomenaStream> RetrievePhenomenaStream(string phenomenaStreamId);

        /// <summary>
        /// This overload uses the same route as the one above and lets the caller cancel the
        /// request.
        /// </summary>
        [Get("/api/V1/PhenomenaStream/{phenomenaStreamId}")]
        Task<PhenomenaStream> RetrievePhenomenaStream(string phenomenaStreamId, CancellationToken cancellationToken);

        [Get("/api/V1/PhenomenaStreamGroup/{phenomenaStreamGroupId}")]
        Task<PhenomenaStreamGroup> RetrievePhenomenaStreamGroup(string phenomenaStreamGroupId,
            CancellationToken cancellationToken);

        [Get("/api/V1/PhenomenaStreamGroup/{phenomenaStreamGroupId}/PhenomenaStreams?heightUnit={heightUnit}")]
        Task<PhenomenaStreamsGrouped> RetrievePhenomenaStreamsGrouped(string phenomenaStreamGroupId,
            string heightUnit);

        /// <summary>
        /// AliasAs renames the query keys, so siteId is sent as placeId and each phenomenaId item
        /// as a repeated phenomenaIds key, for example phenomenaIds=x&amp;phenomenaIds=y.
        /// </summary>
        [Get("/api/V1/Reading/Latest")]
        Task<PhenomenaStreamsLatestReadings> RetrieveLatestPhenomenaStreamReadings([Query][AliasAs("placeId")]string siteId,
            [Query(CollectionFormat.Multi)][AliasAs("phenomenaIds")] IReadOnlyCollection<string> phenomenaId,
            [Query(CollectionFormat.Multi)][AliasAs("unitOfMeasure")] IReadOnlyCollection<string> unitOfMeasure);

        /// <summary>
        /// The route fixes sops=false and limit=400; plantingId and depthUnit default to null, and
        /// sumUp defaults to false. timeStart and timeEnd are longs put into the URL as they are,
        /// so the caller chooses their unit. The phenomena and unitOfMeasure lists each repeat
        /// their key once per item, and the CancellationToken is kept out of the URL.
        /// </summary>
        [Get("/api/V1/PhenomenaStreamGroup/{phenomenaStreamGroupId}/Reading?sops=false&timeStart={timeStart}&timeEnd={timeEnd}&frequency={frequency}&plantingId={plantingId}&sumUp={sumUp}&limit=400&depthUnit={depthUnit}")]
        Task<PhenomenaStreamGroupReadings> RetrievePhenomenaStreamReadings(string phenomenaStreamGroupId,
            [Query(CollectionFormat.Multi)]
            IReadOnlyCollection<string> phenomena,
            [Query(CollectionFormat.Multi)]
            IReadOnlyCollection<string> unitOfMeasure,
            long timeStart, long timeEnd, string frequency, CancellationToken cancellationToken, string plantingId = null,
            bool sumUp = false, string depthUnit = null);
    }
}
