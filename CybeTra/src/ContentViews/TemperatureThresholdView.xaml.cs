/*
 * Holds a temperature display control's values as bindable properties, so a page can bind text,
 * unit, two flags and two colors to it. Each property wrapper only forwards to GetValue or
 * SetValue on its static BindableProperty, and no change callbacks or validation run here.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
namespace CybeTra.ContentViews;

public partial class TemperatureThresholdView : ContentView
{
	/// <summary>
	/// Temperature is kept as a string, so the binding source does any number formatting; the null
	/// default leaves it empty until something is bound.
	/// </summary>
	public static readonly BindableProperty TemperatureProperty =
		BindableProperty.Create(nameof(Temperature), typeof(string), typeof(TemperatureThresholdView), null,
			defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Every property here defaults to TwoWay, so a value set on the control is written back to the
	/// bound source.
	/// </summary>
	public static readonly BindableProperty TemperatureUnitProperty =
		BindableProperty.Create(nameof(TemperatureUnit), typeof(string), typeof(TemperatureThresholdView), null,
			defaultBindingMode: BindingMode.TwoWay);

	public static readonly BindableProperty IsDelayedProperty =
		BindableProperty.Create(nameof(IsDelayed), typeof(bool), typeof(TemperatureThresholdView), null,
			defaultBindingMode: BindingMode.TwoWay);

	public static readonly BindableProperty ThresholdFlagProperty =
		BindableProperty.Create(nameof(ThresholdFlag), typeof(bool), typeof(TemperatureThresholdView), null,
			defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Until a binding or setter supplies a color, ForegroundColor is white and FilledColor is
	/// transparent.
	/// </summary>
	public static readonly BindableProperty ForegroundColorProperty =
		BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(TemperatureThresholdView), Colors.White,
			defaultBindingMode: BindingMode.TwoWay);

	public static readonly BindableProperty FilledColorProperty =
		BindableProperty.Create(nameof(FilledColor), typeof(Color), typeof(TemperatureThresholdView), Colors.Transparent,
			defaultBindingMode: BindingMode.TwoWay);

	public TemperatureThresholdView()
	{
		// Builds the visual tree declared in this partial class's XAML.
		InitializeComponent();
	}

	public string Temperature
	{
		get => (string)GetValue(TemperatureProperty);
		set => SetValue(TemperatureProperty, value);
	}

	public string TemperatureUnit
	{
		get => (string)GetValue(TemperatureUnitProperty);
		set => SetValue(TemperatureUnitProperty, value);
	}

	public bool IsDelayed
	{
		get => (bool)GetValue(IsDelayedProperty);
		set => SetValue(IsDelayedProperty, value);
	}

	public bool ThresholdFlag
	{
		get => (bool)GetValue(ThresholdFlagProperty);
		set => SetValue(ThresholdFlagProperty, value);
	}

	public Color ForegroundColor
	{
		get => (Color)GetValue(ForegroundColorProperty);
		set => SetValue(ForegroundColorProperty, value);
	}

	public Color FilledColor
	{
		get => (Color)GetValue(FilledColorProperty);
		set => SetValue(FilledColorProperty, value);
	}
}
