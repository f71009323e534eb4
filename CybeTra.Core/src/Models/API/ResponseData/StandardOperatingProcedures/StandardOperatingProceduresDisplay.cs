/*
 * Holds a colour and an icon name, both optional, read by System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures
{
    public class StandardOperatingProceduresDisplay {
        [JsonPropertyName("colour")]
        public string? Colour { get; set; }

        [JsonPropertyName("icon")]
        public string? Icon { get; set; }
    }
}
