using Microsoft.Maui.Controls.Xaml;
using CybeTra.Core.Commands;
using CybeTra.Core.ViewModels.Locations;

namespace CybeTra.Views.Locations;

[XamlFilePath("Views\\Locations\\LocationsPage.xaml")]
public partial class LocationsPage : BaseContentPage
{
}
