/*
 * Exposes a read-only FarmEntityStatus alongside a nullable int StatusId.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Models.API.ResponseData.Interfaces
{
    public interface IFarmApiEntityWithStatus
    {
        FarmEntityStatus Status { get; }
        int? StatusId { get; }
    }
}
