/*
 * A stream with settable ids and a read-only PhenomenaTypeId.
 */
using Common.Phenomena.Models;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IPhenomenaStream
    {
        string Id { get; set; }
        string PhenomenaId { get; set; }
        string PhenomenaTypeId { get; }
    }
}
