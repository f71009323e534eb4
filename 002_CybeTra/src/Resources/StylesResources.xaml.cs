using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StylesResources : ResourceDictionary
    {
        /// <summary>
        /// InitializeComponent loads the XAML-defined styles into this dictionary; omitting it
        /// leaves it empty.
        /// </summary>
        public StylesResources()
        {
            InitializeComponent();
        }
    }
}
