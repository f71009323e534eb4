/*
 * Plantings response; System.Text.Json reads PlantingView into Plantings and GeneralSensorDataView
 * into GeneralSensorData.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.Plantings
{
    public class PlantingsModel : BaseFarmApiResponse
    {
        /// <summary>
        /// Builds a new instance on each access, with an empty list, Cached false and
        /// GeneralSensorData left null.
        /// </summary>
        public static PlantingsModel Empty => new PlantingsModel { Plantings = new List<Planting>(), Cached = false };

        [JsonPropertyName("GeneralSensorDataView")]
        public GeneralSensorData GeneralSensorData { get; set; }

        [JsonPropertyName("PlantingView")]
        public List<Planting> Plantings { get; set; }
    }
}
