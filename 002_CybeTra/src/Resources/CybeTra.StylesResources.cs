namespace CybeTra.Resources {
    
    
    /// <summary>
    /// StylesResources
    /// </summary>
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Resources\\Styles\\StylesResources.xaml")]
    public partial class StylesResources : global::Microsoft.Maui.Controls.ResourceDictionary {
    }
}
