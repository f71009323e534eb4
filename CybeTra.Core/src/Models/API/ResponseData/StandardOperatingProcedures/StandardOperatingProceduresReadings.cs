/*
 * Groups one phenomena's procedure readings with its metadata, bound by lowercase keys.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresReadings {
        [JsonProperty("phenomena")]
        public Phenomena Phenomena { get; set; }

        [JsonProperty("metadata")]
        public Metadata Metadata { get; set; }

        [JsonProperty("data")]
        public List<StandardOperatingProceduresData> Data { get; set; }
    }
}
