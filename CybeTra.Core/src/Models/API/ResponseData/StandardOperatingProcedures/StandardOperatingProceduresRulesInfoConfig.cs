/*
 * Holds a rule set's configuration: its timeliness, its rules, the value-to-display mappings and
 * the seven-day display mode.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures
{
    public class StandardOperatingProceduresRulesInfoConfig
    {
        [JsonProperty("timeliness")]
        public string Timeliness { get; set; }

        [JsonProperty("rules")]
        public List<StandardOperatingProceduresRule> Rules { get; set; }

        [JsonProperty("sopDisplayMapping")]
        public List<StandardOperatingProceduresDisplayMapping> DisplayMappings { get; set; }

        [JsonProperty("displayMode7days")]
        public StandardOperatingProceduresNext7DaysDisplayMode DisplayMode { get; set; }
    }
}
