/*
 * A settable flag that marks whether an object holds no data.
 */
namespace CybeTra.Core.Models.Interfaces
{
    public interface IEmpty
    {
        bool IsEmpty { get; set; }
    }
}
