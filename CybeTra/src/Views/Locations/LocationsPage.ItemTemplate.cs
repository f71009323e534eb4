/*
 * Supplies the page's row template, creating a new LocationItem for each row with a fixed
 * automation id.
 */
using Microsoft.Maui.Controls;
using CybeTra.ContentViews.Locations;

namespace CybeTra.Views.Locations;

public partial class LocationsPage : BaseContentPage
{
	private static DataTemplate CreateLocationItemTemplate()
	{
		return new DataTemplate(LoadDataTemplate);
	}

	private static object LoadDataTemplate()
	{
		LocationItem item = new LocationItem
		{
			AutomationId = "LocationsPageListItem"
		};
		// Removes the row view itself from the accessibility tree.
		AutomationProperties.SetIsInAccessibleTree(item, false);
		return item;
	}
}
