/*
 * A MAUI content view whose constructor only builds its XAML-declared layout.
 */
namespace CybeTra.ContentViews
{
    public partial class WindView : Microsoft.Maui.Controls.ContentView
    {
        public WindView()
        {
            // Creates the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
