/*
 * Marks a response with a Cached flag that callers can both read and set.
 */
namespace CybeTra.Core.Models.API.ResponseData
{
    public interface ICacheable
    {
        bool Cached { get; set; }
    }
}
