/*
 * Exposes the app's current version and build from MAUI VersionTracking. VersionTracking.Track is
 * called once, in the constructor, so tracking starts when the service is created. A failure there
 * is reported to diagnostics rather than thrown.
 */
using Microsoft.Maui.ApplicationModel;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services;

public class VersionService : IVersionService
{
    private readonly IDiagnosticsService diagnosticsService;

    public VersionService(IDiagnosticsService diagnosticsService)
    {
        this.diagnosticsService = diagnosticsService;

        //Start tracking
        this.StartTracking();
    }

    #region Public Properties

    /// <summary>
    /// Read from VersionTracking on every access, so nothing is cached in this service.
    /// </summary>
    public string CurrentVersion => VersionTracking.CurrentVersion;

    public string CurrentBuild => VersionTracking.CurrentBuild;

    #endregion Public Properties

    #region Private Methods

    private void StartTracking()
    {
        try
        {
            VersionTracking.Track();
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
    }

    #endregion Private Methods
}
