/*
 * Group readings that also report which DailyTileReadingType produced them.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Models.API.ResponseData.Interfaces
{
    public interface IDailyTilePhenomenaStreamGroupReadings : IPhenomenaStreamGroupReadings
    {
        DailyTileReadingType DailyTileReadingType { get; }
    }
}
