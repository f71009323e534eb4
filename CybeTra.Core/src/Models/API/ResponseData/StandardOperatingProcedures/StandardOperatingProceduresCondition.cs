/*
 * Holds one rule condition: a function name, a value of any JSON type and a unit. The attributes
 * mix libraries: Value is named for Newtonsoft, while Function and Unit are named for
 * System.Text.Json.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresCondition{
        [JsonPropertyName("function")]
        public string? Function { get; set; }

        [JsonProperty("value")]
        public object? Value { get; set; }

        [JsonPropertyName("unit")]
        public string? Unit { get; set; }
    }
}
