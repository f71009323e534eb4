using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StylesResources : ResourceDictionary
    {
    }
}
