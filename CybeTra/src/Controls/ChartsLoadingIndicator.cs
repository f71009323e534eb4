/*
 * Drives a loading indicator from the chart data availability of its binding context. When the
 * context implements IChartLoadingAndErrorAware, three data triggers are added. An Unknown state
 * turns loading on. HasData and Unavailable turn it off.
 */
namespace CybeTra.Controls;

using System.Linq;
using ContentViews;
using Core.Common.VisualStates.GrowingConditions.Charts;
using Core.Models.Interfaces;
using Microsoft.Maui.Controls;

public class ChartsLoadingIndicator : LoadingIndicator
{
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (this.BindingContext is IChartLoadingAndErrorAware)
        {
            this.InitializeChartDataTriggers();
        }
    }

    private void InitializeChartDataTriggers()
    {
        // Triggers are added only once. Because each binding's Source is fixed to the context at
        // that moment, a later binding-context change keeps watching the first context.
        if (this.Triggers.Any())
        {
            return;
        }

        // Each trigger sets IsLoadingProperty only while its value matches. When none of the three
        // matches, IsLoading returns to its value outside the triggers.
        var chartDataTrigger = new DataTrigger(this.GetType())
        {
            Binding = new Binding
            {
                Path = nameof(IChartLoadingAndErrorAware.ChartsDataAvailability),
                Source = this.BindingContext,
                Mode = BindingMode.OneWay,
            },
            Value = DataAvailability.Unknown,
            Setters =
            {
                new Setter
                {
                    Property = IsLoadingProperty,
                    Value = true,
                },
            },
        };

        this.Triggers.Add(chartDataTrigger);

        var chartHasDataTrigger = new DataTrigger(this.GetType())
        {
            Binding = new Binding
            {
                Path = nameof(IChartLoadingAndErrorAware.ChartsDataAvailability),
                Source = this.BindingContext,
                Mode = BindingMode.OneWay,
            },
            Value = DataAvailability.HasData,
            Setters =
            {
                new Setter
                {
                    Property = IsLoadingProperty,
                    Value = false,
                },
            },
        };

        this.Triggers.Add(chartHasDataTrigger);

        var chartIsUnavailableTrigger = new DataTrigger(this.GetType())
        {
            Binding = new Binding
            {
                Path = nameof(IChartLoadingAndErrorAware.ChartsDataAvailability),
                Source = this.BindingContext,
                Mode = BindingMode.OneWay,
            },
            Value = DataAvailability.Unavailable,
            Setters =
            {
                new Setter
                {
                    Property = IsLoadingProperty,
                    Value = false,
                },
            },
        };

        this.Triggers.Add(chartIsUnavailableTrigger);
    }
}
