/*
 * Holds the latest reading for one stream in a group: the start and end times and the reading
 * value.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class PhenomenaStreamLatestReading {
        public long TimeEnd { get; set; }
        public long TimeStart { get; set; }
        public string PhenomenaStreamGroupId { get; set; }
        public string PhenomenaStreamId { get; set; }
        /// <summary>
        /// The JSON key "value" binds to ReadingsValue through Newtonsoft.
        /// </summary>
        [JsonProperty("value")]
        public PhenomenaStreamReadingValue ReadingsValue { get; set; }
    }
}
