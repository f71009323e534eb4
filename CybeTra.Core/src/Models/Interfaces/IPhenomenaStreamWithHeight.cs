/*
 * A stream that adds a nullable Height and a read-only type name.
 */
namespace CybeTra.Core.Models.Interfaces
{
    public interface IPhenomenaStreamWithHeight : IPhenomenaStream
    {
        double? Height { get; set; }
        string PhenomenaTypeName { get; }
    }
}
