namespace CybeTra.Resources;

public partial class StylesResources : ResourceDictionary
{
	/// <summary>
	/// Code-behind for the XAML dictionary; partial class joins generated code.
	/// </summary>
	public StylesResources()
	{
		// Loads the XAML styles; without it the dictionary stays empty.
		InitializeComponent();
	}
}
