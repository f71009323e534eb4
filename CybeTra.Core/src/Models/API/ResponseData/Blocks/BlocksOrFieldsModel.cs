/*
 * Response holding a list of farm structure entities.
 */
using System.Collections.Generic;

namespace CybeTra.Core.Models.API.ResponseData.Blocks
{
    public class BlocksOrFieldsModel : BaseFarmApiResponse
    {
        /// <summary>
        /// Builds a new instance on each access, with an empty list and Cached false, so callers
        /// can add to it freely.
        /// </summary>
        public static BlocksOrFieldsModel Empty => new BlocksOrFieldsModel { BlocksOrFields = new List<FarmStructureEntity>(), Cached = false };

        public List<FarmStructureEntity> BlocksOrFields { get; set; }
    }
}
