using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StylesResources : ResourceDictionary
    {
        /// <summary>
        /// Compiled XAML code-behind for a resource dictionary shared across screens.
        /// </summary>
        public StylesResources()
        {
            // Loads the XAML-defined styles; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
