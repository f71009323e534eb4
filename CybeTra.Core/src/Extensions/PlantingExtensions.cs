/*
 * Reports whether any planting in a collection has at least one phenomena stream group, treating
 * null collections, null plantings and null group lists as having none.
 */
using CybeTra.Core.Models.API.ResponseData.Plantings;

namespace CybeTra.Core.Extensions
{
    public static class PlantingExtensions
    {
        public static bool HasAnyNodesAttached(this ICollection<Planting> plantings)
        {
            if (plantings == null)
            {
                return false;
            }
            return plantings.Any(p => p?.PhenomenaStreamGroups?.Any() == true);
        }
    }
}
