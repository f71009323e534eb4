/*
 * Shows an hourly chart of standard operating procedures whose detail rows are built in code, not
 * XAML, and re-measures the page whenever an HourlySopToggleEvent is published so the layout is
 * recomputed after a row is toggled. The nested loader classes keep a reference to the page so
 * their templates can look up resources on it before falling back to the application's resources.
 */
using Microsoft.Maui.Controls;
using Prism.Events;
using CybeTra.Core.Models.Events;

namespace CybeTra.Views.DetailedCharts;

public partial class StandardOperatingProceduresHourlyChartPage : BaseContentPage
{
    private readonly IEventAggregator eventAggregator;

    public StandardOperatingProceduresHourlyChartPage(
        IEventAggregator eventAggregator)
    {
        InitializeComponent();
        // This must follow InitializeComponent, which assigns DetailItemsStackLayout; root lets
        // the loader look up this page's resources.
        BindableLayout.SetItemTemplate(DetailItemsStackLayout, new DataTemplate(new DetailItemLoader { root = this }.LoadDataTemplate));
        this.eventAggregator = eventAggregator;

        // Removes the OnSopExpanded event handler if it is already set.
        eventAggregator.GetEvent<HourlySopToggleEvent>().Unsubscribe(OnSopExpanded);

        eventAggregator.GetEvent<HourlySopToggleEvent>().Subscribe(OnSopExpanded);
    }

    private void OnSopExpanded()
    {
        // A toggle changes row heights, so the page asks for a new measure pass.
        InvalidateMeasure();
    }

    private sealed partial class DetailItemLoader
    {
        internal StandardOperatingProceduresHourlyChartPage root;
    }

    /// <summary>
    /// Builds one condition of an expanded rule row: its name above its hourly strip.
    /// </summary>
    private sealed partial class ConditionItemLoader
    {
        internal StandardOperatingProceduresHourlyChartPage root;

        internal object LoadDataTemplate()
        {
            StackLayout conditionStackLayout = new StackLayout
            {
                AutomationId = "ConditionItemStackLayout",
                Spacing = 1.0
            };

            Label nameLabel = new Label
            {
                AutomationId = "ConditionItemNameLabel"
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            conditionStackLayout.Children.Add(nameLabel);

            StackLayout twentyFourHoursDataStackLayout = new StackLayout
            {
                AutomationId = "ConditionItemTwentyFourHoursDataStackLayout",
                HeightRequest = (double)FindResource("DefaultTableCellHeight"),
                Orientation = StackOrientation.Horizontal,
                Spacing = 1.0
            };
            // The selector resource picks a template for each hourly item separately.
            twentyFourHoursDataStackLayout.SetValue(BindableLayout.ItemTemplateSelectorProperty, FindResource("standardOperatingProceduresHourlyDataTemplateSelector"));
            twentyFourHoursDataStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("TwentyFourHoursData"));
            conditionStackLayout.Children.Add(twentyFourHoursDataStackLayout);

            return conditionStackLayout;
        }

        private object FindResource(string key)
        {
            // Page resources take priority. With no root, the lookup goes straight to the
            // application, whose indexer throws for an absent key.
            if (root != null && root.Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
