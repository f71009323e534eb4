/*
 * Farm structure entity that also carries an optional node id.
 */
using CybeTra.Core.Models.API.ResponseData.Blocks;

namespace CybeTra.Core.Models.API.ResponseData.Plantings
{
    public class PlantingFarmStructureEntity : FarmStructureEntity
    {
        public int? NodeId { get; set; }
    }
}
