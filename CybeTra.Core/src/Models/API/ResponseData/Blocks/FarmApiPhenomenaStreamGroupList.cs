/*
 * Response wrapping a sequence of node-aware phenomena stream groups.
 */
using System.Collections.Generic;

namespace CybeTra.Core.Models.API.ResponseData.Blocks
{
    public class FarmApiPhenomenaStreamGroupList : BaseFarmApiResponse
    {
        /// <summary>
        /// Builds a fresh instance on each access, with an empty list rather than null, so callers
        /// can enumerate it directly.
        /// </summary>
        public static FarmApiPhenomenaStreamGroupList Empty
            => new FarmApiPhenomenaStreamGroupList { PhenomenaStreamGroups = new List<FarmApiPhenomenaStreamGroup>() };

        public IEnumerable<FarmApiPhenomenaStreamGroup> PhenomenaStreamGroups { get; set; }
    }
}
