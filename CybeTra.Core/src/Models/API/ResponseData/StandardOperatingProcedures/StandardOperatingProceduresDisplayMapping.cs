/*
 * Links a rule result value to a description and to the colour and icon used to show it.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresDisplayMapping {
        [JsonPropertyName("value")]
        public string? Value { get; set; }

        [JsonPropertyName("description")]
        public string? Description { get; set; }

        [JsonPropertyName("display")]
        public StandardOperatingProceduresDisplay? Display { get; set; }
    }
}
