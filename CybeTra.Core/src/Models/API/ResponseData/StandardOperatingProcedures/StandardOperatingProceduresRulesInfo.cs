/*
 * Holds one procedure rule set: its name, phenomena, configuration and the stream group IDs it
 * covers.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures
{
    public class StandardOperatingProceduresRulesInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key "phenomena" binds to PhenomenaId, not to a phenomena object.
        /// </summary>
        [JsonProperty("phenomena")]
        public string PhenomenaId { get; set; }

        [JsonProperty("config")]
        public StandardOperatingProceduresRulesInfoConfig Config { get; set; }

        [JsonProperty("psgs")]
        public List<string> PSGIDs { get; set; }

        /// <summary>
        /// Not bound from JSON, so it starts as false.
        /// </summary>
        [JsonIgnore]
        public bool IsNextSevenDaysWithinValidDateRange { get; set; }
    }
}
