/*
 * A reusable MAUI content view exposes six one-way bindable properties for a parent page or
 * binding to set: provisioning and threshold flags, a rain value and unit as text, and two
 * colours. The constructor loads the view's compiled XAML layout.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
namespace CybeTra.ContentViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RainfallThresholdView : ContentView
{
	/// <summary>
	/// MAUI replaces a null default with false for a bool property, so the getter's unboxing cast
	/// works before any value is set.
	/// </summary>
	public static readonly BindableProperty IsProvisionedProperty = BindableProperty.Create(nameof(IsProvisioned), typeof(bool), typeof(RainfallThresholdView), null, BindingMode.OneWay, null, null, null, null, null);
	public bool IsProvisioned
	{
		get => (bool)GetValue(IsProvisionedProperty);
		set => SetValue(IsProvisionedProperty, value);
	}

	/// <summary>
	/// The value is held as text and defaults to null, so any number formatting happens before it
	/// is bound here.
	/// </summary>
	public static readonly BindableProperty RainValueProperty = BindableProperty.Create(nameof(RainValue), typeof(string), typeof(RainfallThresholdView), null, BindingMode.OneWay, null, null, null, null, null);
	public string RainValue
	{
		get => (string)GetValue(RainValueProperty);
		set => SetValue(RainValueProperty, value);
	}

	public static readonly BindableProperty RainUnitProperty = BindableProperty.Create(nameof(RainUnit), typeof(string), typeof(RainfallThresholdView), null, BindingMode.OneWay, null, null, null, null, null);
	public string RainUnit
	{
		get => (string)GetValue(RainUnitProperty);
		set => SetValue(RainUnitProperty, value);
	}

	public static readonly BindableProperty ThresholdFlagProperty = BindableProperty.Create(nameof(ThresholdFlag), typeof(bool), typeof(RainfallThresholdView), null, BindingMode.OneWay, null, null, null, null, null);
	public bool ThresholdFlag
	{
		get => (bool)GetValue(ThresholdFlagProperty);
		set => SetValue(ThresholdFlagProperty, value);
	}

	/// <summary>
	/// The defaults mean an instance with neither colour set uses white foreground and transparent
	/// fill.
	/// </summary>
	public static readonly BindableProperty ForegroundColorProperty = BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(RainfallThresholdView), Colors.White, BindingMode.OneWay, null, null, null, null, null);
	public Color ForegroundColor
	{
		get => (Color)GetValue(ForegroundColorProperty);
		set => SetValue(ForegroundColorProperty, value);
	}

	public static readonly BindableProperty FilledColorProperty = BindableProperty.Create(nameof(FilledColor), typeof(Color), typeof(RainfallThresholdView), Colors.Transparent, BindingMode.OneWay, null, null, null, null, null);
	public Color FilledColor
	{
		get => (Color)GetValue(FilledColorProperty);
		set => SetValue(FilledColorProperty, value);
	}

	public RainfallThresholdView()
	{
		// This builds the child elements from the markup; without it the view would have no
		// content.
		InitializeComponent();
	}
}
