using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources;

[XamlFilePath("Resources\\Styles\\StylesResources.xaml")]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StylesResources : ResourceDictionary
{
	private sealed partial class av
	{
		/// <summary>
		/// Parameterless constructor with an empty body, so creating an instance runs no setup.
		/// </summary>
		public av()
		{
		}
	}
}
