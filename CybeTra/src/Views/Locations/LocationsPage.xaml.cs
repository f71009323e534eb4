/*
 * Code-behind for a page listing locations: tapping a search control toggles its picker, a
 * selection closes whichever picker is open, and a change of ordering then scrolls the list back
 * to its first item.
 */
using Microsoft.Maui.Controls;
using CybeTra.Controls;
using CybeTra.Core.Services.Interfaces;
using Syncfusion.Maui.Picker;

namespace CybeTra.Views.Locations;

public partial class LocationsPage : BaseContentPage
{
    public LocationsPage(ITranslateService translateService)
    {
		InitializeComponent();
		LocationsCollectionView.ItemTemplate = CreateLocationItemTemplate();
    }

    private void HandleSearchOrderPickerTapped(object sender, EventArgs e)
    {
        // Toggling means a second tap on the same control closes the picker again.
        PhenomenaOrderingPicker.IsOpen = !PhenomenaOrderingPicker.IsOpen;
    }

    private void HandleSearchFilterPickerTapped(object sender, EventArgs e)
    {
        FiltersPicker.IsOpen = !FiltersPicker.IsOpen;
    }

    //In order to close the picker after selection
    public void HandlePhenomenaFilterPickerSelectionChanged(object sender, EventArgs e)
    {
		if (FiltersPicker.IsOpen)
			FiltersPicker.IsOpen = false;
    }

    public async void HandlePhenomenaOrderingPickerSelectionChanged(object sender, EventArgs e)
    {
		if (PhenomenaOrderingPicker.IsOpen)
			PhenomenaOrderingPicker.IsOpen = false;

		// The half-second pause runs before the scroll; index 0 with group index -1 targets the
		// first item of an ungrouped list.
		await Task.Delay(500);
        LocationsCollectionView.ScrollTo(0, -1, ScrollToPosition.MakeVisible, true);
	}
}
