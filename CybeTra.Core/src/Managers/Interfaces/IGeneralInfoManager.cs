/*
 * Fetches AppVersionInfo asynchronously; a cancellation token is required, and version defaults to
 * null, so callers may leave it out.
 */
using System.Threading;
using System.Threading.Tasks;
using CybeTra.Core.Models.API.ResponseData.GeneralInfo;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface IGeneralInfoManager
    {
        Task<AppVersionInfo> RetrieveAppVersionInfo(CancellationToken cancellationToken, string version = null);
    }
}
