namespace CybeTra.Resources
{
    [Microsoft.Maui.Controls.Xaml.XamlFilePath("Resources\\Styles\\StylesResources.xaml")]
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class StylesResources : Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class ResourceScope
        {
            /// <summary>
            /// Takes no arguments and sets no state, so every instance is interchangeable and
            /// carries nothing beyond its type.
            /// </summary>
            public ResourceScope()
            {
            }
        }
    }
}
