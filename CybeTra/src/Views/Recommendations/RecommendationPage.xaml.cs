/*
 * Code-behind of the recommendation page; InitializeComponent builds its XAML layout.
 */
namespace CybeTra.Views.Recommendations;

public partial class RecommendationPage : BaseContentPage
{
    public RecommendationPage()
    {
        InitializeComponent();
    }
}
