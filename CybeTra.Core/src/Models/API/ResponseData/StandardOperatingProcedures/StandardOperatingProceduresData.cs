/*
 * Holds one procedure reading with start, end and recorded times in Unix milliseconds and a
 * string-to-string value map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresData {
        [JsonProperty("timeStart")]
        public long TimeStartInMilliSeconds { get; set; }

        [JsonProperty("timeEnd")]
        public long TimeEndInMilliSeconds { get; set; }

        [JsonProperty("timeRecorded")]
        public long TimeRecordedInMilliSeconds { get; set; }

        [JsonProperty("value")]
        public Dictionary<string, string> Value { get; set; }

        /// <summary>
        /// This property and the ones after it are not bound from JSON, so they keep their defaults
        /// until other code assigns them.
        /// </summary>
        [JsonIgnore]
        public int Day { get; set; }
        [JsonIgnore]
        public int StartHour { get; set; }
        [JsonIgnore]
        public int Minute { get; set; }
        [JsonIgnore]
        public DateTimeOffset TimeStart { get; set; }
        [JsonIgnore]
        public DateTimeOffset TimeEnd { get; set; }

        [JsonIgnore]
        public bool IsObservationItem { get; set; }
    }
}
