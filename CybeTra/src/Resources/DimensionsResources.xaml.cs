/*
 * Backs a compiled XAML resource dictionary that loads its entries when constructed.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace CybeTra.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DimensionsResources : ResourceDictionary
{
    public DimensionsResources()
    {
        // Loads the entries from the paired XAML markup.
        InitializeComponent();
    }
}
