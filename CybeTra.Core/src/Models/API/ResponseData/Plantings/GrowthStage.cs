/*
 * Growth stage with an active flag; System.Text.Json reads time_start and time_end into strings
 * and leaves them unparsed.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.Plantings
{
    public class GrowthStage
    {
        public string Name { get; set; }

        [JsonPropertyName("time_start")]
        public string TimeStart { get; set; }

        [JsonPropertyName("time_end")]
        public string TimeEnd { get; set; }

        public bool Active { get; set; }
    }
}
