/*
 * Code-behind of the splash page; InitializeComponent builds its XAML layout.
 */
namespace CybeTra.Views.Splash;

public partial class SplashPage : BaseContentPage
{
    public SplashPage()
    {
        InitializeComponent();
    }
}
