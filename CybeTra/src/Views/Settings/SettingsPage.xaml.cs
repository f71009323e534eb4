/*
 * Settings page code-behind that clears its back-button title and then loads its XAML layout.
 */
using Microsoft.Maui.Controls;

namespace CybeTra.Views.Settings
{
    public partial class SettingsPage : BaseContentPage
    {
        public SettingsPage()
        {
            // An empty title affects the back button on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            InitializeComponent();
        }
    }
}
