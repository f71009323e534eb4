/*
 * A read-only readings collection that also carries the Cached and IsEmpty flags. Clone returns
 * the concrete PhenomenaStreamGroupReadings, not the interface.
 */
using System.Collections.Generic;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.Interfaces
{
    public interface IPhenomenaStreamGroupReadings : ICacheable, IEmpty
    {
        IReadOnlyCollection<PhenomenaStreamReadings> Readings { get; }

        PhenomenaStreamGroupReadings Clone();
    }
}
