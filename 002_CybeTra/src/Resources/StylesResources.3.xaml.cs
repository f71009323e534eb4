namespace CybeTra.Resources;

[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("Resources\\Styles\\StylesResources.xaml")]
public partial class StylesResources : ResourceDictionary
{
	/// <summary>
	/// Loads the compiled XAML styles; call only through this constructor.
	/// </summary>
	public StylesResources()
	{
        InitializeComponent();
	}
}
