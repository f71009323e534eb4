/*
 * Code-behind for a XAML partial class; its constructor loads the markup-defined content.
 */
using CybeTra.Converters;

#nullable disable
namespace CybeTra.Resources
{
    public partial class Converters
    {
        public Converters()
        {
            InitializeComponent();
        }
    }
}
