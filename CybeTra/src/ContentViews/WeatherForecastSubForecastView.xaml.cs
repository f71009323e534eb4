/*
 * Code-behind for a content view that paints a dark blue bottom drop shadow on a SkiaSharp canvas.
 */
using Microsoft.Maui.Controls;
using CybeTra.Extensions;
using SkiaSharp.Views.Maui;

namespace CybeTra.ContentViews;

public partial class WeatherForecastSubForecastView : ContentView
{
	public WeatherForecastSubForecastView()
	{
		InitializeComponent();
	}

    /// <summary>
    /// Runs on each paint-surface event, passing the surface's image info to the shadow-drawing
    /// extension.
    /// </summary>
    private void WeatherForecastDividerShadow(object sender, SKPaintSurfaceEventArgs e)
    {
        var imageInfo = e.Info;
        e.Surface.Canvas.DrawDarkBlueColorBottomDropShadow(imageInfo);
    }
}
