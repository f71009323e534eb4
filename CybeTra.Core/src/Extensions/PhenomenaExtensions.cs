using System.Globalization;
using Common.Phenomena.Models;
using CybeTra.Core.Common;
using CybeTra.Core.Models.GrowingConditions;
using PhenomenaIds = global::Common.Phenomena.Common.PhenomenaMappings;

namespace CybeTra.Core.Extensions
{
    public static class PhenomenaExtensions
    {
        /// <summary>
        /// The tile each phenomenon is shown on. Rain, water balance and evapotranspiration start
        /// on their past-24-hour tile until UpdateDailyTileTypes picks the window.
        /// </summary>
        private static readonly Dictionary<string, TileType> TileTypes = new()
        {
            { PhenomenaIds.AirTemperature, TileType.AirTemperature },
            { PhenomenaIds.RelativeHumidity, TileType.RelativeHumidity },
            { PhenomenaIds.BarometricPressure, TileType.BarometricPressure },
            { PhenomenaIds.DeltaT, TileType.DeltaT },
            { PhenomenaIds.Rain, TileType.RainPast24H },
            { PhenomenaIds.Etc, TileType.EtPast24H },
            { PhenomenaIds.Eto, TileType.EtoPast24H },
            { PhenomenaIds.SoilMoisture, TileType.SoilMoisture },
            { PhenomenaIds.SoilTemperature, TileType.SoilTemperature },
            { PhenomenaIds.LeafWetness, TileType.LeafWetness },
            { PhenomenaIds.VPD, TileType.VapourPressureDeficit },
            { PhenomenaIds.WaterBalance, TileType.WaterBalancePast24H },
            { PhenomenaIds.WindSpeed, TileType.Wind },
            { PhenomenaIds.WindDirection, TileType.WindDirection },
        };

        /// <summary>
        /// The description, or else the name with underscores as spaces in title case
        /// ("air_temperature" gives "Air Temperature"); null for no phenomenon.
        /// </summary>
        public static string ToHumanFriendlyName(this Phenomena phenomena)
        {
            if (!string.IsNullOrWhiteSpace(phenomena?.Description))
            {
                return phenomena.Description;
            }

            return phenomena?.Name is null ? null : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(phenomena.Name.Replace('_', ' '));
        }

        public static TileType ToTileType(this Phenomena phenomena)
        {
            return phenomena?.Id != null && TileTypes.TryGetValue(phenomena.Id, out var tileType) ? tileType : TileType.Unknown;
        }

        /// <summary>
        /// The same rule as for stream keys: listed among the current or the old depth phenomena.
        /// </summary>
        public static bool CanHaveDepth(this Phenomena phenomena)
        {
            return PhenomenaMappings.PhenomenaWithDepth.Contains(phenomena?.Id) || PhenomenaMappings.OldPhenomenaWithDepth.Contains(phenomena?.Id);
        }
    }
}
