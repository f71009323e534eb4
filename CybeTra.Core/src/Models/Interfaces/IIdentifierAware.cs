/*
 * Exposes a read-only string Identifier.
 */
namespace CybeTra.Core.Models.Interfaces
{
    public interface IIdentifierAware
    {
        string Identifier { get; }
    }
}
