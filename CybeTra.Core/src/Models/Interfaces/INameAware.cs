/*
 * Exposes a read-only string Name.
 */
namespace CybeTra.Core.Models.Interfaces
{
    public interface INameAware
    {
        string Name { get; }
    }
}
