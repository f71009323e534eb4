using CybeTra.Core.Common;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Services
{
    /// <summary>
    /// Keeps the orientation the app asks for; the host applies it to its screen.
    /// </summary>
    public class DeviceOrientationService : IDeviceOrientationService
    {
        public static AppOrientation RequestedOrientation { get; private set; } = AppOrientation.Portrait;

        public void SetLandscapeOrientation()
        {
            RequestedOrientation = AppOrientation.Landscape;
        }

        public void SetPortraitOrientation()
        {
            RequestedOrientation = AppOrientation.Portrait;
        }
    }
}
