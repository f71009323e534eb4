/*
 * Response carrying version strings for the Android and iOS apps.
 */
namespace CybeTra.Core.Models.API.ResponseData.GeneralInfo
{
    public class AppVersionInfo : BaseFarmApiResponse
    {
        public string AndroidVersion { get; set; }

        public string IOSVersion { get; set; }
    }
}
