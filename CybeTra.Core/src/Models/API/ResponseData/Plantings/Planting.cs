/*
 * Planting with crop details, block boundaries and node-aware stream groups. CropTypeId is
 * nullable, while Id is a plain int that defaults to 0.
 */
using System.Collections.Generic;
using System.Diagnostics;
using CybeTra.Core.Models.API.ResponseData.Blocks;

namespace CybeTra.Core.Models.API.ResponseData.Plantings
{
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public class Planting : BaseFarmApiEntityWithStatus
    {
        public List<Geography> BlockBoundaries { get; set; }

        public string CropName { get; set; }

        public int? CropTypeId { get; set; }

        public string CropTypeName { get; set; }

        public int Id { get; set; }

        public List<FarmApiPhenomenaStreamGroup> PhenomenaStreamGroups { get; set; }

        /// <summary>
        /// The debugger shows Id, crop name and crop type name joined by bars, without quotes.
        /// </summary>
        private string DebuggerDisplay => $"{Id} | {CropName} | {CropTypeName}";
    }
}
