/*
 * Code-behind of the welcome page; InitializeComponent builds its XAML layout.
 */
namespace CybeTra.Views.Welcome;

public partial class WelcomePage : BaseContentPage
{
    public WelcomePage()
    {
        InitializeComponent();
    }
}
