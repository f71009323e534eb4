/*
 * Organisation read with System.Text.Json, with org_id mapping to Id.
 */
using CybeTra.Core.Models.API.ResponseData.Sites;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.API.ResponseData.Organisation
{
    public class Organisation
    {
        [JsonPropertyName("org_id")]
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty list, so Sites is not null even when no sites are assigned.
        /// </summary>
        public List<Site> Sites { get; set; } = new List<Site>();
    }
}
