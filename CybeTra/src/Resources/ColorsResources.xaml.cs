/*
 * Code-behind for a XAML resource dictionary that is compiled ahead of time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ColorsResources : ResourceDictionary
{
    public ColorsResources()
    {
        // Loads the entries defined in the paired markup into this dictionary.
        InitializeComponent();
    }
}
