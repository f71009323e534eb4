/*
 * Three string lists read with System.Text.Json from the dev, uat and prd keys; the prd key maps
 * to Prod, not to a property named Prd.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.GeneralInfo
{
    public class DisplayReadingsHourly
    {
        [JsonPropertyName("dev")]
        public List<string> Dev { get; set; }

        [JsonPropertyName("uat")]
        public List<string> Uat { get; set; }

        [JsonPropertyName("prd")]
        public List<string> Prod { get; set; }
    }
}
