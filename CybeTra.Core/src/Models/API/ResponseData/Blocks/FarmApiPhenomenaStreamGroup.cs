/*
 * Extends the base phenomena stream group with the numeric id and the name of its node.
 */
using CybeTra.Core.Models.GrowingConditions;

namespace CybeTra.Core.Models.API.ResponseData.Blocks
{
    public class FarmApiPhenomenaStreamGroup : BasePhenomenaStreamGroup
    {
        public int NodeId { get; set; }

        public string NodeName { get; set; }
    }
}
