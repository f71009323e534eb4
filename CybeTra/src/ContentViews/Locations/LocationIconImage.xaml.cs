/*
 * Code-behind for a MAUI content view whose constructor loads the layout declared in its XAML.
 */
using Microsoft.Maui.Controls;
using CybeTra.Core.Common.VisualStates.Locations;
using CybeTra.Core.Models.Locations;

namespace CybeTra.ContentViews.Locations;

public partial class LocationIconImage : ContentView
{
    public LocationIconImage()
    {
        // The child elements declared in the XAML exist only after this call.
        InitializeComponent();
    }
}
