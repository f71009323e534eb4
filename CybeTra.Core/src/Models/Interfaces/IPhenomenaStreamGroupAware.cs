/*
 * Exposes a list of groups typed by the generic parameter, which is constrained to
 * IPhenomenaStreamGroup.
 */
using System.Collections.Generic;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IPhenomenaStreamGroupAware<TPhenomenaStreamGroup> where TPhenomenaStreamGroup : IPhenomenaStreamGroup
    {
        List<TPhenomenaStreamGroup> PhenomenaStreamGroups { get; }
    }
}
