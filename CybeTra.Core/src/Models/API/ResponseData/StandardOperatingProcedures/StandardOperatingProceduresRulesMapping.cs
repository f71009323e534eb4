/*
 * Holds a rule's evaluation expression and metric names as optional strings.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures
{
    public class StandardOperatingProceduresRulesMapping
    {
        [JsonPropertyName("eval")]
        public string? Eval { get; set; }

        [JsonPropertyName("metric")]
        public string? Metric { get; set; }
    }
}
