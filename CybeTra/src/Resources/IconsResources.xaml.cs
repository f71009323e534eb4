/*
 * Backs a MAUI resource dictionary whose XAML is compiled and whose entries load on construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconsResources : ResourceDictionary
    {
        public IconsResources()
        {
            // Fills the dictionary from its paired XAML markup.
            InitializeComponent();
        }
    }
}
