/*
 * App metadata; System.Text.Json reads the display_readings_hourly object into
 * DisplayReadingsHourly.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.GeneralInfo
{
    public class AppMetaData
    {
        [JsonPropertyName("display_readings_hourly")]
        public DisplayReadingsHourly DisplayReadingsHourly { get; set; }
    }
}
