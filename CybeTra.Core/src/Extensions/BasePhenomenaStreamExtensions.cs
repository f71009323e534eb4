/*
 * Builds the lookup key for a phenomena, appending the stream's id only when the phenomena can
 * have depth, so each depth stream gets its own key.
 */
using Common.Phenomena.Models;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class BasePhenomenaStreamExtensions
    {
        public static string ToUniqueKey(this BasePhenomenaStream phenomenaStream, Phenomena phenomena)
        {
            // A null stream adds nothing to the concatenation, leaving just the phenomena id.
            return phenomena.CanHaveDepth() ? phenomena.Id + phenomenaStream?.Id : phenomena.Id;
        }
    }
}
