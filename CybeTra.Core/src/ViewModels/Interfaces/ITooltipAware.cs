/*
 * Publishes chart point selections as an IObservable of SelectedChartDataPoint.
 */
using System;
using CybeTra.Core.Models.GrowingConditions;

namespace CybeTra.Core.ViewModels.Interfaces
{
    public interface ITooltipAware
    {
        IObservable<SelectedChartDataPoint> SelectedOADate { get; }
    }
}
