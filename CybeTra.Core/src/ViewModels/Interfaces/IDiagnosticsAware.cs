/*
 * Gives implementers a read-only IDiagnosticsService for reporting errors and events.
 */
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.ViewModels.Interfaces
{
    public interface IDiagnosticsAware
    {
        IDiagnosticsService DiagnosticsService { get; }
    }
}
