/*
 * Chart view model contract: an observable LoadedData flag, the current time in site time, and
 * tooltip and diagnostics access.
 */
using System;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.ViewModels.Interfaces
{
    public interface IBaseDayChartViewModel : ITooltipAware, IDiagnosticsAware
    {
        IObservable<bool> LoadedData { get; }

        DateTimeOffset NowInSiteTime { get; }
    }
}
