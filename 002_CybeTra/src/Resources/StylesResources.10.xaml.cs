using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class StylesResources : ResourceDictionary
{
    public StylesResources()
    {
        // Without this call the dictionary stays empty and style lookups fail.
        InitializeComponent();
    }
}
