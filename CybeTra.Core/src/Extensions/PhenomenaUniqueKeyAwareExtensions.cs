/*
 * Builds string keys that identify a tile, or a tile configuration, from its stream group, tile
 * type and depth. The configuration key includes depth only for phenomena found in the two
 * depth-capable mapping lists. The tile key always includes depth.
 */
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class PhenomenaUniqueKeyAwareExtensions
    {
        public static string ToUniqueTileKey(this IPhenomenaStreamUniqueKeyAware streamUniqueKeyAware)
        {
            // The parts are joined with "|". For example, group "g1", tile type RainPast24H and
            // depth 30 give "g1|RainPast24H|30". A null input gives "||".
            return $"{streamUniqueKeyAware?.PhenomenaStreamGroupId}|{streamUniqueKeyAware?.TileType}|{streamUniqueKeyAware?.Depth?.Value}";
        }

        public static string ToUniqueTileConfigKey(this IPhenomenaStreamUniqueKeyAware streamUniqueKeyAware)
        {
            // The stream group is left out, so streams of the same tile type share a configuration
            // key unless depth separates them.
            string uniqueTileConfigurationKey = streamUniqueKeyAware?.TileType.ToString();
            if (streamUniqueKeyAware.CanHaveDepth())
            {
                uniqueTileConfigurationKey = $"{uniqueTileConfigurationKey}|{streamUniqueKeyAware?.Depth?.Value}";
            }
            return uniqueTileConfigurationKey;
        }

        public static bool CanHaveDepth(this IPhenomenaStreamUniqueKeyAware phenomena)
        {
            // An Id counts as depth-capable if it appears in either the current or the old mapping
            // list.
            return PhenomenaMappings.PhenomenaWithDepth.Contains(phenomena?.PhenomenaId) || PhenomenaMappings.OldPhenomenaWithDepth.Contains(phenomena?.PhenomenaId);
        }
    }
}
