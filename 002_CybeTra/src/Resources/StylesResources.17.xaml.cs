using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Resources\\Styles\\StylesResources.xaml")]
    public partial class StylesResources: ResourceDictionary {
        /// <summary>
        /// The constructor is empty, so creating this dictionary runs no code of its own.
        /// </summary>
        public StylesResources() {
        }
    }
}
