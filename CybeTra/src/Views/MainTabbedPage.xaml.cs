/*
 * Defines a MAUI tabbed page whose tabs come from XAML markup.
 */
using Microsoft.Maui.Controls;
namespace CybeTra.Views
{
    public partial class MainTabbedPage : TabbedPage
    {
        /// <summary>
        /// InitializeComponent builds the XAML-declared content.
        /// </summary>
        public MainTabbedPage() => InitializeComponent();
    }
}
