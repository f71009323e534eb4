/*
 * Read-only description of a growing-conditions tile: its type, name, phenomena and stream group
 * identifiers and sensor depth, all fixed at construction.
 */
using System.Diagnostics;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.GrowingConditions
{
	[DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class TileConfiguration : ITileConfiguration
    {
	    /// <summary>
	    /// The debugger shows the key from ToUniqueTileKey, falling back to an empty string when
	    /// that returns null.
	    /// </summary>
	    private string DebuggerDisplay => this.ToUniqueTileKey() ?? "";
	    
        public TileConfiguration(TileType tileType, string name, string phenomenaId, string phenomenaStreamGroupId, SensorDepth depth)
        {
	        TileType = tileType;
	        Name = name;
            PhenomenaId = phenomenaId;
            PhenomenaStreamGroupId = phenomenaStreamGroupId;
	        Depth = depth;
        }

        public string Name { get; }
        public string PhenomenaId { get; }
        public string PhenomenaStreamGroupId { get; }
        public SensorDepth Depth { get; }
        public TileType TileType { get; }
    }
}
