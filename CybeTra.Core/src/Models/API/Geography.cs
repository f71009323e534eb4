/*
 * Holds an optional latitude and longitude read from the JSON keys lat and lng.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API
{
    public class Geography
    {
        [JsonPropertyName("lat")]
        public decimal? Latitude { get; set; }
        [JsonPropertyName("lng")]
        public decimal? Longitude { get; set; }
    }
}
