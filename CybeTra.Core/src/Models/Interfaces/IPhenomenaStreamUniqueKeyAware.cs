/*
 * Exposes four read-only values, the phenomena id, tile type, group id and sensor depth, that
 * together key a stream.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IPhenomenaStreamUniqueKeyAware
    {
        string PhenomenaId { get; }
        TileType TileType { get; }
        string PhenomenaStreamGroupId { get; }
        SensorDepth Depth { get; }
    }
}
