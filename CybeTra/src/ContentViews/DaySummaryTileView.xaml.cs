/*
 * A MAUI content view whose layout comes entirely from its XAML markup.
 */
using Microsoft.Maui.Controls;
using CybeTra.Controls;

namespace CybeTra.ContentViews;

public partial class DaySummaryTileView : ContentView
{
    public DaySummaryTileView()
    {
        // Builds the XAML-declared children; without this the view stays empty.
        InitializeComponent();
    }
}
