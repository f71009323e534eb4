/*
 * Two overloads normalise a phenomena id: one takes and returns an IPhenomenaStream, the other
 * takes a concrete Phenomena and returns an IPhenomena.
 */
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IPhenomenaTransformationService
    {
        IPhenomenaStream NormalisePhenomenaId(IPhenomenaStream phenomenaStream);

        IPhenomena NormalisePhenomenaId(Phenomena phenomena);
    }
}
