/*
 * Holds an optional decimal total that System.Text.Json reads from the JSON key "sum".
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class CalculatedValue {
        [JsonPropertyName("sum")]
        public decimal? Sum { get; set; }
    }
}
