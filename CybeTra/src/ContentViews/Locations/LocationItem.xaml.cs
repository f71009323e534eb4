/*
 * Code-behind for a XAML view whose constructor only loads its markup.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Common.VisualStates.Locations;
using CybeTra.Core.ViewModels.Locations;

namespace CybeTra.ContentViews.Locations;

public partial class LocationItem
{
    public LocationItem()
    {
        // Named markup elements are unusable before this call.
        InitializeComponent();
    }
}
