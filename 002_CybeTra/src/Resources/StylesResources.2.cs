#pragma warning disable

namespace CybeTra.Resources
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Resources\\Styles\\StylesResources.xaml")]
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class StylesResources : global::Microsoft.Maui.Controls.ResourceDictionary
    {
    }
}
