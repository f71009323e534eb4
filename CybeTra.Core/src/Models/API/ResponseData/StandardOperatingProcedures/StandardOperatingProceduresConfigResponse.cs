/*
 * Reads the "data" array of procedure configs. The list is null when the key is absent.
 */
using Newtonsoft.Json;
using CybeTra.Core.Models.StandardOperatingProcedures;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresConfigResponse {
        [JsonProperty("data")]
        public List<StandardOperatingProceduresConfig>? StandardOperatingProceduresConfig { get; set; }
    }
}
