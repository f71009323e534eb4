/*
 * Exposes a settable group name string.
 */
namespace CybeTra.Core.Models.Interfaces
{
    public interface IGroupAware
    {
        string GroupName { get; set; }
    }
}
