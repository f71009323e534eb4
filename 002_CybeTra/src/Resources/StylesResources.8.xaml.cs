using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StylesResources : ResourceDictionary
{
	public StylesResources()
	{
		// Loads the dictionary's styles from its markup; without it, the dictionary stays empty.
		InitializeComponent();
	}
}
