/*
 * Wraps the "data" list of procedure rule sets. It adds an IsEmpty marker for the placeholder and
 * a Cached flag that is not serialised and starts as true.
 */
using Newtonsoft.Json;

using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresRulesInfoResponse: ICacheable, IEmpty {
        /// <summary>
        /// The placeholder leaves the rule list null, so callers should check IsEmpty or handle
        /// null before enumerating it.
        /// </summary>
        public static StandardOperatingProceduresRulesInfoResponse Empty =>
            new StandardOperatingProceduresRulesInfoResponse() {
                IsEmpty = true,
            }; 
        public bool IsEmpty { get; set; }

        [JsonProperty("data")]
        public List<StandardOperatingProceduresRulesInfo>? StandardOperatingProceduresRulesInfo { get; set; }

        [JsonIgnore]
        public bool Cached { get; set; } = true;
    }
}
