namespace CybeTra.Resources
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Xaml;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Xml.Serialization;
    
    
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Resources\\Styles\\StylesResources.xaml")]
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class StylesResources : global::Microsoft.Maui.Controls.ResourceDictionary
    {
    }
}
