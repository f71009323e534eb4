/*
 * Cancels a token source without throwing: a null source is skipped, a disposed one is silently
 * ignored, and any other error goes to the diagnostics service if one is given.
 */
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class CancellationTokenSourceExtensions
    {
        public static void SafeCancel(this CancellationTokenSource tokenSource, IDiagnosticsService diagnosticsService)
        {
            try
            {
                tokenSource?.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                diagnosticsService?.TrackError(ex);
            }
        }
    }
}
