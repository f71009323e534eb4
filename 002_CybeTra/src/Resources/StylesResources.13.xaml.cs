using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Resources\\Styles\\StylesResources.xaml")]
    public partial class StylesResources : ResourceDictionary
    {
    }
}
