using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources;

[XamlCompilation (XamlCompilationOptions.Compile)]
public partial class StylesResources : ResourceDictionary
{
	public StylesResources ()
	{
		InitializeComponent ();

        	// Needs Application.Current with this key already loaded, or construction throws.
        	this["EVSelectorCheckBoxTheme"] = Application.Current.Resources["EVSelectorCheckBoxTheme"];
	}

}
