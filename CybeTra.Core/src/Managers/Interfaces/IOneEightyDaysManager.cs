/*
 * Fetches readings for a point given by latitude and longitude rather than by stream group id,
 * returned as one Task result. The format parameter has no default, so every caller must supply
 * it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface IOneEightyDaysManager
    {
        Task<PhenomenaStreamGroupReadings> RetrieveOneEightyDaysReadings(
            double latitude,
            double longitude,
            IReadOnlyCollection<string> phenomenaIds,
            IReadOnlyCollection<string> unitOfMeasure,
            System.DateTimeOffset timeStart, System.DateTimeOffset timeEnd,
            PhenomenaStreamReadingFrequency frequency,
            CancellationToken cancellationToken,
            string format);
    }
}
