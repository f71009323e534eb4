/*
 * Starts and stops connection status monitoring through two parameterless calls.
 */
namespace CybeTra.Core.Managers.Interfaces
{
    public interface IConnectionStatusManager
    {
        void StartMonitoring();
        void StopMonitoring();
    }
}
