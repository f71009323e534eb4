/*
 * Two parameterless commands that force landscape or portrait screen orientation.
 */
namespace CybeTra.Core.Services.Interfaces
{
    public interface IDeviceOrientationService
    {
        void SetLandscapeOrientation();

        void SetPortraitOrientation();
    }
}
