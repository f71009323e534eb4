/*
 * Holds metadata for standard operating procedure readings: the units, the list of valid months
 * and the valid hours text, each bound by snake_case keys.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class Metadata {
        [JsonProperty("units")]
        public string Units { get; set; }

        [JsonProperty("valid_months")]
        public List<string> ValidMonths { get; set; }

        [JsonProperty("valid_hours")]
        public string ValidHours { get; set; }
    }
}
