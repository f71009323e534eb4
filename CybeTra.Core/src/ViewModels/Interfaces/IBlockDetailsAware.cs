/*
 * BlockOrFieldId is nullable; EnsureBlockAndPhenomenaStreamGroupAvailable returns a bool telling
 * whether both are available.
 */
using System.Threading.Tasks;

namespace CybeTra.Core.ViewModels.Interfaces
{
    public interface IBlockDetailsAware
    {
        int? BlockOrFieldId { get; }

        string PhenomenaStreamGroupId { get;}

        Task<bool> EnsureBlockAndPhenomenaStreamGroupAvailable();
    }
}
