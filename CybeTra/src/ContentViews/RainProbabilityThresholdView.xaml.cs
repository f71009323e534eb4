/*
 * MAUI content view code-behind; its constructor only builds the layout declared in XAML.
 */
using Microsoft.Maui.Controls;
using CybeTra.Core.Models.DaySummary;

namespace CybeTra.ContentViews;

public partial class RainProbabilityThresholdView : ContentView
{
	public RainProbabilityThresholdView()
	{
		// Creates the XAML-declared controls, so named elements exist only after this call.
		InitializeComponent();
	}
}
