/*
 * Builds a settings page that offers a choice between Metric and US Customary units, and sends the
 * hardware back button to the bound view model's go-back command instead of the default
 * navigation.
 */
using CybeTra.Core.ViewModels.Settings.UnitMeasurements;
using Syncfusion.Maui.Buttons;

namespace CybeTra.Views.Settings.UnitMeasurements;

public partial class UnitMeasurementsPage : BaseContentPage
{
    public UnitMeasurementsPage()
    {
        InitializeComponent();

        // This runs after InitializeComponent because SegmentView only exists once the XAML has
        // loaded; Metric is the first segment and US Customary the second.
        SegmentView.ItemsSource = new List<SfSegmentItem>
        {
            new () { Text = "Metric", AutomationId = "MetricSegmentButton" },
            new () { Text = "US Customary", AutomationId = "USCustomarySegmentButton" },
        };
    }

    protected override bool OnBackButtonPressed()
    {
        // If the binding context is any other type, no command runs, yet the press is still
        // consumed.
        if (this.BindingContext is UnitMeasurementsViewModel viewModel)
        {
            viewModel.ExecuteGoBackCommand();
        }

        // The view model's command goes back, so the default back navigation must not run too.
        return true;
    }
}
