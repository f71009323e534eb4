/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace CybeTra.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhenomenaStreamReadingsResources : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public PhenomenaStreamReadingsResources()
        {
            // Fills the dictionary from its paired XAML; without this call it stays empty.
            InitializeComponent();
        }
    }
}
