/*
 * Code-behind for a .NET MAUI content view whose XAML is compiled at build time. It exposes an
 * axis name and an axis unit as bindable string properties, so either can be the target of a data
 * binding.
 */
using Microsoft.Maui.Controls;
namespace CybeTra.ContentViews.Charts;

using Microsoft.Maui.Controls.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MultipleSeriesChartTitle : ContentView
{
    /// <summary>
    /// Defaults to null and has no change callback, so nothing in this class reacts when it is set.
    /// </summary>
    public static readonly BindableProperty PrimaryAxisNameProperty =
      BindableProperty.Create(
          nameof(PrimaryAxisName),
          typeof(string),
          typeof(ChartLegend),
          null,
          propertyChanged: null);

    public static readonly BindableProperty PrimaryAxisUnitProperty =
      BindableProperty.Create(
          nameof(PrimaryAxisUnit),
          typeof(string),
          typeof(ChartLegend),
          null,
          propertyChanged: null);

    public MultipleSeriesChartTitle()
    {
        // Builds the view from its compiled XAML, which must happen before any named XAML elements
        // are used.
        this.InitializeComponent();
    }

    public string PrimaryAxisName
    {
        get => (string)this.GetValue(PrimaryAxisNameProperty);
        set => this.SetValue(PrimaryAxisNameProperty, value);
    }

    public string PrimaryAxisUnit
    {
        get => (string)this.GetValue(PrimaryAxisUnitProperty);
        set => this.SetValue(PrimaryAxisUnitProperty, value);
    }
}
