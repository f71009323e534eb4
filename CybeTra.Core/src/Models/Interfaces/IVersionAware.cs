/*
 * Checks the app version in three chained steps: fetch AppVersionInfo, map it to a nullable
 * AppVersionStatus, then decide from that status whether an update is available. A cancellation
 * token source is exposed for the fetch.
 */
using System.Threading;
using System.Threading.Tasks;
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.GeneralInfo;

namespace CybeTra.Core.Models.Interfaces
{
    public interface IVersionAware
    {
        CancellationTokenSource VersionCancellationToken { get; }
        bool ShouldCheckAppVersion { get; }

        Task<AppVersionInfo> GetAppVersionInfo();
        AppVersionStatus? GetAppVersionStatus(AppVersionInfo appVersionInfo);
        bool IsAppUpdateAvailable(AppVersionStatus? appVersionStatus);
    }
}
