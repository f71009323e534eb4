/*
 * Tags a phenomena stream group's readings with the daily tile reading type, which is fixed at
 * construction and inherits everything else from the base readings.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class DailyTilePhenomenaStreamGroupReadings : PhenomenaStreamGroupReadings, IDailyTilePhenomenaStreamGroupReadings {
        /// <summary>
        /// The type has no parameterless constructor, so every instance must be given its reading
        /// type up front, and it cannot be changed afterwards.
        /// </summary>
        public DailyTilePhenomenaStreamGroupReadings(DailyTileReadingType dailyTileReadingType) {
            DailyTileReadingType = dailyTileReadingType;
        }

        public DailyTileReadingType DailyTileReadingType { get; }
    }
}
