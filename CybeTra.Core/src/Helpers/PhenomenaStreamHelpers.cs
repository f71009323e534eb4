/*
 * Static helpers classify phenomena ids against fixed names, ignoring case, and map stream ids to
 * a display prefix. The comparer orders tiles by the positions the user stored in
 * GrowingConditionsTilesConfigDict. It falls back to per-tile-type default positions, stored in
 * the same dictionary under the tile type's name, and then to depth. The contract resolver makes
 * Newtonsoft.Json skip properties by name.
 */
using System;
using System.Collections.Generic;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Helpers
{
    public static class PhenomenaStreamHelpers
    {
        /// <summary>
        /// The sign is dropped and the value divided by 10, e.g. -250 gives 25.
        /// </summary>
        public static double? CalculateHeightInCm(double? height)
        {
            if (!height.HasValue) return null;
            return Math.Abs(height.Value) / 10;
        }

        public static bool IsEvapotranspirationRelated(string phenomenaId)
        {
            return string.Equals(phenomenaId, "ETo Hourly", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(phenomenaId, "ETc", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsRainRelated(string phenomenaId)
        {
            return string.Equals(phenomenaId, "Rain", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(phenomenaId, "Rain Probability", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsWaterBalanceRelated(string phenomenaId)
        {
            // The two evapotranspiration ids also count as water-balance related, alongside "Water
            // Balance" itself.
            return string.Equals(phenomenaId, "ETo Hourly", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(phenomenaId, "ETc", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(phenomenaId, "Water Balance", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsWindRelated(string phenomenaId)
        {
            return string.Equals(phenomenaId, "Wind Direction", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(phenomenaId, "Wind Speed", StringComparison.OrdinalIgnoreCase);
        }

        public static string RetrievePrefixByPhenomenaId(string phenomenaId)
        {
            // Null, empty or blank ids come back unchanged, as do ids matching no prefix.
            var lowerCapsPhenId = phenomenaId?.ToLower();

            if (string.IsNullOrWhiteSpace(lowerCapsPhenId)) return phenomenaId;

            // Prefixes are checked in this order, so an id containing more than one gets the first
            // match, with soil moisture first.
            if (lowerCapsPhenId.Contains(PhenomenaMappings.SoilMoistureStreamsNamePrefix))
                return "Soil Moisture";

            if (lowerCapsPhenId.Contains(PhenomenaMappings.SoilTempStreamsNamePrefix))
                return "Soil Temperature";

            if (lowerCapsPhenId.Contains(PhenomenaMappings.LeafWetnessStreamsNamePrefix))
                return "Leaf Wetness";

            return phenomenaId;
        }

        public static bool SupportsPredictions(string phenomenaTypeId)
        {
            // Unlike the prefix lookup, this needs an exact (case-insensitive) match on the type
            // id, so null or any other id supports predictions.
            return !string.Equals(phenomenaTypeId, PhenomenaMappings.SoilTempStreamsNamePrefix, StringComparison.OrdinalIgnoreCase) &&
                   !string.Equals(phenomenaTypeId, PhenomenaMappings.SoilMoistureStreamsNamePrefix, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Sorting comparer for tile listings that follows the user's saved tile order, with defaults
    /// per tile type.
    /// </summary>
    public class PhenomenaStreamsListingComparer : IComparer<IPhenomenaStreamUniqueKeyAware>
    {
        /// <summary>
        /// Its GrowingConditionsTilesConfigDict maps both per-tile keys and tile-type names to
        /// positions.
        /// </summary>
        private readonly IUserDataManager userDataManager;

        public PhenomenaStreamsListingComparer(IUserDataManager userDataManager)
        {
            this.userDataManager = userDataManager;
        }

        public int Compare(IPhenomenaStreamUniqueKeyAware x, IPhenomenaStreamUniqueKeyAware y)
        {
            // Null items or items without a phenomena id always sort after valid ones, and equal
            // each other.
            if (string.IsNullOrWhiteSpace(x?.PhenomenaId) && string.IsNullOrWhiteSpace(y?.PhenomenaId)) return 0;
            if (x == null || string.IsNullOrWhiteSpace(x.PhenomenaId)) return 1;
            if (y == null || string.IsNullOrWhiteSpace(y.PhenomenaId)) return -1;

            // These per-tile keys are looked up first; the tile-type name is only used as a
            // fallback.
            var xUniqueKey = x.ToUniqueTileConfigKey();
            var yUniqueKey = y.ToUniqueTileConfigKey();

            var xExists = userDataManager.GrowingConditionsTilesConfigDict.TryGetValue(xUniqueKey, out var xPosition);
            var yExists = userDataManager.GrowingConditionsTilesConfigDict.TryGetValue(yUniqueKey, out var yPosition);

            // Both are present in the user stored tile settings
            if (xExists && yExists)
            {
                // Equal positions compare as equal.
                if (xPosition < yPosition) return -1;
                if (xPosition > yPosition) return 1;
                return 0;
            }

            // y is present but x is not in the user stored tile settings
            if (!xExists && yExists)
            {
                // When the tile type has no default either, 1 is used for x, as in the default order.
                var defaultPosition = RetrieveDefaultPosition(x.TileType) ?? 1;
                // Example: x has no saved position and its type's default is 3, y is saved at 2,
                // so x sorts after y.
                if (defaultPosition < yPosition) return -1;
                if (defaultPosition > yPosition) return 1;
                return 0;
            }

            // x is present but y is not in the user stored tile settings
            if (!yExists && xExists)
            {
                // When y's tile type has no default, 1 is used for y, as in the default order.
                var defaultPosition = RetrieveDefaultPosition(y.TileType) ?? 1;
                if (xPosition < defaultPosition) return -1;
                if (xPosition > defaultPosition) return 1;
                return 0;
            }

            // Neither tile has a saved position, so only type defaults and depth decide.
            return CalculateDefaultOrder(x, y);
        }

        private int CalculateDefaultOrder(IPhenomenaStreamUniqueKeyAware x, IPhenomenaStreamUniqueKeyAware y)
        {
            // Use the depth for comparison
            if (x.TileType == y.TileType)
            {
                // Within the same tile type the shallower depth comes first; a missing depth
                // sorts after a present one.
                var xDepth = x.Depth?.Value;
                var yDepth = y.Depth?.Value;
                // Two missing depths are equal here.
                if (xDepth == yDepth) return 0;
                if (xDepth == null) return 1;
                if (yDepth == null) return -1;
                // -1 means xDepth is lower
                if (xDepth < yDepth) return -1;
                return 1;
            }

            // Different tile types with equal defaults, or both without defaults (both 1), compare
            // as equal.
            var xDefaultPosition = RetrieveDefaultPosition(x.TileType) ?? 1;
            var yDefaultPosition = RetrieveDefaultPosition(y.TileType) ?? 1;
            if (xDefaultPosition < yDefaultPosition) return -1;
            if (xDefaultPosition > yDefaultPosition) return 1;
            return 0;
        }

        private int? RetrieveDefaultPosition(Common.TileType tileType)
        {
            // The tile type's name is the key, in the same dictionary as the per-tile positions.
            return userDataManager.GrowingConditionsTilesConfigDict.TryGetValue(tileType.ToString(), out var defaultValue) ? defaultValue : null;
        }
    }

    /// <summary>
    /// A Newtonsoft.Json contract resolver that leaves out properties whose JSON names were
    /// registered through IgnoreProperty. Names should be added before the resolver first handles a
    /// type, since contracts it has built are reused.
    /// </summary>
    public class PropertyIgnoreSerializerContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        readonly HashSet<string> ignoredPropertyNames = new HashSet<string>();
        public void IgnoreProperty(params string[] propertyNames)
        {
            if (propertyNames == null || !propertyNames.Any()) return;

            foreach (var item in propertyNames)
            {
                // Blank names are skipped and duplicates ignored; matching is case-sensitive.
                if (!string.IsNullOrWhiteSpace(item) && !ignoredPropertyNames.Contains(item))
                    ignoredPropertyNames.Add(item);
            }
        }

        protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);

            // PropertyName is the resolved JSON name, including any attribute rename, so
            // registered names must match that rather than the C# member name.
            if (ignoredPropertyNames.Contains(property.PropertyName))
            {
                property.ShouldSerialize = i => false;
                // Setting Ignored keeps the property out of deserialization too, not just
                // serialization.
                property.Ignored = true;
            }

            return property;
        }
    }
}
