/*
 * Refit contract for app information; Refit generates the client and fills {version} from the
 * version argument.
 */
using System.Threading;
using System.Threading.Tasks;
using Refit;
using CybeTra.Core.Models.API.ResponseData.GeneralInfo;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IGeneralInfoService
    {
        /// <summary>
        /// The CancellationToken is passed to the request, not to the URL.
        /// </summary>
        [Get("/api/v1/versions?AppVersion={version}")]
        Task<AppVersionInfo> RetrieveAppVersionInfo(CancellationToken cancellationToken, string version = null);
        
        /// <summary>
        /// This call takes no token, so the caller cannot cancel it.
        /// </summary>
        [Get("/api/v1/app-metadata")]
        Task<AppMetaData> RetrieveAppMetaData();
    }
}
