/*
 * Describes one procedure rule: its description, phenomena ID and display name, type, the
 * evaluation and metric mapping, the list of conditions, and whether it shows in the 24-hour
 * expanded screen.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresRule
    {
        [JsonPropertyName("description")]
        public string? Description { get; set; }

        [JsonPropertyName("phenomenaDisplayName")]
        public string? PhenomenaDisplayName { get; set; }

        [JsonPropertyName("phenomenaId")]
        public string? PhenomenaId { get; set; }

        [JsonPropertyName("type")]
        public string? Type { get; set; }

        [JsonPropertyName("mapping")]
        public StandardOperatingProceduresRulesMapping? Mapping { get; set; }

        [JsonPropertyName("conditions")]
        public List<StandardOperatingProceduresCondition>? Conditions { get; set; }

        /// <summary>
        /// Being a non-nullable bool, it is false whenever the key is missing.
        /// </summary>
        [JsonPropertyName("displayIn24hrScreenExpansion")]
        public bool DisplayIn24hrScreenExpansion { get; set; }
    }
}
