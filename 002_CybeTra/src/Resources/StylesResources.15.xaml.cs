using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Core.ViewModels;

namespace CybeTra.Resources
{
    /// <summary>
    /// Styles Resources
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StylesResources : ResourceDictionary
    {
        /// <summary>
        /// Merged into App resources so every page resolves these shared styles by key.
        /// </summary>
        public StylesResources()
        {
            // Loads the XAML-defined styles, compiled at build time; without this call the
            // dictionary stays empty.
            InitializeComponent();
        }
    }
}
