/*
 * Code-behind for a XAML content view whose constructor only builds its declared layout.
 */
using Microsoft.Maui.Controls;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using CybeTra.Core.Models;

namespace CybeTra.ContentViews.DayTile;

public partial class DayTileItem : ContentView
{
	public DayTileItem()
	{
		// Without this call, the children declared in XAML are never created.
		InitializeComponent();
	}
}
