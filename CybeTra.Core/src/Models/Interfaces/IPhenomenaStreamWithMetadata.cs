/*
 * Extends the stream key values with settable Phenomena, NormalisedPhenomena and Metadata objects.
 */
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IPhenomenaStreamWithMetadata : IPhenomenaStreamUniqueKeyAware
    {
        Phenomena Phenomena { get; set; }
        IPhenomena NormalisedPhenomena { get; set; }
        Metadata Metadata { get; set; }
    }
}
