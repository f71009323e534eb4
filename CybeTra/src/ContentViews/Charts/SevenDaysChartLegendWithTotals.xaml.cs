/*
 * Shows a chart legend whose two string bindable properties are copied into two labels from the
 * XAML whenever either value changes.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using CybeTra.Core.Models.Charts;
using System.Runtime.CompilerServices;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SevenDaysChartLegendWithTotals : ContentView
{
	/// <summary>
	/// Both properties default to null, bind one-way and register no change callback, so the labels
	/// are updated from the OnPropertyChanged override instead.
	/// </summary>
	public static readonly BindableProperty AxisNameProperty = BindableProperty.Create(nameof(AxisName), typeof(string), typeof(SevenDaysChartLegendWithTotals), null, BindingMode.OneWay, null);
    public static readonly BindableProperty AxisUnitProperty = BindableProperty.Create(nameof(AxisUnit), typeof(string), typeof(SevenDaysChartLegendWithTotals), null, BindingMode.OneWay, null);

    public string AxisName
    {
        get => (string)GetValue(AxisNameProperty);
        set => SetValue(AxisNameProperty, value);
    }

    public string AxisUnit
    {
        get => (string)GetValue(AxisUnitProperty);
        set => SetValue(AxisUnitProperty, value);
    }

    public SevenDaysChartLegendWithTotals()
	{
		InitializeComponent();
	}

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // The override runs for every property change on the view, including inherited ones, so
        // comparing names limits the label updates to these two properties.
        if (propertyName == AxisNameProperty.PropertyName)
            AxisNameLabel.Text = AxisName;

        if (propertyName == AxisUnitProperty.PropertyName)
            AxisUnitLabel.Text = AxisUnit;
    }
}
