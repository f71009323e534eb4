/*
 * Code-behind of the main page; InitializeComponent builds its XAML layout.
 */
namespace CybeTra.Views
{
    public partial class MainPage : BaseContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
