/*
 * Summary values for a reading, mapped by Newtonsoft.Json from camelCase keys: average, extremes
 * with their times, sum, wind direction, units and three climo figures. Every numeric value is
 * nullable except WindDirectionDegrees.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream
{
    public class PhenomenaStreamReadingValue
    {
        [JsonProperty("average")]
        public decimal? Average { get; set; }

        [JsonProperty("maximum")]
        public decimal? Maximum { get; set; }

        [JsonProperty("maximumTime")]
        public long? MaximumTime { get; set; }

        [JsonProperty("minimum")]
        public decimal? Minimum { get; set; }

        [JsonProperty("minimumTime")]
        public long? MinimumTime { get; set; }

        [JsonProperty("sum")]
        public decimal? Sum { get; set; }

        [JsonProperty("windDirectionCompass")]
        public string WindDirectionCompass { get; set; }

        /// <summary>
        /// Not nullable, so a missing key leaves it at 0, which cannot be told apart from a real 0
        /// degrees.
        /// </summary>
        [JsonProperty("windDirectionDegrees")]
        public double WindDirectionDegrees { get; set; }

        [JsonProperty("units")]
        public string Units { get; set; }

        [JsonProperty("minimumClimo")]
        public decimal? MinimumClimo { get; set; }

        [JsonProperty("maximumClimo")]
        public decimal? MaximumClimo { get; set; }

        [JsonProperty("precipClimo")]
        public decimal? PrecipClimo { get; set; }
    }
}
