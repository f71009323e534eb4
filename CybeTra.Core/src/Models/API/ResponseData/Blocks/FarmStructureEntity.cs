/*
 * A farm structure entity as read with System.Text.Json: place_id maps to Id and site_name maps to
 * Name. Its stream groups, plantings and sites are plain lists that stay null unless assigned.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json.Serialization;
using CybeTra.Core.Models.API.ResponseData.Plantings;
using CybeTra.Core.Models.API.ResponseData.Sites;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.Blocks
{
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public class FarmStructureEntity : BaseFarmApiEntityWithStatus, IPhenomenaStreamGroupAware<BasePhenomenaStreamGroup>, IHasDescendants
    {
        [JsonPropertyName("place_id")]
        public string Id { get; set; }

        [JsonPropertyName("site_name")]
        public string Name { get; set; }

        public List<BasePhenomenaStreamGroup> PhenomenaStreamGroups { get; set; }

        public List<PlantingFarmStructureEntity> Plantings { get; set; }

        public List<Site> Sites { get; set; }

        /// <summary>
        /// The debugger shows this unquoted, as Id and StatusId separated by a bar.
        /// </summary>
        private string DebuggerDisplay => $"{Id} | {StatusId}";
    }
}
