namespace CybeTra.Resources
{
    public partial class StylesResources : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        private sealed partial class ar
        {
            public ar()
            {
            }
        }
    }
}
