/*
 * Wraps the "readings" array of procedure readings, using the System.Text.Json name.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresReadingsResponse {

        [JsonPropertyName("readings")]
        public List<StandardOperatingProceduresReadings> Readings { get; set; }
    }
}
