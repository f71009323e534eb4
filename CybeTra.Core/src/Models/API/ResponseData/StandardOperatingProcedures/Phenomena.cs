/*
 * Holds a phenomena ID and description bound from the lowercase "id" and "description" JSON keys.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class Phenomena {
        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
